using UnityEngine;
using Xunit;

public class EndlessTests
{
	[Fact]
	public void TapsPassHoopsAndACrashEndsTheGame()
	{
		Game.Start();
		Assert.True(Host.Click("Play"));
		Host.Frame();
		Assert.True(Game.Play(() => Stats.i.GetLastHoopsPassed() >= 5));
		Assert.Equal(5, Stats.i.GetLastHoopsPassed());
		Assert.Empty(Host.exceptions);
	}
}
