/*
 * Checks how skins are chosen, unlocked, counted and bought. Each test seeds PlayerPrefs in the
 * Game.Start callback, where a skin's state is kept under its name plus " state", then drives the
 * menus through Host and reads states through Skin.Get. Skins earned during play come out New and
 * open SkinUnlockedPage, while skins granted at start come out Unlocked; opening the matching
 * Skins tab turns New into Unlocked.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SkinTests : GameTest
{
	private static Skin.State State(string skin)
	{
		return Skin.Get(skin).GetState();
	}

	/// <summary>
	/// Puts the player in the Collectables group of the current session, which the coin tests below
	/// need.
	/// </summary>
	private static void Collectables()
	{
		PlayerPrefs.SetString("ABTest Group", "Fever (1.3):Collectables");
	}

	[Fact]
	public void ChosenSkinIsWornAndKeptAfterARestart()
	{
		// The prefs file starts absent and is the only state that crosses the relaunch.
		string file = Path.GetTempFileName();
		File.Delete(file);
		Game.Start(() =>
		{
			PlayerPrefs.UseFile(file);
			// These stored states let both skins be chosen below.
			PlayerPrefs.SetInt("green state", 2);
			PlayerPrefs.SetInt("hoopPinkBack state", 2);
		});
		Assert.True(Host.Click("Skins"));
		Assert.True(Host.Click("green"));
		Assert.True(Host.Click("Hoop"));
		Assert.True(Host.Click("hoopPinkBack"));
		Host.Frame();

		Assert.Equal("green", Dunky.i.GetComponent<SpriteRenderer>().sprite.name);
		// Choosing green demotes the old ball skin to Unlocked, and the wing tab keeps its
		// default.
		Assert.Equal(Skin.State.Unlocked, State("normal"));
		Assert.Equal("wing", Skin.GetSelected(Skin.SkinType.Wing).Name);
		// A long press on an owned skin reopens its page; a short one does not.
		Host.Click("Ball");
		// The 0.3-second press leaves the page hidden, as the check on the next pass shows; the
		// 0.6-second one opens it.
		foreach (float seconds in new[] { 0.3f, 0.6f })
		{
			Assert.False(SkinUnlockedPage.i.IsVisible());
			Assert.True(Host.PointerDown("green"));
			Host.Run(seconds);
			Host.PointerUp("green");
		}
		Assert.Contains("SkinUnlockedPage: <green> \"Score 25 points\" [OK] [Share]", Host.Show());
		Host.Click("OK");
		Host.Click("Back");
		Host.Click("Play");
		Host.Frame();
		StaticHoop hoop = UnityEngine.Object.FindObjectsOfType<StaticHoop>().First();
		string[] sprites = hoop.GetComponentsInChildren<SpriteRenderer>().Select(r => r.sprite.name).ToArray();
		// The chosen hoop skin supplies both the back and front sprites and the star particle
		// texture.
		Assert.Equal(new[] { "hoopPinkBack", "hoopPinkFront" }, sprites);
		Assert.Equal("hoopPinkStar", hoop.GetComponentsInChildren<ParticleSystemRenderer>()[0].material.GetTexture("_MainTex").name);

		PlayerPrefs.Save();
		Game.Start(() => PlayerPrefs.UseFile(file));
		File.Delete(file);
		Assert.Equal("green", Dunky.i.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(Skin.State.Selected, State("green"));
	}

	[Fact]
	public void MilestoneUnlocksASkinWithItsPageAndTheMenuCounts()
	{
		Game.Start(() =>
		{
			// One endless game takes the counts to 30 games and 1000 hoops, meeting two rules at
			// once.
			PlayerPrefs.SetInt("Games Played", 29);
			PlayerPrefs.SetInt("Total Hoops In Endless", 999);
		});
		Assert.Contains("[Skins] [Premium]", Host.Show());
		Game.PlayEndless(1);

		// Two skins unlocked by one game: each page is seen in turn.
		Assert.Equal(Skin.State.New, State("red"));
		Assert.Contains("SkinUnlockedPage: <red> \"Play 30 games\" [OK] [Share]", Host.Show());
		Host.Click("OK");
		Assert.Contains("SkinUnlockedPage: <poolball> \"Pass 1000 hoops in endless mode\" [OK] [Share]", Host.Show());
		Host.Click("OK");
		Assert.False(SkinUnlockedPage.i.IsVisible());
		Host.Click("Menu");
		Host.Frame();
		Assert.Contains("[Skins] <pin> \"2\"", Host.Show());

		Skin.Get("wingPink").Unlock(false);
		Host.Click("OK");
		Host.Click("Skins");
		Assert.Contains("[Wing] \"Wing\" <pin> \"1\"", Host.Show());
		Host.Click("Back");
		// Opening Skins on the Ball tab marks red as seen; wingPink keeps the pin at 1.
		Assert.Equal(Skin.State.Unlocked, State("red"));
		// The Wing tab was not shown, so its new skin stays new.
		Assert.Equal(Skin.State.New, State("wingPink"));
		Assert.Contains("[Skins] <pin> \"1\"", Host.Show());
	}

	[Fact]
	public void LockedSkinShowsHowToUnlockItWithItsProgress()
	{
		Game.Start(() =>
		{
			// Today's day with a streak of 3 gives the progress 3 / 7; this rule offers no video
			// and no purchase.
			PlayerPrefs.SetInt("Day", DateTime.Now.Day);
			PlayerPrefs.SetInt("Day Streak", 3);
		});
		Host.Click("Skins");
		Assert.True(Host.Click("hypnotic"));

		string page = Host.Show().Split('\n').First(l => l.StartsWith("SkinHowToUnlockPage"));
		Assert.Contains("\"Play 7 days in a row\"", page);
		Assert.Contains("\"3 / 7\"", page);
		Assert.DoesNotContain("[Watch Video]", page);
		Assert.DoesNotContain("[Buy]", page);
	}

	[Fact]
	public void VideosUnlockTennisAndTheYellowHoop()
	{
		// Three videos are already counted, so one more shows 4 / 5 and the fifth unlocks the
		// hoop; each Run lets a new video load between watches.
		Game.Start(() => PlayerPrefs.SetInt("Ads For Yellow Hoop", 3));
		Host.Click("Skins");
		Host.Click("tennis");
		Assert.True(Host.Click("Watch Video"));
		Assert.Equal(Skin.State.New, State("tennis"));
		Assert.False(SkinHowToUnlockPage.i.IsVisible());
		Assert.Contains("show rewarded video", MoPub.calls);

		Host.Click("OK");
		Host.Run(1f);
		Host.Click("Hoop");
		Host.Click("hoopYellowBack");
		Host.Click("Watch Video");
		Assert.Contains("\"4 / 5\"", Host.Show());
		Host.Run(1f);
		Host.Click("Watch Video");
		Assert.Equal(Skin.State.New, State("hoopYellowBack"));
	}

	[Fact]
	public void BuyingWithCoinsUnlocksOrOpensTheShop()
	{
		// With 250 coins, green costs 100 and leaves 150; moon is not bought from what remains,
		// and the shop opens instead.
		Game.Start(() => { Collectables(); PlayerPrefs.SetInt("totalCoins", 250); });
		Host.Click("Skins");
		Assert.Contains("[Coins] \"250\"", Host.Show());
		Host.Click("green");
		Assert.True(Host.Click("Buy"));

		Assert.Equal(Skin.State.New, State("green"));
		Assert.Equal(150, PlayerPrefs.GetInt("totalCoins"));
		Host.Click("OK");
		Host.Click("moon");
		Host.Click("Buy");
		Assert.Equal(Skin.State.Locked, State("moon"));
		Assert.True(ShopPage.i.IsVisible());
	}

	[Fact]
	public void CoinsSpawnAreCollectedGetTheEndlessBonusAndAreKept()
	{
		Game.Start(Collectables);
		Host.Click("Play");
		Host.Frame();
		// Plays until an active coin exists, which happens once 3 to 5 hoops have spawned.
		Assert.True(Game.Play(() => UnityEngine.Object.FindObjectsOfType<Coin>().Any(c => c.GetComponent<Collider2D>().enabled)));
		Assert.InRange(HoopSpawner.i.GetHoopsSpawned(), 3, 5);

		Coin coin = UnityEngine.Object.FindObjectsOfType<Coin>().First(c => c.GetComponent<Collider2D>().enabled);
		// Placing the coin on the ball collects it on the next frame.
		coin.transform.position = Dunky.i.transform.position;
		Host.Frame();
		Assert.Equal(1, CollectableCenter.i.GetGameCoins());
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<CoinCollect>());

		Game.Crash();
		Host.Click("No Thanks");
		Host.Click("Menu");
		// The one coin collected in the game ends up as 10 saved coins once the endless game is
		// over.
		Assert.Equal(10, PlayerPrefs.GetInt("totalCoins"));
		Assert.Equal(10, CollectableCenter.i.GetCoins());
	}

	[Fact]
	public void ShopSellsCoinPacksAndCoinsForAVideo()
	{
		Game.Start(Collectables);
		Host.Click("Skins");
		Host.Click("Coins");
		Assert.True(Host.Click("Watch Video"));
		// The video gives 20 coins; the completed HugePileOfCoins purchase adds 3000, for 3020.
		Assert.Equal(20, PlayerPrefs.GetInt("totalCoins"));

		Host.Click("HugePileOfCoins");
		Assert.Equal("Purchase Error", EasyMobile.MobileNativeAlert.lastTitle);
		EasyMobile.IAPManager.CompletePurchase("HugePileOfCoins", "10.49");
		Assert.Equal(3020, PlayerPrefs.GetInt("totalCoins"));
	}

	[Fact]
	public void ScoreAndStreakRulesUnlockLiveOrSilentlyFromTheLeaderboard()
	{
		Game.Start();
		// A score of 100 passes the baseball and green rules but not bowling, and these come out
		// Unlocked with no page, while the streak checks below give New skins and show the page.
		SkinUnlocks.i.CheckScore(100, true);
		Assert.Equal(new[] { Skin.State.Unlocked, Skin.State.Unlocked, Skin.State.Locked }, new[] { "baseball", "green", "bowling" }.Select(State));
		Assert.False(SkinUnlockedPage.i.IsVisible());

		SkinUnlocks.i.CheckHighestHoopStreak(50, false);
		SkinUnlocks.i.CheckHighestSwishStreak(25, false);
		Assert.All(new[] { "yellow", "cd", "hoopPinkBack", "purple", "pink", "white", "poker", "wingRed" }, s => Assert.Equal(Skin.State.New, State(s)));
		Assert.True(SkinUnlockedPage.i.IsVisible());

		// Bounces count in endless games only.
		Kernel.i.NewGame(Challenge.Get("Challenge 1"));
		SkinUnlocks.i.CheckHoopBounces(5);
		Assert.Equal(Skin.State.Locked, State("wingOrange"));
	}

	[Fact]
	public void SavedCountsGrantTheirSkinsSilentlyAtStart()
	{
		// Saved counts of 200 games, 2000 hoops, 15 challenges done and five skins at state 3
		// grant eight skins as Unlocked at start, but not rainbow or hoopBlueBack.
		Game.Start(() =>
		{
			PlayerPrefs.SetInt("Games Played", 200);
			PlayerPrefs.SetInt("Total Hoops In Endless", 2000);
			for (int n = 1; n <= 15; n++)
				PlayerPrefs.SetInt("Challenge " + n, 1);
			foreach (string skin in new[] { "earth", "pizza", "volley", "cd", "pink" })
				PlayerPrefs.SetInt(skin + " state", 3);
		});

		Assert.All(new[] { "red", "black", "moon", "poolball", "watermelon", "blue", "beachball", "hoopBlackBack" }, s => Assert.Equal(Skin.State.Unlocked, State(s)));
		Assert.Equal(Skin.State.Locked, State("rainbow"));
		Assert.Equal(Skin.State.Locked, State("hoopBlueBack"));
	}

	[Fact]
	public void DayStreakGrowsDayByDayAndRestartsAfterAGap()
	{
		// A last day of yesterday with a streak of 6 grows the streak to 7, which unlocks
		// hypnotic; a gap of three days restarts it at 1.
		Game.Start(() => { PlayerPrefs.SetInt("Day", DateTime.Now.Day - 1); PlayerPrefs.SetInt("Day Streak", 6); });
		Assert.Equal(7, SkinUnlocks.i.GetDayStreak());
		Assert.Equal(Skin.State.New, State("hypnotic"));

		Game.Start(() => { PlayerPrefs.SetInt("Day", DateTime.Now.Day - 3); PlayerPrefs.SetInt("Day Streak", 6); });
		Assert.Equal(1, SkinUnlocks.i.GetDayStreak());
	}

	[Fact]
	public void PlayRulesUnlockTheSecretSkins()
	{
		Game.Start(() =>
		{
			PlayerPrefs.SetInt("Second Chances", 10);
			PlayerPrefs.SetInt("green state", 4);
			PlayerPrefs.SetString("Skins played", string.Join("|", Enumerable.Range(0, 11).Select(i => "skin" + i)));
		});
		Host.Click("Play");
		Host.Tap();
		Host.Frame();
		// Disabling Dunky and the ball's gravity keeps the ball still, so only the test sets its
		// angle and place.
		Dunky.i.enabled = false;
		Rigidbody2D body = Dunky.i.GetComponent<Rigidbody2D>();
		body.gravityScale = 0f;
		body.velocity = Vector2.zero;

		// 24 quarter turns make six full turns, 2160 degrees, one frame apart.
		for (int i = 0; i < 24; i++)
		{
			Dunky.i.transform.eulerAngles = new Vector3(0f, 0f, 90f * i);
			Host.Frame();
		}
		// The ball is held low, at y = -9, for 9 seconds, before a hoop pass and a failed game
		// settle the unlocks.
		Dunky.i.transform.position = new Vector3(Dunky.i.GetPosition(), -9f, 0f);
		Host.Run(9f);
		Kernel.i.PassHoop(1);
		Assert.All(new[] { "earth", "pizza", "buoy" }, s => Assert.Equal(Skin.State.New, State(s)));
		Assert.Equal(Skin.State.New, State("hoopBlackBack"));

		Kernel.i.GameOver(Kernel.GameOverType.Fail);
		Assert.Equal(Skin.State.New, State("wingBlue"));
		Assert.Equal(Skin.State.New, State("smiley"));
	}
}
