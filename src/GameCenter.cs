/*
 * Keeps four persisted scores (best, last, and the highest hoop and swish streaks) and syncs the
 * three that have a leaderboard id with the EasyMobile game service. Awake builds the Score
 * objects, Start loads their PlayerPrefs values, and OnGameOver writes new values when an endless
 * run fails. Open shows the leaderboard UI, initialising the service first if needed. Each Score
 * saves itself and calls back into OnScoreChanged, which refreshes the menu texts and checks skin
 * unlocks.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyMobile;

[Kernel.Priority(900)]
public class GameCenter : Singleton<GameCenter>, Kernel.IGameOver
{
	/// <summary>
	/// Keyed by score name, which each Score also uses as its PlayerPrefs key; the indexer throws
	/// for a name not added in Awake.
	/// </summary>
	private Dictionary<string, Score> scores;

	/// <summary>
	/// Set when Open had to initialise the service, so that the login callback shows the
	/// leaderboard the user asked for.
	/// </summary>
	private bool wantsLeaderboard = false;

	private void Awake()
	{
		scores = new Dictionary<string, Score> ();
		scores.Add ("Best Score", new Score("Best Score", "flappy_dunk"));
		scores.Add ("Last Score", new Score("Last Score"));
		scores.Add ("Highest Hoop Streak", new Score("Highest Hoop Streak", "highest_hoop_streak"));
		scores.Add ("Highest Swish Streak", new Score("Highest Swish Streak", "highest_swish_streak"));

		GameServiceManager.UserLoginSucceeded += OnUserLoginSucceeded;
	}

	// Use this for initialization
	void Start () 
	{
		foreach (Score score in scores.Values)
		{
			score.LoadLocal();
		}
	}
	
	public int GetScore(string name)
	{
		return scores[name].GetScore();
	}

	#region Game Center Callbacks
	public void OnGameOver(Kernel.GameOverType type)
	{
		// Scores are recorded only for failed endless runs; challenge games and continuable game
		// overs leave them unchanged.
		if (Kernel.i.IsEndless() && type == Kernel.GameOverType.Fail)
		{
			scores ["Best Score"].SetScore (Kernel.i.GetScore ());
			scores ["Last Score"].SetScore (Kernel.i.GetScore ());
			scores ["Highest Hoop Streak"].SetScore (Stats.i.GetLastHoopsPassed ());
			scores ["Highest Swish Streak"].SetScore (Stats.i.GetLastHighestSwishStreak());
		}
	}

	public void Open()
	{
		try
		{
			if (Device.HasInternet ())
			{
				if (GameServiceManager.IsInitialized())
				{
					foreach (Score score in scores.Values)
					{
						score.LoadFromLeaderboard();
					}
					GameServiceManager.ShowLeaderboardUI();
				}
				else
				{
					// Showing the UI has to wait until login succeeds, so the request is
					// remembered here.
					wantsLeaderboard = true;
					GameServiceManager.Init();
				}
			}
			else
				MobileNativeAlert.Alert (LanguageParser.GetTraduction ("Server unreachable"), LanguageParser.GetTraduction ("Unable to reach the servers. Please check your Internet connection and try again."));
		}
		catch
		{
			
		}
	}

	private void OnUserLoginSucceeded()
	{
		enabled = false;

		// Reloads after login, since LoadFromLeaderboard does nothing while the service is not
		// initialised.
		foreach (Score score in scores.Values)
		{
			score.LoadFromLeaderboard();
		}

		if (wantsLeaderboard)
		{
			wantsLeaderboard = false;

			GameServiceManager.ShowLeaderboardUI();
		}
	}

	private void OnDestroy()
	{
		GameServiceManager.UserLoginSucceeded -= OnUserLoginSucceeded;
	}
	#endregion

	#region Score Callbacks

	public void OnScoreChanged(string scoreName, int score, bool fromLeaderboard)
	{
		switch (scoreName)
		{
		case "Best Score":
			MainMenuPage.i.UpdateScoreTexts ();
			SkinUnlocks.i.CheckScore (score, fromLeaderboard);
			break;
		case "Last Score":
			MainMenuPage.i.UpdateScoreTexts ();
			// Last Score always passes false here instead of fromLeaderboard.
			SkinUnlocks.i.CheckScore (score, false);
			break;
		case "Highest Hoop Streak":
			SkinUnlocks.i.CheckHighestHoopStreak (score, fromLeaderboard);
			break;
		case "Highest Swish Streak":
			SkinUnlocks.i.CheckHighestSwishStreak (score, fromLeaderboard);
			break;
		}
	}

	#endregion
}

public class Score
{
	private string name;
	private string leaderboardName;

	private int localScore;

	private bool hasSuccessfullyLoadedFromLeaderboard;

	public Score(string name)
		: this(name, string.Empty)
	{
		
	}
	
	public Score(string name, string leaderboardName)
	{
		this.name = name;
		this.leaderboardName = leaderboardName;

		this.localScore = 0;

		// A Score without a leaderboard id counts as already loaded, which keeps
		// LoadFromLeaderboard from ever querying for it.
		this.hasSuccessfullyLoadedFromLeaderboard = leaderboardName.Length == 0;
	}

	public int GetScore()
	{
		return localScore;
	}
	
	public void SetScore(int score)
	{
		// Do not update in leaderboard mode when score is not greater than previous score.
		if (leaderboardName.Length > 0 && score <= localScore)
			return;
		
		// Without a leaderboard every value is kept: a Last Score of 12 followed by a run of 5
		// becomes 5. The value is then saved, announced as a local change and reported.
		this.localScore = score;

		PlayerPrefs.SetInt(name, localScore);

		GameCenter.i.OnScoreChanged(name, localScore, false);

		Report ();
	}

	private void Report()
	{
		// Report to leaderboard when in leaderboard mode.
		if (leaderboardName.Length > 0 && GameServiceManager.IsInitialized())
			GameServiceManager.ReportScore(localScore, leaderboardName);
	}

	public void LoadLocal()
	{
		int loadScore = PlayerPrefs.GetInt(name, 0);

		// Only update to higher scores
		if (loadScore <= localScore)
			return;
			
		localScore = loadScore;

		GameCenter.i.OnScoreChanged(name, localScore, true);
	}

	public void LoadFromLeaderboard()
	{
		// Check if game center (and therefore leaderboard) exists, if we're in leaderboard mode, and we didn't load yet.
		if (leaderboardName.Length > 0 && GameServiceManager.IsInitialized() && !hasSuccessfullyLoadedFromLeaderboard)
		{
			// Load user score from leaderboard
			GameServiceManager.LoadLocalUserScore(leaderboardName, OnLocalUserScoreLoaded);	
		}
	}

	private void OnLocalUserScoreLoaded(string leaderboardName, UnityEngine.SocialPlatforms.IScore score)
	{
		// Marked as loaded before the result is examined, so this leaderboard is not queried again
		// for the rest of the session.
		hasSuccessfullyLoadedFromLeaderboard = true;
		// If savegame is empty, upload to leaderboard and return.
		if (score == null)
		{
			Report();
			return;
		}

		// Local and remote values are reconciled toward the higher one. A remote 40 over a local
		// 25 sets 40 locally and notifies with fromLeaderboard true. A remote 25 under a local 40
		// re-reports 40. Equal values do nothing.
		int leaderboardScore = (int)score.value;

		// Only update to higher scores
		if (leaderboardScore > localScore)
		{
			localScore = leaderboardScore;
			PlayerPrefs.SetInt(name, localScore);

			GameCenter.i.OnScoreChanged(name, localScore, true);
		}
		else if (leaderboardScore < localScore)
		{
			Report();
		}
	}
}
