// Stand-in for the MoPub ads SDK: a request loads one frame later, or fails while offline; showing plays at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MoPubAdPosition { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

public class MoPubMediationSetting : Dictionary<string, object>
{
	public MoPubMediationSetting(string adVendor) { Add("adVendor", adVendor); }
}

public static class MoPubManager
{
	public class RewardedVideoData
	{
		public string adUnitId, currencyType;
		public float amount;
		public override string ToString() { return string.Format("{0} {1} {2}", adUnitId, amount, currencyType); }
	}

	public static event Action<float> onAdLoadedEvent;
	public static event Action<string> onAdFailedEvent, onAdClickedEvent, onAdExpandedEvent, onAdCollapsedEvent;
	public static event Action<string> onInterstitialLoadedEvent, onInterstitialFailedEvent, onInterstitialShownEvent, onInterstitialClickedEvent, onInterstitialDismissedEvent, onInterstitialExpiredEvent;
	public static event Action<string> onRewardedVideoLoadedEvent, onRewardedVideoFailedEvent, onRewardedVideoExpiredEvent, onRewardedVideoShownEvent, onRewardedVideoClickedEvent, onRewardedVideoFailedToPlayEvent, onRewardedVideoClosedEvent, onRewardedVideoLeavingApplicationEvent;
	public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;

	internal static void Raise<T>(Action<T> e, T value) { if (e != null) e(value); }
	internal static void BannerLoaded(float height) { Raise(onAdLoadedEvent, height); }
	internal static void BannerClicked(string unit) { Raise(onAdClickedEvent, unit); }
	internal static void Interstitial(bool loaded, string unit) { Raise(loaded ? onInterstitialLoadedEvent : onInterstitialFailedEvent, loaded ? unit : "No network"); }
	internal static void InterstitialShown(string unit) { Raise(onInterstitialShownEvent, unit); Raise(onInterstitialDismissedEvent, unit); }
	internal static void Video(bool loaded, string unit) { Raise(loaded ? onRewardedVideoLoadedEvent : onRewardedVideoFailedEvent, loaded ? unit : "No network"); }

	internal static void VideoShown(string unit)
	{
		Raise(onRewardedVideoShownEvent, unit);
		// The reward is fixed at amount 1 in currency "Reward", raised between shown and closed
		// with nothing played.
		Raise(onRewardedVideoReceivedRewardEvent, new RewardedVideoData { adUnitId = unit, currencyType = "Reward", amount = 1f });
		Raise(onRewardedVideoClosedEvent, unit);
	}
}

public static class MoPub
{
	/// <summary>Every call made, in order, for tests to read.</summary>
	public static List<string> calls = new List<string>();
	private static HashSet<string> loaded = new HashSet<string>();
	private static string banner;

	private static void Record(string call)
	{
		calls.Add(call);
		Debug.Log("MoPub: " + call);
	}

	private static void Request(string unit, Action<bool, string> answer)
	{
		bool online = Application.internetReachability != NetworkReachability.NotReachable;
		// Unlike MoPub, which asks its ad networks, this stub chooses load or failure from the
		// reachability at request time. It answers through Host.Later, and a failure always reads
		// "No network".
		Host.Later(() => { if (online) loaded.Add(unit); answer(online, unit); });
	}

	public static void loadRewardedVideoPluginsForAdUnits(string[] units) { Record("load rewarded video plugins"); }
	public static void loadBannerPluginsForAdUnits(string[] units) { Record("load banner plugins"); }
	public static void loadInterstitialPluginsForAdUnits(string[] units) { Record("load interstitial plugins"); }
	public static void initializeRewardedVideo() { Record("initialize rewarded video"); }

	public static void createBanner(string unit, MoPubAdPosition position)
	{
		Record("create banner " + position);
		banner = unit;
		// The height given is 50 scaled by dpi over 160, which is 100 at the default dpi of 320.
		float height = 50f * Screen.dpi / 160f;
		Host.Later(() => { if (banner == unit) MoPubManager.BannerLoaded(height); });
	}

	public static void destroyBanner(string unit)
	{
		Record("destroy banner");
		if (banner == unit)
			banner = null;
	}

	/// <summary>Test only: the player clicks the banner, if one is shown.</summary>
	public static void ClickBanner() { if (banner != null) MoPubManager.BannerClicked(banner); }

	public static bool HasBanner() { return banner != null; }

	public static void requestInterstitialAd(string unit)
	{
		Record("request interstitial");
		Request(unit, MoPubManager.Interstitial);
	}

	public static void showInterstitialAd(string unit)
	{
		Record("show interstitial");
		if (loaded.Remove(unit))
			MoPubManager.InterstitialShown(unit);
	}

	public static void requestRewardedVideo(string unit, List<MoPubMediationSetting> mediationSettings, string keywords, double latitude, double longitude, string customerId)
	{
		Record("request rewarded video");
		Request(unit, MoPubManager.Video);
	}

	public static void showRewardedVideo(string unit)
	{
		Record("show rewarded video");
		if (loaded.Remove(unit))
			MoPubManager.VideoShown(unit);
	}
}
