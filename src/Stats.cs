/*
 * Keeps per-game counters, reset at each new game: hoops, swishes, and the longest swish and
 * non-swish streaks. It also adds lifetime totals to PlayerPrefs and saves them at every game
 * over.
 */
using UnityEngine;

/// <summary>
/// Counts the game's hoops and streaks, and keeps the totals in PlayerPrefs. Its priority makes it
/// count before the others read.
/// </summary>
[Kernel.Priority(1000)]
public class Stats : Singleton<Stats>, Kernel.INewGame, Kernel.IPassHoop, Kernel.IContinue, Kernel.IGameOver
{
	private int hoopsPassed;
	private int swishes;
	private int swishStreak;
	private int highestSwishStreak;
	private int nonSwishStreak;
	private int highestNonSwishStreak;

	public void OnNewGame()
	{
		hoopsPassed = 0;
		swishes = 0;
		swishStreak = 0;
		highestSwishStreak = 0;
		nonSwishStreak = 0;
		highestNonSwishStreak = 0;
	}

	public void OnHoopPassed(int swish)
	{
		hoopsPassed++;
		Add("Total Hoops Passed", 1);
		if (Kernel.i.IsEndless())
			Add("Total Hoops In Endless", 1);

		// A swish value above 1 counts as a swish, as in GamePage's "+N" text. For example, values
		// 1, 3, 4, 1 leave a highest swish streak of 2 and a highest non-swish streak of 1.
		if (swish > 1)
		{
			swishes++;
			swishStreak++;
			nonSwishStreak = 0;
			highestSwishStreak = Mathf.Max(highestSwishStreak, swishStreak);
		}
		else
		{
			nonSwishStreak++;
			swishStreak = 0;
			highestNonSwishStreak = Mathf.Max(highestNonSwishStreak, nonSwishStreak);
		}
	}

	public void OnContinue()
	{
		Add("Second Chances", 1);
	}

	public void OnGameOver(Kernel.GameOverType type)
	{
		// A game that can still be continued is not over yet.
		if (type != Kernel.GameOverType.CanContinue)
			Add("Games Played", 1);

		// This runs even when the game can still continue, so the totals are saved during the
		// second-chance offer.
		PlayerPrefs.Save();
	}

	private void Add(string key, int amount)
	{
		// Reads, adds and writes back. A key that is missing counts as 0.
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + amount);
	}

	public int GetGamesPlayed()
	{
		return PlayerPrefs.GetInt("Games Played", 0);
	}

	public int GetTotalHoopsInEndless()
	{
		return PlayerPrefs.GetInt("Total Hoops In Endless", 0);
	}

	public int GetSecondChances()
	{
		return PlayerPrefs.GetInt("Second Chances", 0);
	}

	public int GetLastHoopsPassed()
	{
		// The per-game values stay readable after the game over until the next OnNewGame.
		return hoopsPassed;
	}

	public int GetLastSwishes()
	{
		return swishes;
	}

	public int GetLastHighestSwishStreak()
	{
		return highestSwishStreak;
	}

	public int GetLastHighestNonSwishStreak()
	{
		return highestNonSwishStreak;
	}
}
