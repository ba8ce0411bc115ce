// Stand-in for the GameAnalytics SDK: records and prints each event it is sent.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

	public class GameAnalytics : MonoBehaviour
	{
		/// <summary>Every event sent, in order, for tests to read.</summary>
		public static List<string> events = new List<string>();

		/// <summary>
		/// The events only go into this list and the log; the real SDK sends them to the
		/// GameAnalytics servers.
		/// </summary>
		private static void Record(string e)
		{
			events.Add(e);
			Debug.Log("GameAnalytics: " + e);
		}

		public static void NewDesignEvent(string eventName) { Record("Design " + eventName); }
		public static void NewDesignEvent(string eventName, float eventValue) { Record(string.Format("Design {0} = {1}", eventName, eventValue)); }
		public static void NewProgressionEvent(GAProgressionStatus status, string progression) { Record(string.Format("Progression {0} {1}", status, progression)); }
		public static void NewProgressionEvent(GAProgressionStatus status, string progression, int score) { Record(string.Format("Progression {0} {1} = {2}", status, progression, score)); }
		/// <summary>
		/// Only the currency, amount and item id are recorded.
		/// </summary>
		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) { Record(string.Format("Business {0} {1} {2}", currency, amount, itemId)); }
		public static void SetCustomDimension02(string dimension) { Record("Dimension02 " + dimension); }
		public static void SetCustomDimension03(string dimension) { Record("Dimension03 " + dimension); }
	}
}

namespace GameAnalyticsSDK.Events
{
	public class GA_SpecialEvents : MonoBehaviour { }
}
