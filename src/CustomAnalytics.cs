/*
 * Forwards gameplay, ad, purchase and settings events to the Tenjin and GameAnalytics SDKs, and
 * purchase, retention and game-end notices to ABTest. The Kernel calls OnNewGame and OnGameOver
 * through the interfaces this singleton implements, and other game objects call the remaining
 * public methods directly. Tenjin is connected at start and again on each resume from pause. The
 * only state kept is a pair of first-play flags in PlayerPrefs.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class CustomAnalytics : Singleton<CustomAnalytics>, Kernel.INewGame, Kernel.IGameOver
{
	private void Start()
	{
		Tenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");

		instance.Connect();
	}

	void OnApplicationPause(bool pauseStatus) {
		// Only a resume (pauseStatus false) reconnects; going into the background does nothing.
		if (pauseStatus)
			return;
		
		Tenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");

		instance.Connect();

	}

	public void AdShown(string adType)
	{
		GameAnalytics.NewDesignEvent(string.Format("AdDisplayed:{0}", adType));
	}

	public void AdClicked(string adType)
	{
		// TENJIN EVENT
		Tenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
		instance.SendEvent("Ad_clicked");

		GameAnalytics.NewDesignEvent(string.Format("AdClicked:{0}", adType));
	}

	public void ProductPurchased(string product, float price)
	{
		Tenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");

		// Every purchase is reported with quantity 1 in US dollars, as the store's prices are.
		instance.Transaction (product, "USD", 1, price, null, null, null);

		ABTest.Purchased (product, price);
	}

	#region AB Testing Tests
	private float gameTime = 0f;
	#endregion

	#region Progress Events
	public void OnNewGame()
	{
		// Endless runs are tracked under the single progression name "Endless" and challenges
		// under their saveID; each mode also sends a one-time first-play event, guarded by a
		// PlayerPrefs flag that persists across launches.
		if (Kernel.i.IsEndless())
		{
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Endless");
			if (PlayerPrefs.GetInt("Played Endless Once", 0) == 0)
			{
				PlayerPrefs.SetInt("Played Endless Once", 1);
				GameAnalytics.NewDesignEvent("First Time:Endless Mode");
			}
		}
		else
		{
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, Kernel.i.GetChallenge().saveID);
			if (PlayerPrefs.GetInt("Played Challenge Once", 0) == 0)
			{
				PlayerPrefs.SetInt("Played Challenge Once", 1);
				GameAnalytics.NewDesignEvent("First Time:Challenge");
			}
		}

		ABTest.SendRetention ();
	}

	public void OnGameOver(Kernel.GameOverType type)
	{
		// A game over that can still be continued is not a finished game, so no milestone, ABTest
		// or GameAnalytics event is sent for it.
		if (type == Kernel.GameOverType.CanContinue)
			return;
		
		// Milestones fire only when the games-played count equals exactly 2, 10, 100 or 1000 at
		// this game over.
		if (Stats.i.GetGamesPlayed () == 2)
		{
			Tenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
			instance.SendEvent("2_games_played");
		}
		else if (Stats.i.GetGamesPlayed () == 10)
		{
			Tenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
			instance.SendEvent("10_games_played");
		}
		else if (Stats.i.GetGamesPlayed () == 100)
		{
			Tenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
			instance.SendEvent("100_games_played");
		}
		else if (Stats.i.GetGamesPlayed () == 1000)
		{
			Tenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
			instance.SendEvent("1000_games_played");
		}

		ABTest.GameFinished();

		if (Kernel.i.IsEndless())
		{
			// Endless runs have no win, so each one is recorded as a progression Fail that carries
			// the final score.
			GameAnalytics.NewDesignEvent("Game Played:Endless", Kernel.i.GetScore());
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Endless", Kernel.i.GetScore());
		}
		else
		{
			GameAnalytics.NewDesignEvent(string.Format("Game Played:Challenge:{0}", Kernel.i.GetChallenge().saveID));
			if (type == Kernel.GameOverType.Success)
				GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, Kernel.i.GetChallenge().saveID);
			else
				GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, Kernel.i.GetChallenge().saveID);
		}
	}
	#endregion

	#region Skins
	public void SendSkinNotUnlocked(string skin)
	{
		GameAnalytics.NewDesignEvent(string.Format("Skins:Locked:{0}", skin));
	}

	public void SendSkinUnlocked(string skin)
	{
		GameAnalytics.NewDesignEvent(string.Format("Skins:Unlocked:{0}", skin));
	}
	#endregion

	public void SendRate(int rate)
	{
		GameAnalytics.NewDesignEvent("Rating", rate);
	}

	public void Shared()
	{
		GameAnalytics.NewDesignEvent("Shared");
	}

	public void VibrateActive(bool active)
	{
		if (active)
			GameAnalytics.NewDesignEvent("Vibrate:Enabled");
		else
			GameAnalytics.NewDesignEvent("Vibrate:Disabled");
	}
}
