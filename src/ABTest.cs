/*
 * Puts each install into one A/B test group, keeps it in PlayerPrefs tagged with the test session,
 * and adds the group to GameAnalytics events. GetGroup loads the group lazily: LoadGroup reads a
 * stored group or, on a first run, rolls one, stores it through SetGroup, creates the analytics
 * object and sends the install event. The other static methods send purchase, game-finished and
 * retention events, adding group-tagged events only for groups other than None. They read myGroup
 * as it stands, so GetGroup must run first for them to carry the real group.
 */
using System;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using UnityEngine;

public static class ABTest {

	public enum Group { Unassigned, None, Control, Fever, Collectables }

	const string APP_VERSION = "1.3";

	const string AB_TEST_SESSION = "Fever (1.3)";

	/// <summary>
	/// Unassigned only until the first GetGroup; LoadGroup sets None before anything else, so
	/// loading runs at most once per process.
	/// </summary>
	static Group myGroup = Group.Unassigned;

	public static Group GetGroup () {
		// LoadGroup returns true only when it has already created the analytics object itself, so
		// the object is created once either way.
		if (myGroup == Group.Unassigned)
			if (LoadGroup () == false)
				InstantiateAnalyticsObjects ();

		return myGroup;
	}

	static bool LoadGroup () {

		myGroup = Group.None;

		// With this key present the device stays in None, with nothing stored and no install
		// event.
		if (PlayerPrefs.HasKey ("Is Mixpanel Tracking"))
			return false;

		if (PlayerPrefs.HasKey ("ABTest Group")) {
			string groupData = PlayerPrefs.GetString ("ABTest Group", string.Empty);

			string[] splitGroupData = groupData.Split (new char[]{ ':' });

			// A stored value such as "Fever (1.3):Control" splits into the session and the group
			// name; a value from another session leaves None.
			if (splitGroupData == null || splitGroupData.Length < 2 || splitGroupData [0] != AB_TEST_SESSION)
				return false;

			// A name not listed here, such as "None", leaves myGroup at None.
			switch (splitGroupData [1]) {
			case "Control":
				myGroup = Group.Control;
				break;
			case "Fever":
				myGroup = Group.Fever;
				break;
			case "Collectables":
				myGroup = Group.Collectables;
				break;
			}

			return false;
		}

		float rand = UnityEngine.Random.value;

		// Three 5% groups, 15% in all. The other 85% are stored as None.
		if (rand < 0.05f) {
			SetGroup (Group.Control);
		} else if (rand < 0.1f) {
			SetGroup (Group.Fever);
		} else if (rand < 0.15f) {
			SetGroup (Group.Collectables);
		} else {
			SetGroup (Group.None);
		}

		InstantiateAnalyticsObjects ();
		Installation ();

		return true;
	}

	public static void SetGroup (Group abGroup) {

		myGroup = abGroup;

		// Writes the "session:group" form that LoadGroup parses.
		PlayerPrefs.SetString ("ABTest Group", string.Format ("{0}:{1}", AB_TEST_SESSION, abGroup));
		PlayerPrefs.Save ();

		GameAnalytics.SetCustomDimension02 (APP_VERSION);
		GameAnalytics.SetCustomDimension03 (abGroup.ToString ());
	}

	static void InstantiateAnalyticsObjects () {
		GameObject o = new GameObject ("Game Analytics", typeof (GA_SpecialEvents), typeof (GameAnalytics));
		GameObject.DontDestroyOnLoad (o);
	}

	static void Installation () {
		GameAnalytics.NewDesignEvent ("First Time:App Launched");

		if (myGroup == Group.None)
			return;

		GameAnalytics.NewDesignEvent (string.Format ("AB Test:{0}:Installation:{1}", AB_TEST_SESSION, myGroup));
	}

	public static void Purchased (string product, float price) {
		// The price goes in as whole cents: 0.99 becomes 99.
		GameAnalytics.NewBusinessEvent ("USD", Mathf.RoundToInt (price * 100f), product, product, string.Empty);

		GameAnalytics.NewDesignEvent (string.Format ("IAP:{0}", product));

		if (myGroup == Group.None)
			return;

		GameAnalytics.NewDesignEvent (string.Format ("AB Test:{0}:Purchased:{1}", AB_TEST_SESSION, myGroup));
	}

	public static void GameFinished () {
		if (myGroup == Group.None)
			return;

		GameAnalytics.NewDesignEvent (string.Format ("AB Test:{0}:Game Finished:{1}", AB_TEST_SESSION, myGroup));
	}

	static bool dayloaded;
	static DateTime dayOfInstall;
	static DateTime currentDay;

	/// <summary>
	/// The first call on a device stores the install time and sends day 0; later calls send one
	/// event whenever a full 24 hours have passed since the last reported time.
	/// </summary>
	public static void SendRetention () {
		if (myGroup == Group.None)
			return;
		
		if (dayloaded == false) {
			dayloaded = true;

			if (PlayerPrefs.HasKey ("frhgihtiuhiufhr")) {
				 dayOfInstall = DateTime.Parse (PlayerPrefs.GetString ("frhgihtiuhiufhr"));
			} else {
				dayOfInstall = DateTime.Now;
				PlayerPrefs.SetString ("frhgihtiuhiufhr", dayOfInstall.ToString ());
				PlayerPrefs.Save ();

				GameAnalytics.NewDesignEvent (string.Format ("AB Test:{0}:Retention:{1}:0", AB_TEST_SESSION, myGroup));
				GameAnalytics.NewDesignEvent (string.Format ("AB Test:{0}:NumRetention:{1}", AB_TEST_SESSION, myGroup), 0);
			}

			if (PlayerPrefs.HasKey ("fhrfifvniufr")) {
				currentDay = DateTime.Parse (PlayerPrefs.GetString ("fhrfifvniufr"));
			} else {
				currentDay = DateTime.Now;
				PlayerPrefs.SetString ("fhrfifvniufr", currentDay.ToString ());
				PlayerPrefs.Save ();
			}
		}

		// Counts 24-hour spans, not calendar days: from Monday 10:00, Tuesday 09:00 gives 0 and
		// sends nothing, while Tuesday 11:00 gives 1 and moves currentDay there.
		if (GetDeltaDays (currentDay, DateTime.Now) > 0) {
			currentDay = DateTime.Now;
			PlayerPrefs.SetString ("fhrfifvniufr", currentDay.ToString ());
			PlayerPrefs.Save ();

			GameAnalytics.NewDesignEvent (string.Format ("AB Test:{0}:Retention:{1}:{2}", AB_TEST_SESSION, myGroup, GetDeltaDays (dayOfInstall, currentDay)));
			GameAnalytics.NewDesignEvent (string.Format ("AB Test:{0}:NumRetention:{1}", AB_TEST_SESSION, myGroup), GetDeltaDays (dayOfInstall, currentDay));
		}
	}

	static int GetDeltaDays (DateTime d1, DateTime d2) {
		// The cast truncates toward zero, so 1.9 days counts as 1.
		return (int)d2.Subtract (d1).TotalDays;
	}
}
