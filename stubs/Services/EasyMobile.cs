// Stand-in for the EasyMobile SDK: an unpaid store, native alerts and share that print, and a local game service.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace EasyMobile
{
	public class IAPProduct
	{
		public string Name { get; set; }
		public string Price { get; set; }
	}

	/// <summary>Answers unpaid: nothing is owned and every purchase fails, unless a test's own call says otherwise.</summary>
	public static class IAPManager
	{
		public static event Action<IAPProduct> PurchaseCompleted, PurchaseFailed;
		public static event Action RestoreCompleted;
		private static HashSet<string> owned = new HashSet<string>();

		public static bool IsInitialized() { return true; }
		public static bool IsProductOwned(string productName) { return owned.Contains(productName); }

		public static void Purchase(string productName)
		{
			Debug.Log("IAPManager: purchase " + productName + " failed (unpaid)");
			if (PurchaseFailed != null)
				PurchaseFailed(new IAPProduct { Name = productName });
		}

		public static void RestorePurchases()
		{
			Debug.Log("IAPManager: restore found nothing");
			if (RestoreCompleted != null)
				RestoreCompleted();
		}

		/// <summary>Test only: the store completes a purchase of this product at this price.</summary>
		public static void CompletePurchase(string productName, string price)
		{
			owned.Add(productName);
			if (PurchaseCompleted != null)
				PurchaseCompleted(new IAPProduct { Name = productName, Price = price });
		}

		/// <summary>Test only: the store reports this product as owned.</summary>
		public static void SetOwned(string productName) { owned.Add(productName); }
	}

	public class MobileNativeAlert
	{
		/// <summary>The last alert shown, for tests to read.</summary>
		public static string lastTitle, lastMessage;

		public static void Alert(string title, string message) { ShowOneButtonAlert(title, message, "OK"); }

		public static void ShowOneButtonAlert(string title, string message, string button)
		{
			lastTitle = title;
			lastMessage = message;
			Debug.Log(string.Format("Alert: {0} - {1} [{2}]", title, message, button));
		}
	}

	public static class MobileNativeShare
	{
		/// <summary>The last share, for tests to read.</summary>
		public static string lastMessage;

		public static void ShareScreenshot(string filename, string message, string subject)
		{
			lastMessage = message;
			Debug.Log(string.Format("Share: {0}.png \"{1}\" ({2})", filename, message, subject));
		}
	}

	/// <summary>A local game service: Init signs a player in, scores are kept per leaderboard.</summary>
	public static class GameServiceManager
	{
		private class Score : IScore
		{
			public long value { get; set; }
		}

		public static event Action UserLoginSucceeded;
		private static bool signedIn;
		private static Dictionary<string, long> best = new Dictionary<string, long>();

		public static bool IsInitialized() { return signedIn; }

		public static void Init()
		{
			signedIn = true;
			Debug.Log("GameServiceManager: local player signed in");
			if (UserLoginSucceeded != null)
				UserLoginSucceeded();
		}

		public static void ReportScore(long score, string leaderboardName)
		{
			Debug.Log(string.Format("GameServiceManager: report {0} to {1}", score, leaderboardName));
			if (!best.ContainsKey(leaderboardName) || best[leaderboardName] < score)
				best[leaderboardName] = score;
		}

		public static void LoadLocalUserScore(string leaderboardName, Action<string, IScore> callback)
		{
			callback(leaderboardName, best.ContainsKey(leaderboardName) ? new Score { value = best[leaderboardName] } : null);
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("GameServiceManager: leaderboard " + string.Join(", ", best));
		}
	}
}
