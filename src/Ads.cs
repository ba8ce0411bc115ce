/*
 * Runs MoPub banner, interstitial and rewarded video ads, and drops the banner and interstitials
 * once the player is premium. Readiness of interstitials and rewarded videos is kept in two float
 * fields: a negative value means an ad is loaded, and a positive one counts down the seconds until
 * the ad is requested again if no load event has come. Load events set them to -1, while failure,
 * expiry, dismissal, closing and showing put them back to 60 seconds with a new request. Update
 * runs the countdowns and watches for a premium purchase, and OnBackToMenu shows an interstitial
 * when enough time or games have passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ads : Singleton <Ads>, Kernel.IBackToMenu {

	public enum State { Normal, Premium }

	const string BANNER_AD_UNIT = "YOUR_BANNER_AD_UNIT_ID";
	const string INTERSTITIAL_AD_UNIT = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	const string REWARDED_VIDEO_AD_UNIT = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

	/// <summary>
	/// Built once in the constructor and passed to every rewarded video request.
	/// </summary>
	readonly List<MoPubMediationSetting> mediationSettings;

	/// <summary>
	/// Premium turns off banner and interstitial loading; rewarded videos are loaded in both
	/// states.
	/// </summary>
	State adState = State.Normal;

	public Ads () {
		mediationSettings = GetMediationSettings();
	}

	List<MoPubMediationSetting> GetMediationSettings() {
		MoPubMediationSetting vungleSettings = new MoPubMediationSetting ("Vungle");
		vungleSettings.Add ("userId", "YOUR_VUNGLE_USER_ID");
		vungleSettings.Add ("cancelDialogBody", "If you stop watching you won't get your reward. Stop anyway?");
		vungleSettings.Add ("cancelDialogCloseButton", "Shut it Down");
		vungleSettings.Add ("cancelDialogKeepWatchingButton", "Watch On");
		vungleSettings.Add ("cancelDialogTitle", "Rewarded Video Cancellation");

		return new List<MoPubMediationSetting>() { vungleSettings };
	}
	/// <summary>
	/// Delay before the first interstitial on a device's first launch; also reused as the retry
	/// countdown for both ad types.
	/// </summary>
	const float START_INTERSTITIAL_AFTER = 60.0f;
	/// <summary>
	/// Least gap in seconds that OnBackToMenu keeps between interstitials, unless the game count
	/// lets one through earlier.
	/// </summary>
	const float DISPLAY_INTERSTITIAL_EVERY = 30.0f;

	/// <summary>
	/// adTimer is the Time.time after which an interstitial may show; everyGames counts returns to
	/// the menu since the last one.
	/// </summary>
	float adTimer = 0;
	int everyGames = 0;

	void Awake () {
		// Only the first launch waits 60 seconds; every later launch starts with the 30 second
		// gap.
		if (PlayerPrefs.GetInt ("First Time Interstitial", 0) == 0) {
			adTimer = Time.time + START_INTERSTITIAL_AFTER;
			PlayerPrefs.SetInt ("First Time Interstitial", 1);
		}
		else
			adTimer = Time.time + DISPLAY_INTERSTITIAL_EVERY;
	}

	void Start () {
		// Premium is set before Initialize so that premium players never load banner or
		// interstitial plugins.
		if (PlayerPrefs.GetInt ("premium", 0) == 1 || AppVersion.NoAds ())
			SetPremium ();

		Initialize ();

		if (adState == State.Normal)
			Singleton<GameCamera>.i.SyncBanner (GetBannerHeight ());
	}

	void Initialize () {

		MoPub.loadRewardedVideoPluginsForAdUnits (new string[] { REWARDED_VIDEO_AD_UNIT });
		MoPub.initializeRewardedVideo ();

		if (adState == State.Normal) {
			MoPub.loadBannerPluginsForAdUnits (new string[] { BANNER_AD_UNIT });
			MoPub.loadInterstitialPluginsForAdUnits (new string[] { INTERSTITIAL_AD_UNIT });
		}

		LoadAds ();
	}

	private void LoadAds () {
		// Setting the countdown before the request makes Update ask again if no load event arrives
		// within 60 seconds.
		hasRewardedVideo = START_INTERSTITIAL_AFTER;
		MoPub.requestRewardedVideo (REWARDED_VIDEO_AD_UNIT, mediationSettings, null, 99999, 99999, null);

		if (adState == State.Normal) {
			MoPub.createBanner (BANNER_AD_UNIT, MoPubAdPosition.BottomCenter);

			hasInterstitial = START_INTERSTITIAL_AFTER;
			MoPub.requestInterstitialAd (INTERSTITIAL_AD_UNIT);
		}
	}

	void Update () {

		// Checked every frame so a purchase made during play switches ads off at once; SetPremium
		// stores the flag for later launches.
		if (adState == State.Normal && EasyMobile.IAPManager.IsInitialized () && EasyMobile.IAPManager.IsProductOwned ("Premium"))
			SetPremium ();

		CheckNoInterstitialProblem ();
		CheckNoRewardedVideoProblem ();
	}

	public void SetPremium () {
		adState = State.Premium;
		// Gives the camera back the space it kept for the banner.
		Singleton<GameCamera>.i.SyncBanner (0);
		MoPub.destroyBanner (BANNER_AD_UNIT);

		PlayerPrefs.SetInt("premium", 1);
		PlayerPrefs.Save ();
	}

	float GetBannerHeight () {
		// A 50 dp banner in pixels, with 160 dpi as one pixel per dp: a 320 dpi screen gives 100.
		return 50 * Screen.dpi / 160;
	}

	public void OnBackToMenu () {
		// Games are counted even for premium players, who return right after.
		everyGames++;

		if (adState != State.Normal)
			return;

		// Shows on the first return after the time gap or on the fifth return since the last
		// interstitial, but only if one is loaded. Example: with adTimer still 30 seconds ahead,
		// five quick games still show an ad.
		if (Time.time > adTimer || everyGames > 4) {
			if (hasInterstitial < 0) {
				// Marks the ad as used and restarts both gates before showing, then asks for the
				// next ad at once.
				hasInterstitial = START_INTERSTITIAL_AFTER;
				adTimer = Time.time + DISPLAY_INTERSTITIAL_EVERY;
				everyGames = 0;
				MoPub.showInterstitialAd (INTERSTITIAL_AD_UNIT);
				MoPub.requestInterstitialAd (INTERSTITIAL_AD_UNIT);
			}
		}
	}

	float hasInterstitial = 0;

	void CheckNoInterstitialProblem () {

		// Offline the countdown pauses and no request is made.
		if (Device.HasInternet () == false)
			return;

		if (hasInterstitial < 0)
			return;

		// Counts down from 60 while waiting for a load event; dropping below zero here means none
		// came, so the ad is requested again and the wait restarts.
		hasInterstitial -= Time.deltaTime;

		if (hasInterstitial < 0) {
			hasInterstitial = START_INTERSTITIAL_AFTER;
			MoPub.requestInterstitialAd (INTERSTITIAL_AD_UNIT);
		}
	}

	float hasRewardedVideo = 0;

	public bool HasRewardedVideoAvailable () {
		// True only between a load event and the next show, failure or expiry.
		return hasRewardedVideo < 0;
	}

	public void WatchVideo () {
		if (hasRewardedVideo < 0) {
			// Resetting first stops a second call from showing the same video again; the loading
			// page shown here is hidden in onRewardedVideoClosedEvent.
			hasRewardedVideo = START_INTERSTITIAL_AFTER;
			Singleton<FakeLoadingPage>.i.Show ();
			MoPub.showRewardedVideo (REWARDED_VIDEO_AD_UNIT);
		}
	}

	void CheckNoRewardedVideoProblem () {

		if (Device.HasInternet () == false)
			return;

		if (hasRewardedVideo < 0)
			return;

		hasRewardedVideo -= Time.deltaTime;

		if (hasRewardedVideo < 0) {
			hasRewardedVideo = START_INTERSTITIAL_AFTER;
			MoPub.requestRewardedVideo (REWARDED_VIDEO_AD_UNIT, mediationSettings, null, 99999, 99999, null);
		}
	}

	/// <summary>
	/// Each handler added here is removed in OnDisable, so the static MoPub events do not keep
	/// calling a disabled object.
	/// </summary>
	void OnEnable()
	{
		// Banner events
		MoPubManager.onAdLoadedEvent += onAdLoadedEvent;
		MoPubManager.onAdFailedEvent += onAdFailedEvent;
		MoPubManager.onAdClickedEvent += onAdClickedEvent;
		MoPubManager.onAdExpandedEvent += onAdExpandedEvent;
		MoPubManager.onAdCollapsedEvent += onAdCollapsedEvent;

		// Interstitial events
		MoPubManager.onInterstitialLoadedEvent += onInterstitialLoadedEvent;
		MoPubManager.onInterstitialFailedEvent += onInterstitialFailedEvent;
		MoPubManager.onInterstitialShownEvent += onInterstitialShownEvent;
		MoPubManager.onInterstitialClickedEvent += onInterstitialClickedEvent;
		MoPubManager.onInterstitialDismissedEvent += onInterstitialDismissedEvent;
		MoPubManager.onInterstitialExpiredEvent += onInterstitialExpiredEvent;

		// Rewarded Video Events
		MoPubManager.onRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
		MoPubManager.onRewardedVideoFailedEvent += onRewardedVideoFailedEvent;
		MoPubManager.onRewardedVideoExpiredEvent += onRewardedVideoExpiredEvent;
		MoPubManager.onRewardedVideoShownEvent += onRewardedVideoShownEvent;
		MoPubManager.onRewardedVideoClickedEvent += onRewardedVideoClickedEvent;
		MoPubManager.onRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlayEvent;
		MoPubManager.onRewardedVideoReceivedRewardEvent += onRewardedVideoReceivedRewardEvent;
		MoPubManager.onRewardedVideoClosedEvent += onRewardedVideoClosedEvent;
		MoPubManager.onRewardedVideoLeavingApplicationEvent += onRewardedVideoLeavingApplicationEvent;
	}

	void OnDisable()
	{
		// Banner events
		MoPubManager.onAdLoadedEvent -= onAdLoadedEvent;
		MoPubManager.onAdFailedEvent -= onAdFailedEvent;
		MoPubManager.onAdClickedEvent -= onAdClickedEvent;
		MoPubManager.onAdExpandedEvent -= onAdExpandedEvent;
		MoPubManager.onAdCollapsedEvent -= onAdCollapsedEvent;

		// Interstitial events
		MoPubManager.onInterstitialLoadedEvent -= onInterstitialLoadedEvent;
		MoPubManager.onInterstitialFailedEvent -= onInterstitialFailedEvent;
		MoPubManager.onInterstitialShownEvent -= onInterstitialShownEvent;
		MoPubManager.onInterstitialClickedEvent -= onInterstitialClickedEvent;
		MoPubManager.onInterstitialDismissedEvent -= onInterstitialDismissedEvent;
		MoPubManager.onInterstitialExpiredEvent -= onInterstitialExpiredEvent;

		// Rewarded Video Events
		MoPubManager.onRewardedVideoLoadedEvent -= onRewardedVideoLoadedEvent;
		MoPubManager.onRewardedVideoFailedEvent -= onRewardedVideoFailedEvent;
		MoPubManager.onRewardedVideoExpiredEvent -= onRewardedVideoExpiredEvent;
		MoPubManager.onRewardedVideoShownEvent -= onRewardedVideoShownEvent;
		MoPubManager.onRewardedVideoClickedEvent -= onRewardedVideoClickedEvent;
		MoPubManager.onRewardedVideoFailedToPlayEvent -= onRewardedVideoFailedToPlayEvent;
		MoPubManager.onRewardedVideoReceivedRewardEvent -= onRewardedVideoReceivedRewardEvent;
		MoPubManager.onRewardedVideoClosedEvent -= onRewardedVideoClosedEvent;
		MoPubManager.onRewardedVideoLeavingApplicationEvent -= onRewardedVideoLeavingApplicationEvent;
	}

	void onAdLoadedEvent(float height)
	{
		Debug.Log("onAdLoadedEvent. height: " + height);
		// A banner load is reported as a shown banner.
		Singleton<CustomAnalytics>.i.AdShown ("Banner");
	}

	void onAdFailedEvent(string errorMsg)
	{
		Debug.Log("onAdFailedEvent: " + errorMsg);
	}

	void onAdClickedEvent(string adUnitId)
	{
		Debug.Log("onAdClickedEvent: " + adUnitId);

		// A banner click during play pauses the game.
		if (Singleton<Kernel>.i.GetState () == Kernel.State.Play)
			Singleton<Kernel>.i.Pause ();

		Singleton<CustomAnalytics>.i.AdClicked ("Banner");
	}

	void onAdExpandedEvent(string adUnitId)
	{
		Debug.Log("onAdExpandedEvent: " + adUnitId);
	}

	void onAdCollapsedEvent(string adUnitId)
	{
		Debug.Log("onAdCollapsedEvent: " + adUnitId);
	}

	void onInterstitialLoadedEvent(string adUnitId)
	{
		Debug.Log("onInterstitialLoadedEvent: " + adUnitId); 
		// Any negative value marks the interstitial as ready for OnBackToMenu and stops the retry
		// countdown.
		hasInterstitial = -1;
	}

	void onInterstitialFailedEvent(string errorMsg)
	{
		Debug.Log("onInterstitialFailedEvent: " + errorMsg);
		// Requests again at once and restarts the 60 second wait.
		MoPub.requestInterstitialAd(INTERSTITIAL_AD_UNIT);
		hasInterstitial = START_INTERSTITIAL_AFTER;
	}

	void onInterstitialShownEvent(string adUnitId)
	{
		Debug.Log("onInterstitialShownEvent: " + adUnitId);
		Singleton<CustomAnalytics>.i.AdShown ("Interstitial");
	}

	void onInterstitialClickedEvent(string adUnitId)
	{
		Debug.Log("onInterstitialClickedEvent: " + adUnitId);
		Singleton<CustomAnalytics>.i.AdClicked ("Interstitial");
	}

	void onInterstitialDismissedEvent(string adUnitId)
	{
		Debug.Log("onInterstitialDismissedEvent: " + adUnitId);
		// Asks for the next interstitial and restarts the 60 second wait.
		MoPub.requestInterstitialAd(INTERSTITIAL_AD_UNIT);
		hasInterstitial = START_INTERSTITIAL_AFTER;
	}

	void onInterstitialExpiredEvent(string adUnitId)
	{
		Debug.Log("onInterstitialExpiredEvent: " + adUnitId);
		MoPub.requestInterstitialAd(INTERSTITIAL_AD_UNIT);
		hasInterstitial = START_INTERSTITIAL_AFTER;
	}

	void onRewardedVideoLoadedEvent(string adUnitId)
	{
		Debug.Log("onRewardedVideoLoadedEvent: " + adUnitId);
		// Marks a rewarded video as ready for HasRewardedVideoAvailable and WatchVideo.
		hasRewardedVideo = -1;
	}

	void onRewardedVideoFailedEvent(string errorMsg)
	{
		Debug.Log("onRewardedVideoFailedEvent: " + errorMsg);
		MoPub.requestRewardedVideo (REWARDED_VIDEO_AD_UNIT, mediationSettings, null, 99999, 99999, null);
		hasRewardedVideo = START_INTERSTITIAL_AFTER;
	}

	void onRewardedVideoExpiredEvent(string adUnitId)
	{
		Debug.Log("onRewardedVideoExpiredEvent: " + adUnitId);
		MoPub.requestRewardedVideo (REWARDED_VIDEO_AD_UNIT, mediationSettings, null, 99999, 99999, null);
		hasRewardedVideo = START_INTERSTITIAL_AFTER;
	}

	void onRewardedVideoShownEvent(string adUnitId)
	{
		Debug.Log("onRewardedVideoShownEvent: " + adUnitId);
		Singleton<CustomAnalytics>.i.AdShown ("Rewarded Video");
	}

	void onRewardedVideoClickedEvent(string adUnitId)
	{
		Debug.Log("onRewardedVideoClickedEvent: " + adUnitId);
		Singleton<CustomAnalytics>.i.AdClicked ("Rewarded Video");
	}

	void onRewardedVideoFailedToPlayEvent(string errorMsg)
	{
		// Only logs; hasRewardedVideo keeps the 60 seconds set by WatchVideo, so the countdown
		// requests a new video later.
		Debug.Log("onRewardedVideoFailedToPlayEvent: " + errorMsg);
	}

	void onRewardedVideoReceivedRewardEvent(MoPubManager.RewardedVideoData rewardedVideoData)
	{
		Debug.Log("onRewardedVideoReceivedRewardEvent: " + rewardedVideoData);
	}

	void onRewardedVideoClosedEvent(string adUnitId)
	{
		Debug.Log("onRewardedVideoClosedEvent: " + adUnitId);
		// Hides the loading page that WatchVideo opened, then asks for the next video.
		Singleton<FakeLoadingPage>.i.Hide ();
		MoPub.requestRewardedVideo (REWARDED_VIDEO_AD_UNIT, mediationSettings, null, 99999, 99999, null);
		hasRewardedVideo = START_INTERSTITIAL_AFTER;
	}

	void onRewardedVideoLeavingApplicationEvent(string adUnitId)
	{
		Debug.Log("onRewardedVideoLeavingApplicationEvent: " + adUnitId);
	}
}
