/*
 * A coin wallet that exists only in the Collectables A/B group; in any other group, Awake destroys
 * it along with its UI. totalCoins is loaded from PlayerPrefs and written back only through
 * OnBackToMenu, which PurchaseCoins and Pay also call. The per-game counter resets in OnNewGame
 * and shows only between game start and game over.
 */
using UnityEngine;
using EasyMobile;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class CollectableCenter : Singleton<CollectableCenter>, Kernel.INewGame, Kernel.IStartGame, Kernel.IGameOver, Kernel.IBackToMenu {
	private int totalCoins;
	private int currentGameCoins;
	private AudioSource source;

	[SerializeField]
	private GameObject skinsPageCoins;
	[SerializeField]
	private CanvasGroup gamePageCoins;
	[SerializeField]
	private Text skinsPageCoinText;
	[SerializeField]
	private Text gameCoinText;

	public int GetCoins()
	{
		return totalCoins;
	}

	private void Awake()
	{
		if(ABTest.GetGroup() != ABTest.Group.Collectables)
		{
			DestroyImmediate(skinsPageCoins);
			DestroyImmediate(gamePageCoins.gameObject);
			// Returns right after the destroys, so no fields are set and this instance must not be
			// used outside the Collectables group.
			DestroyImmediate(gameObject);
			return;
		}
		source = GetComponent<AudioSource>();
		totalCoins = PlayerPrefs.GetInt("totalCoins", 0);
		skinsPageCoinText.text = totalCoins.ToString();
	}

	public void OnNewGame()
	{
		gamePageCoins.alpha = 0;
		currentGameCoins = 0;
		gameCoinText.text = "0";
	}

	public int GetGameCoins()
	{
		return currentGameCoins;
	}

	/// <summary>
	/// Apply bonus for playing on Endless Mode
	/// * 9 because the coins of this game were already added once when collected
	/// </summary>
	public void ApplyBonus()
	{
		// Collecting 5 coins adds 5 during play, then 45 here, for 50 in total. The bonus is saved
		// only at the next OnBackToMenu.
		totalCoins += currentGameCoins * 9;
	}

	public void OnGameStarted()
	{
		gamePageCoins.alpha = 1;
	}

	public void OnGameOver(Kernel.GameOverType type)
	{
		gamePageCoins.alpha = 0;
	}

	public void OnBackToMenu()
	{
		PlayerPrefs.SetInt("totalCoins", totalCoins);
		PlayerPrefs.Save();
		skinsPageCoinText.text = totalCoins.ToString();
	}

	public void AddCoin()
	{
		totalCoins++;
		currentGameCoins++;
		gameCoinText.text = currentGameCoins.ToString();
		source.Play();
	}

	public void PurchaseCoins(int coins)
	{
		totalCoins += coins;
		OnBackToMenu();
	}

	public void Pay(int amount)
	{
		totalCoins -= amount;
		OnBackToMenu();
	}

	public void WatchVideo()
	{
		// Shows a translated alert and gives no coins when no rewarded video is ready.
		if(!Ads.i.HasRewardedVideoAvailable()) {
			MobileNativeAlert.ShowOneButtonAlert(LanguageParser.GetTraduction("Video loading failed"), LanguageParser.GetTraduction("We could not load any video ad. Please connect to the Internet or wait a few seconds."), LanguageParser.GetTraduction("OK"));
			return;
		}
		
		// Credits and saves 20 coins before the video is started.
		PurchaseCoins(20);
		Ads.i.WatchVideo();
	}
}
