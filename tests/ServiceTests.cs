/*
 * Drives the started game through Host clicks, taps and frames, and checks what the store, ad,
 * analytics, alert, share and leaderboard classes recorded. Offline cases come from setting
 * Application.internetReachability before the action. Tests that relaunch rely on Game.Start
 * clearing statics, so only PlayerPrefs saved to a file carry over.
 */
using System;
using System.IO;
using System.Linq;
using EasyMobile;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
	/// <summary>
	/// Runs a whole game with no challenge straight through Kernel, with no play, then one frame so
	/// the menu reacts; the ad tests count these games.
	/// </summary>
	private static void QuickGame()
	{
		Kernel.i.NewGame(null);
		Kernel.i.StartGame();
		Kernel.i.GameOver(Kernel.GameOverType.Fail);
		Kernel.i.BackToMenu();
		Host.Frame();
	}

	[Fact]
	public void PremiumIsAnsweredUnpaidUntilTheStoreCompletesIt()
	{
		Game.Start();
		Camera camera = Camera.FindObjectOfType<Camera>();
		// With the banner shown the view is widened: 9.7 × 1920 / 1820 ≈ 10.233, checked to three
		// decimals; once the banner is gone the size is 10.
		Assert.Equal(9.7f * 1920f / 1820f, camera.orthographicSize, 3);
		Assert.True(MoPub.HasBanner());
		Assert.False(Host.Click("Restore"));

		Assert.True(Host.Click("Premium"));
		Assert.Equal("Purchase Error", MobileNativeAlert.lastTitle);
		Assert.True(MoPub.HasBanner());

		// The price string "3.49" is reported to analytics as 349 cents of USD and to Tenjin as
		// USD3.49.
		IAPManager.CompletePurchase("Premium", "3.49");
		Assert.False(MoPub.HasBanner());
		Assert.Equal(10f, camera.orthographicSize);
		Assert.Equal(1, PlayerPrefs.GetInt("premium"));
		Assert.Contains("Business USD 349 Premium", GameAnalytics.events);
		Assert.Contains(Tenjin.calls, call => call.StartsWith("Transaction Premium USD3.49"));
		Assert.Equal("You are now a premium user!", MobileNativeAlert.lastTitle);

		// Six games pass the four-game threshold of the interstitial rule, yet a premium player is
		// shown none.
		for (int i = 0; i < 6; i++)
			QuickGame();
		Assert.DoesNotContain("show interstitial", MoPub.calls);
	}

	[Fact]
	public void PremiumFromOwnershipOrTheNoAdsSetting()
	{
		Game.Start();
		IAPManager.SetOwned("Premium");
		Host.Frame();
		Assert.False(MoPub.HasBanner());

		Game.Start(null, "version=UA", "randomMixpanelGroup=true", "noAds=true");
		Assert.False(MoPub.HasBanner());
	}

	[Fact]
	public void StoreFallsBackToItsOwnPriceAndAlertsOffline()
	{
		Game.Start(() => PlayerPrefs.SetString("ABTest Group", "Fever (1.3):Collectables"));
		// Even the "$5.49" price is reported as 549, and this pack adds 1000 coins.
		IAPManager.CompletePurchase("BigPileOfCoins", "$5.49");
		Assert.Contains("Business USD 549 BigPileOfCoins", GameAnalytics.events);
		Assert.Equal(1000, PlayerPrefs.GetInt("totalCoins"));

		Application.internetReachability = NetworkReachability.NotReachable;
		Host.Click("Premium");
		Assert.Equal("Server unreachable", MobileNativeAlert.lastTitle);
	}

	[Fact]
	public void InterstitialAfterMoreThanFourGamesOrThirtySeconds()
	{
		Game.Start();
		// Games 1 to 4 show no interstitial and the 5th shows one; the 6th shows none because the
		// count restarts, and after 31 seconds of run time the next game shows the second.
		for (int i = 0; i < 4; i++)
			QuickGame();
		Assert.DoesNotContain("show interstitial", MoPub.calls);
		QuickGame();
		Assert.Single(MoPub.calls, "show interstitial");
		Assert.Contains("Design AdDisplayed:Interstitial", GameAnalytics.events);

		QuickGame();
		Assert.Single(MoPub.calls, "show interstitial");
		Host.Run(31f);
		QuickGame();
		Assert.Equal(2, MoPub.calls.Count(c => c == "show interstitial"));
	}

	[Fact]
	public void RewardedVideoIsAvailableOnlineAndRequestedAgainAfterItCloses()
	{
		Game.Start();
		Assert.True(Ads.i.HasRewardedVideoAvailable());

		// Offline, the watch still logs the display and opens no loading page, but after a second
		// no new video is available; once the network returns, 0.1 seconds is enough to load one.
		Application.internetReachability = NetworkReachability.NotReachable;
		Ads.i.WatchVideo();
		Assert.Contains("Design AdDisplayed:Rewarded Video", GameAnalytics.events);
		Assert.False(FakeLoadingPage.i.IsVisible());
		Host.Run(1f);
		Assert.False(Ads.i.HasRewardedVideoAvailable());

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Host.Run(0.1f);
		Assert.True(Ads.i.HasRewardedVideoAvailable());
	}

	[Fact]
	public void BannerClickPausesAGameInPlay()
	{
		Game.Start();
		Host.Click("Play");
		Host.Tap();
		Host.Frame();
		MoPub.ClickBanner();
		Host.Frame();
		Assert.Equal(Kernel.State.Pause, Kernel.i.GetState());
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("PausePanel: \"Paused\" [Resume]", Host.Show());
		Assert.Contains("Event Ad_clicked", Tenjin.calls);

		Assert.True(Host.Click("Resume"));
		Host.Frame();
		Assert.Equal(Kernel.State.Play, Kernel.i.GetState());
		Assert.True(Host.Click("Pause"));
		Assert.Equal(Kernel.State.Pause, Kernel.i.GetState());
	}

	[Fact]
	public void LeaderboardSignsInThenSyncsScoresBothWays()
	{
		// This runs before the scene is built, so a board score of 12 is reported before the
		// service is initialised; locally the hoop streak is 40 and the swish streak 5.
		Game.Start(() =>
		{
			PlayerPrefs.SetInt("Highest Hoop Streak", 40);
			PlayerPrefs.SetInt("Highest Swish Streak", 5);
			GameServiceManager.ReportScore(12, "highest_swish_streak");
		});
		Assert.False(GameServiceManager.IsInitialized());

		Assert.True(Host.Click("Leaderboard"));
		Assert.True(GameServiceManager.IsInitialized());
		long uploaded = 0;
		// The callback runs before LoadLocalUserScore returns, so the local best of 40 has been
		// uploaded; the board's 12 replaces the local 5, and pink comes out Unlocked, as silent
		// unlocks do.
		GameServiceManager.LoadLocalUserScore("highest_hoop_streak", (board, score) => uploaded = score.value);
		Assert.Equal(40, uploaded);
		Assert.Equal(12, PlayerPrefs.GetInt("Highest Swish Streak"));
		Assert.Equal(Skin.State.Unlocked, Skin.Get("pink").GetState());
	}

	[Fact]
	public void LeaderboardOfflineShowsTheAlert()
	{
		Game.Start();
		Application.internetReachability = NetworkReachability.NotReachable;
		Host.Click("Leaderboard");
		Assert.False(GameServiceManager.IsInitialized());
		Assert.Equal("Server unreachable", MobileNativeAlert.lastTitle);
	}

	[Fact]
	public void ShareSendsTheScoreSkinOrStatsScreenshot()
	{
		Game.Start(() => PlayerPrefs.SetInt("Best Score", 42));
		// The P key shares the best score with a link holding "apps/details"; on IPhonePlayer the
		// Share button sends the stats with a link of another form.
		Host.PressKey(KeyCode.P);
		Host.Frame();
		Assert.Contains("scored 42", MobileNativeShare.lastMessage);
		Assert.Contains("apps/details", MobileNativeShare.lastMessage);

		Application.platform = RuntimePlatform.IPhonePlayer;
		Assert.True(Host.Click("Share"));
		Host.Frame();
		Assert.Contains("Check my stats", MobileNativeShare.lastMessage);
		Assert.EndsWith("store.example/app/flappy-dunk", MobileNativeShare.lastMessage);
		Assert.Contains("Design Shared", GameAnalytics.events);
	}

	[Fact]
	public void SoundAndVibrationTogglesAreKept()
	{
		string file = Path.GetTempFileName();
		File.Delete(file);
		Game.Start(() => PlayerPrefs.UseFile(file));
		// Sound starts at volume 0.05; with both toggles off, the crash that follows makes no
		// vibration.
		Assert.Equal(0.05f, AudioListener.volume);
		Host.Click("Sound");
		Host.Click("Vibrate");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Contains("[Sound] <soundOff> [Vibrate] <vibrateOff>", Host.Show());
		Assert.Contains("Design Vibrate:Disabled", GameAnalytics.events);
		Host.Click("Play");
		Game.Crash();
		Assert.Equal(0, Handheld.vibrations);

		// Saving writes the toggles to the file so the relaunch reads them; turning vibration back
		// on vibrates once.
		PlayerPrefs.Save();
		Game.Start(() => PlayerPrefs.UseFile(file));
		File.Delete(file);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Contains("[Sound] <soundOff> [Vibrate] <vibrateOff>", Host.Show());
		Host.Click("Vibrate");
		Assert.Equal(1, Handheld.vibrations);
	}

	[Fact]
	public void TextsFollowTheSystemLanguage()
	{
		// LANG is process-wide, so it is restored in finally; the assembly runs tests one at a
		// time, so no other test sees the French value.
		string lang = Environment.GetEnvironmentVariable("LANG");
		try
		{
			Environment.SetEnvironmentVariable("LANG", "fr_FR.UTF-8");
			Game.Start();
			Assert.Contains("MainMenuPage: \"Meilleur\" \"0\" \"Dernier\"", Host.Show());
			// "SERVER unreachable" has a French entry, and a text with no entry comes back
			// unchanged.
			Assert.Equal("Serveur injoignable", LanguageParser.GetTraduction("SERVER unreachable"));
			Assert.Equal("Not a key", LanguageParser.GetTraduction("Not a key"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("LANG", lang);
		}
	}

	[Fact]
	public void AnalyticsTellGamesSkinsAndTheTestGroup()
	{
		// Seeding here overrides the seed 1 set by Game.Start, and seed 14 rolls the Control
		// group.
		Game.Start(() => UnityEngine.Random.InitState(14));
		Assert.Equal(ABTest.Group.Control, ABTest.GetGroup());
		Assert.Contains("Design AB Test:Fever (1.3):Installation:Control", GameAnalytics.events);
		Assert.Contains("Design Skins:Locked:tennis", GameAnalytics.events);
		Assert.Contains("Design AdDisplayed:Banner", GameAnalytics.events);

		Game.PlayEndless(1);
		int score = Kernel.i.GetScore();
		Assert.Contains("Progression Start Endless", GameAnalytics.events);
		Assert.Contains(string.Format("Progression Fail Endless = {0}", score), GameAnalytics.events);
		Assert.Contains("Design AB Test:Fever (1.3):Game Finished:Control", GameAnalytics.events);
		Assert.Contains("Design AB Test:Fever (1.3):Retention:Control:0", GameAnalytics.events);
	}

	[Fact]
	public void RetentionIsSentOncePerDaySinceInstall()
	{
		Game.Start(() =>
		{
			PlayerPrefs.SetString("ABTest Group", "Fever (1.3):Fever");
			PlayerPrefs.SetString("frhgihtiuhiufhr", DateTime.Now.AddDays(-3).ToString());
			PlayerPrefs.SetString("fhrfifvniufr", DateTime.Now.AddDays(-1).ToString());
		});
		// Two new games send exactly one retention event, for day 3, and none for day 0.
		Kernel.i.NewGame(null);
		Kernel.i.NewGame(null);

		Assert.Single(GameAnalytics.events, "Design AB Test:Fever (1.3):Retention:Fever:3");
		Assert.DoesNotContain("Design AB Test:Fever (1.3):Retention:Fever:0", GameAnalytics.events);
	}

	[Fact]
	public void UAToolsCycleColoursDesignsAndTheHud()
	{
		Game.Start(null, "version=UA", "randomMixpanelGroup=true");
		Camera camera = Camera.FindObjectOfType<Camera>();
		Color start = camera.backgroundColor;
		Host.Click("Color");
		// The first Color click sets a red of 0xBA / 255 ≈ 0.729; six more return to the start
		// colour, so the colours run in a cycle of seven.
		Assert.Equal(0xBA / 255f, camera.backgroundColor.r, 3);
		for (int i = 0; i < 6; i++)
			Host.Click("Color");
		Assert.Equal(start, camera.backgroundColor);

		// Special steps through three designs: the Negative camera effect, then the
		// blackYellowBall sprite with no background, then the normal sprite with the background
		// back.
		Host.Click("Special");
		Assert.True(camera.GetComponent<Negative>().enabled);
		Host.Click("Special");
		Assert.False(camera.GetComponent<Negative>().enabled);
		Assert.Equal("blackYellowBall", Dunky.i.GetComponent<SpriteRenderer>().sprite.name);
		Assert.DoesNotContain("background(", Host.Show());
		Host.Click("Special");
		Assert.Equal("normal", Dunky.i.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Contains("background(", Host.Show());

		// A 0.6-second press on Sound hides the HUD from the next game.
		Assert.True(Host.PointerDown("Sound"));
		Host.Run(0.6f);
		Host.PointerUp("Sound");
		Host.Click("Play");
		Host.Frame();
		Assert.DoesNotContain("HUD:", Host.Show());
	}
}
