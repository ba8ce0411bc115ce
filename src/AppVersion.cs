/*
 * Picks a Release or UA build setup from Inspector fields and copies it into statics during Awake,
 * so that static helpers such as IsUA, UnlockAllSkins and NoAds can read it later. Release builds
 * go straight to LoadGame. UA builds can first wipe PlayerPrefs and write cheat values. They then
 * either load the game or reveal a button page, whose buttons call SelectScene to choose an A/B
 * group before "Main" loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppVersion : MonoBehaviour {
	[SerializeField]
	private Version version;
	public enum Version
	{
		Release,
		UA
	}
	private static Version staticVersion;

	[SerializeField]
	private bool randomMixpanelGroup;
	[SerializeField]
	private bool resetOnStart;

	public static int staticUnlockNumberOfChallenges;
	[SerializeField]
	private int unlockNumberOfChallenges;
	private static bool staticUnlockAllSkins;
	[SerializeField]
	private bool unlockAllSkins;
	[SerializeField]
	private string[] unlockSpecificSkins;

	[SerializeField]
	private bool noAds;
	private static bool staticNoAds;

	public static bool IsUA()
	{
		return staticVersion == Version.UA;
	}

	/// <summary>
	/// Until Awake runs, staticVersion holds the enum default, Release, so IsUA reports false for
	/// any earlier caller.
	/// </summary>
	void Awake () {
		staticVersion = version;
		staticNoAds = noAds;
		if(staticVersion == Version.Release)
		{
			LoadGame();
		}
		else
		{
			// The wipe comes before ApplyCheats, so the cheat values written next survive it.
			if(resetOnStart) PlayerPrefs.DeleteAll();
			ApplyCheats();
			if(randomMixpanelGroup) {
				LoadGame();
			}
			else
			{
				// Makes the page visible and clickable; the scene then stays put until one of its
				// buttons calls SelectScene.
				CanvasGroup c = GameObject.Find("ButtonsPage").GetComponent<CanvasGroup>();
				c.alpha = 1;
				c.interactable = true;
				c.blocksRaycasts = true;
			}
		}
	}

	/// <summary>
	/// Mode -1 gives None, 1 gives Control, 2 gives Fever and 3 gives Collectables. Any other
	/// value, such as 0, keeps the current group but still loads "Main".
	/// </summary>
	public void SelectScene(int mode)
	{
		switch (mode) 
		{
			case -1:
				ABTest.SetGroup(ABTest.Group.None);
				break;
			case 1:
				ABTest.SetGroup(ABTest.Group.Control);
				break;
			case 2:
				ABTest.SetGroup(ABTest.Group.Fever);
				break;
			case 3:
				ABTest.SetGroup(ABTest.Group.Collectables);
				break;
		}
		SceneManager.LoadScene("Main");
	}

	private void LoadGame()
	{
		// With group None nothing loads, so the current scene remains.
		if(ABTest.GetGroup() != ABTest.Group.None)
		{
			SceneManager.LoadScene("Main");
		}
	}

	/// <summary>
	/// A value of -1 leaves the saved stat untouched, while 0 or more overwrites it in ApplyCheats.
	/// </summary>
	[SerializeField]
	private int totalHoopsInEndlessMode = -1;
	[SerializeField]
	private int totalSwishes = -1;
	[SerializeField]
	private int totalGames = -1;

	private void ApplyCheats()
	{
		if(totalHoopsInEndlessMode > -1)
		{
			PlayerPrefs.SetInt("Total Hoops In Endless", totalHoopsInEndlessMode);
		}
		if(totalSwishes > -1)
		{
			PlayerPrefs.SetInt("Total Swishes", totalSwishes);
		}
		if(totalGames > -1)
		{
			PlayerPrefs.SetInt("Games Played", totalGames);
		}
		// Specific skins are only written when not unlocking all of them; "{name} state" 2 is the
		// New state, so they show as newly unlocked.
		if(!unlockAllSkins && unlockSpecificSkins != null && unlockSpecificSkins.Length > 0)
		{
			foreach(string s in unlockSpecificSkins)
			{
				PlayerPrefs.SetInt(string.Format("{0} state", s), 2);
			}
		}

		// Capped at 100. Challenge.LoadCompleted later uses up this budget as it forces
		// completions.
		staticUnlockNumberOfChallenges = Mathf.Min(unlockNumberOfChallenges, 100);
		staticUnlockAllSkins = unlockAllSkins;
	}

	public static void UnlockAllSkins()
	{
		// Does nothing in Release or when the flag is off, so callers need no check of their own.
		if(staticVersion == Version.Release || !staticUnlockAllSkins) return;
		foreach(Skin s in Skin.Enumerate())
		{
			s.Unlock(true);
		}
	}

	public static bool NoAds()
	{
		return staticNoAds;
	}
}
