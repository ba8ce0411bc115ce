/*
 * Checks shared machinery: the order in which handlers with different priorities receive events,
 * and the pool behind RecyclableMonoBehaviour.
 */
using UnityEngine;
using Xunit;

public class FrameworkTests : GameTest
{
	[Fact]
	public void DispatchReachesHigherPrioritiesFirst()
	{
		Game.Start(() => PlayerPrefs.SetInt("Games Played", 1));
		Game.PlayEndless(2);

		// Stats (1000) counted the game before CustomAnalytics (0) read it, and BestScoreAnimation
		// (950) compared the score with the best before GameCenter (900) wrote it.
		Assert.Contains("Event 2_games_played", Tenjin.calls);
		Assert.True(BestScoreAnimation.i.shouldPlay);
		Assert.Equal(Kernel.i.GetScore(), GameCenter.i.GetScore("Best Score"));
	}

	/// <summary>
	/// Disabling the same puff twice returns it to the pool only once. After one Get hands it out
	/// again, the next Get gives a different object.
	/// </summary>
	[Fact]
	public void RecycledObjectIsHandedOutOnce()
	{
		Game.Start();
		SmokePuff first = RecyclableMonoBehaviour<SmokePuff>.Get();
		Assert.NotSame(first, RecyclableMonoBehaviour<SmokePuff>.Get());

		first.Disable();
		first.Disable();
		Assert.Same(first, RecyclableMonoBehaviour<SmokePuff>.Get());
		Assert.NotSame(first, RecyclableMonoBehaviour<SmokePuff>.Get());
	}

	/// <summary>
	/// Left alone for 1.5 seconds, the puff disables itself and becomes the next object that Get
	/// returns.
	/// </summary>
	[Fact]
	public void PlayedEffectReturnsToThePool()
	{
		Game.Start();
		SmokePuff puff = RecyclableMonoBehaviour<SmokePuff>.Get();
		Host.Run(1.5f);
		Assert.Same(puff, RecyclableMonoBehaviour<SmokePuff>.Get());
	}
}
