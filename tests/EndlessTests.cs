/*
 * Tests endless mode through the same host: starting from the menu, playing until a hoop or streak
 * count is reached, crashing, and the continue, game-over and menu screens that follow. The checks
 * read the score, Stats, PlayerPrefs, the ad calls recorded by MoPub, the alert recorded by
 * EasyMobile, and the text Host.Show gives for each screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests : GameTest
{
	/// <summary>
	/// Play stops as soon as six hoops are passed, so the state is still Play. The score must then
	/// exceed the number of hoops passed, and the camera must sit BALL_OFFSET ahead of the ball.
	/// </summary>
	[Fact]
	public void TapsPassHoopsWithSwishStreaksUntilACrash()
	{
		Game.Start();
		Assert.True(Host.Click("Play"));
		Host.Frame();
		Assert.Equal(Kernel.State.Ready, Kernel.i.GetState());

		Assert.True(Game.Play(() => Stats.i.GetLastHoopsPassed() >= 6));
		Assert.Equal(Kernel.State.Play, Kernel.i.GetState());
		Assert.True(Stats.i.GetLastHighestSwishStreak() >= 2);
		Assert.True(Kernel.i.GetScore() > Stats.i.GetLastHoopsPassed());
		Assert.Equal(Dunky.i.GetPosition() + GameCamera.BALL_OFFSET, GameCamera.i.transform.position.x, 3);
		Assert.Contains(string.Format("HUD: [Pause] <pause> \"{0}\"", Kernel.i.GetScore()), Host.Show());

		Game.Crash();
		Assert.Contains("ContinueGroup: \"Continue?\" [Continue] [No Thanks]", Host.Show());
	}

	[Fact]
	public void SecondChanceThroughAVideoIsGivenOnce()
	{
		Game.Start();
		Host.Click("Play");
		Host.Frame();
		Game.Play(() => Stats.i.GetLastHoopsPassed() >= 2);
		Game.Crash();
		// Host.Run lets two seconds pass after the crash before the continue offer is checked.
		Host.Run(2f);
		Assert.Equal(Kernel.GameOverType.CanContinue, Dunky.i.GetGameOverType());

		// Continue plays a rewarded video, returns to the Ready state with the ball placed before
		// the current hoop, and counts one second chance. The second crash then gives Fail, so the
		// offer comes only once per game.
		Assert.True(Host.Click("Continue"));
		Host.Frame();
		Assert.Contains("show rewarded video", MoPub.calls);
		Assert.Equal(Kernel.State.Ready, Kernel.i.GetState());
		Assert.Equal(1, Stats.i.GetSecondChances());
		Assert.True(Dunky.i.GetPosition() < HoopSpawner.i.GetCurrentHoop().GetX());
		Assert.Equal(Dunky.i.GetPosition() + GameCamera.BALL_OFFSET, GameCamera.i.transform.position.x, 3);

		Assert.True(Game.Play(() => Stats.i.GetLastHoopsPassed() >= 3));
		Game.Crash();
		Assert.Equal(Kernel.GameOverType.Fail, Dunky.i.GetGameOverType());
		Assert.Contains("EndGroup: [Retry] [Menu] [Share]", Host.Show());
	}

	[Fact]
	public void ContinueWithoutVideoShowsTheAlert()
	{
		Game.Start();
		Host.Click("Play");
		Host.Frame();
		Game.Crash();
		// With no network and a video requested, pressing Continue shows the failure alert and the
		// game stays over.
		Application.internetReachability = NetworkReachability.NotReachable;
		Ads.i.WatchVideo();

		Host.Click("Continue");
		Assert.Equal("Video loading failed", EasyMobile.MobileNativeAlert.lastTitle);
		Assert.Equal(Kernel.State.GameOver, Kernel.i.GetState());
	}

	[Fact]
	public void GameOverKeepsScoresAndCelebratesOnlyANewBest()
	{
		Game.Start();
		// The first game sets both the best and the last score. The second run below is crashed at
		// once and declined, so the last score drops to 0, the best score stays, and no new-best
		// animation is queued.
		Game.PlayEndless(4);
		int score = Kernel.i.GetScore();
		Assert.Equal(score, PlayerPrefs.GetInt("Best Score"));
		Assert.Equal(score, PlayerPrefs.GetInt("Last Score"));
		Assert.Equal(Stats.i.GetLastHighestSwishStreak(), PlayerPrefs.GetInt("Highest Swish Streak"));

		Assert.True(Host.Click("Menu"));
		// The 1.5 seconds give the menu time to start the new-best animation and its fireworks.
		Host.Run(1.5f);
		Assert.Contains(string.Format("MainMenuPage: \"Best\" \"{0}\" \"Last\" \"{0}\"", score), Host.Show());
		Assert.Contains(string.Format("BestScoreAnimation: \"<color=#ff8800>NEW BEST:</color> {0}\"", score), Host.Show());
		ParticleSystem[] fireworks = Object.FindObjectOfType<BestScoreAnimation>().GetComponentsInChildren<ParticleSystem>();
		Assert.True(fireworks.All(p => p.isPlaying));

		AssertLinesOnlyOnHoopsInPlay();

		Host.Click("Play");
		Host.Frame();
		AssertLinesOnlyOnHoopsInPlay();
		Game.Crash();
		Host.Click("No Thanks");
		Host.Frame();
		AssertLinesOnlyOnHoopsInPlay();
		Assert.False(BestScoreAnimation.i.shouldPlay);
		Assert.Equal(0, PlayerPrefs.GetInt("Last Score"));
		Assert.Equal(score, PlayerPrefs.GetInt("Best Score"));
	}

	/// <summary>A moving hoop's track line is drawn only while its hoop is in play.</summary>
	private static void AssertLinesOnlyOnHoopsInPlay()
	{
		// For each line sprite, every renderer under the line's parent, the line included, must be
		// enabled.
		foreach (SpriteRenderer line in Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.sprite.name == "line"))
			Assert.True(line.transform.parent.GetComponentsInChildren<SpriteRenderer>().All(r => r.enabled));
	}

	[Fact]
	public void FeverGroupSmokesAndBurnsOnSwishStreaks()
	{
		// The A/B group is stored before the game starts, so Fever mode is on from the first run.
		Game.Start(() => PlayerPrefs.SetString("ABTest Group", "Fever (1.3):Fever"));
		Host.Click("Play");
		Host.Frame();
		Assert.True(Game.Play(() => Stats.i.GetLastHighestSwishStreak() >= 3));

		Assert.NotEmpty(Object.FindObjectsOfType<SmokePuff>());
		Assert.NotEmpty(Object.FindObjectsOfType<Explosion>());
	}

	[Fact]
	public void ParametersEaseWithTheEndlessScoreAndFollowAChallenge()
	{
		Game.Start();
		Host.Click("Play");
		Host.Frame();
		// Scroll speed starts at 4 and reaches 5 after PassHoop(50). Loading challenge 13 then
		// overrides gravity and flap force, and Physics2D.gravity follows the gravity value.
		Assert.Equal(4f, Parameters.SampleParameter("Scroll Speed"));
		Kernel.i.PassHoop(50);
		Assert.Equal(5f, Parameters.SampleParameter("Scroll Speed"));

		Kernel.i.NewGame(Challenge.Get("Challenge 13"));
		Assert.Equal(-30f, Parameters.SampleParameter("Gravity"));
		Assert.Equal(10f, Parameters.SampleParameter("Flap Force"));
		Assert.Equal(-30f, Physics2D.gravity.y);
	}
}
