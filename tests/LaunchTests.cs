/*
 * Checks how a launch picks, stores and honours the A/B test group kept in PlayerPrefs under
 * "ABTest Group" as a session label and a group name joined by a colon. The group decides the
 * scene: with None the first scene, holding AppVersion, stays; with any other group the main scene
 * with Kernel loads. UA launch arguments apply stat and unlock cheats and show buttons that choose
 * a group.
 */
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
	[Fact]
	public void FirstLaunchRollsAGroupOnce()
	{
		// A fresh temp path, deleted so the prefs file starts absent; since Game.Start clears all
		// statics, this file is the only state carried into the relaunch.
		string file = Path.GetTempFileName();
		File.Delete(file);
		Game.Start(() => PlayerPrefs.UseFile(file));
		ABTest.Group group = ABTest.GetGroup();

		Assert.Contains("Design First Time:App Launched", GameAnalytics.events);
		Assert.Equal("Fever (1.3):" + group, PlayerPrefs.GetString("ABTest Group"));
		// The first scene survives exactly when the rolled group is None.
		Assert.Equal(group == ABTest.Group.None, Object.FindObjectOfType<AppVersion>() != null);

		// A relaunch keeps the stored group, None too, and is no new install.
		Game.Start(() => { PlayerPrefs.UseFile(file); Random.InitState(2); });
		File.Delete(file);
		Assert.Equal(group, ABTest.GetGroup());
		Assert.DoesNotContain("Design First Time:App Launched", GameAnalytics.events);
	}

	[Fact]
	public void PlayerInAGroupIsMovedToMain()
	{
		Game.Start(() => PlayerPrefs.SetString("ABTest Group", "Fever (1.3):Collectables"));

		Assert.Equal(ABTest.Group.Collectables, ABTest.GetGroup());
		Assert.Null(Object.FindObjectOfType<AppVersion>());
		Assert.NotNull(Kernel.i);
		Assert.DoesNotContain("Design First Time:App Launched", GameAnalytics.events);
	}

	[Fact]
	public void PlayerOutsideTheTestStaysInTheFirstScene()
	{
		Game.Start(() => PlayerPrefs.SetInt("Is Mixpanel Tracking", 1));

		Assert.Equal(ABTest.Group.None, ABTest.GetGroup());
		Assert.NotNull(Object.FindObjectOfType<AppVersion>());
		Assert.Contains("MainMenuPage: \"Best\"", Host.Show());
	}

	[Fact]
	public void StoredGroupOfAnotherSessionCountsAsNone()
	{
		// The stored label names a different session, so the group reads as None and the old
		// string is left unchanged.
		Game.Start(() => PlayerPrefs.SetString("ABTest Group", "Old test:Fever"));

		Assert.Equal(ABTest.Group.None, ABTest.GetGroup());
		Assert.Equal("Old test:Fever", PlayerPrefs.GetString("ABTest Group"));
	}

	[Fact]
	public void UABuildAppliesCheatsAndShowsTheGroupButtons()
	{
		Game.Start(null, "version=UA", "totalGames=50", "totalHoopsInEndlessMode=1500", "unlockSpecificSkins=red,moon", "unlockNumberOfChallenges=5");

		Assert.Equal(50, Stats.i.GetGamesPlayed());
		Assert.Equal(Skin.State.New, Skin.Get("red").GetState());
		Assert.Equal(Skin.State.New, Skin.Get("moon").GetState());
		// The named skins come out New, while poolball, earned because 1500 hoops pass its
		// 1000-hoop rule, is granted as Unlocked.
		Assert.Equal(Skin.State.Unlocked, Skin.Get("poolball").GetState());
		// Challenge 1 is never forced; 5 gives 3, 3 and 1 to the next three.
		Assert.Equal(new[] { -2, 3, 3, 1, -2 }, new[] { 1, 2, 3, 4, 5 }.Select(n => PlayerPrefs.GetInt("Challenge " + n, -2)));

		Assert.True(Host.Click("Fever"));
		Host.Frame();
		Assert.Equal(ABTest.Group.Fever, ABTest.GetGroup());
		Assert.Null(Object.FindObjectOfType<AppVersion>());
		// The new scene's challenges and skins load as the first scene's did.
		Assert.Equal(4, Challenge.Get("Challenge 9").GetHoopCount());
		Assert.Equal(4, PlayerPrefs.GetInt("normal state"));
		Assert.Equal(Skin.State.Selected, Skin.GetSelected(Skin.SkinType.Ball).GetState());
	}

	[Fact]
	public void UnlockAllSkinsReachesEverySkin()
	{
		Game.Start(null, "version=UA", "randomMixpanelGroup=true", "unlockAllSkins=true");

		Assert.All(Skin.Enumerate(), skin => Assert.True(skin.GetState() >= Skin.State.Unlocked));
	}
}
