/*
 * Answers the Kernel's game events. The page is hidden on a new game, a continue or a return to
 * the menu. On a game over it shows either the second-chance group or the end group. Its buttons
 * drive the Kernel: Continue starts a rewarded video and continues, NoThanks ends the game as
 * failed, Retry replays the same challenge, and Menu goes back. ChallengeHoop rewrites the
 * progress text only in challenges.
 */
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown at a game over: the score and best, a second chance while the game can continue, then
/// retry or menu. During a challenge it also keeps the challenge's progress text up to date.
/// </summary>
public class ScorePage : Page<ScorePage>, Kernel.INewGame, Kernel.IGameOver, Kernel.IContinue, Kernel.IBackToMenu
{
	[SerializeField] private Text scoreText;
	[SerializeField] private Text bestScoreText;
	[SerializeField] private Text coinsText;
	[SerializeField] private Text resultText;
	[SerializeField] private Text challengeText;
	[SerializeField] private CanvasGroup continueGroup;
	[SerializeField] private CanvasGroup endGroup;

	public void OnNewGame()
	{
		Hide();
		if (Kernel.i.IsEndless())
			challengeText.text = string.Empty;
		else
			ChallengeHoop(0, 0);
	}

	public void OnContinue()
	{
		Hide();
	}

	public void OnBackToMenu()
	{
		Hide();
		challengeText.text = string.Empty;
	}

	public void OnGameOver(Kernel.GameOverType type)
	{
		// Only one button group is live at a time, so a game that can still continue offers no
		// retry or menu.
		bool canContinue = type == Kernel.GameOverType.CanContinue;
		SetGroup(continueGroup, canContinue);
		SetGroup(endGroup, !canContinue);

		scoreText.text = Kernel.i.GetScore().ToString();
		bestScoreText.text = string.Format("{0} {1}", LanguageParser.GetTraduction("Best"), Singleton<GameCenter>.i.GetScore("Best Score"));

		// With no CollectableCenter found, the coins text keeps its old value.
		if (Singleton<CollectableCenter>.i != null)
		{
			// The bonus waits for the final endless game over, not the pause that offers a second
			// chance.
			if (!canContinue && Kernel.i.IsEndless())
				Singleton<CollectableCenter>.i.ApplyBonus();
			coinsText.text = Singleton<CollectableCenter>.i.GetGameCoins().ToString();
		}

		resultText.text = type == Kernel.GameOverType.Success ? LanguageParser.GetTraduction("CHALLENGE COMPLETE!") : string.Empty;

		Show();
	}

	/// <summary>
	/// FinishLine also calls it on an endless continue, where there is nothing to show.
	/// </summary>
	public void ChallengeHoop(int swishes, int hoops)
	{
		if (Kernel.i.IsEndless())
			return;

		Challenge challenge = Kernel.i.GetChallenge();
		// Builds text such as "Hoops 3 / 10" with the translated label. In a swish challenge it is
		// prefixed by the swish count and three spaces.
		string hoopsText = string.Format("{0} {1} / {2}", LanguageParser.GetTraduction("Hoops"), hoops, challenge.GetHoopCount());

		if (challenge.IsSwishChallenge())
			challengeText.text = string.Format("{0} {1} / {2}   {3}", LanguageParser.GetTraduction("Swishes"), swishes, challenge.GetSwishesNeeded(), hoopsText);
		else
			challengeText.text = hoopsText;
	}

	public void Continue()
	{
		// With no video ready, the player gets an alert and stays on this page.
		if (!Ads.i.HasRewardedVideoAvailable())
		{
			MobileNativeAlert.ShowOneButtonAlert(LanguageParser.GetTraduction("Video loading failed"), LanguageParser.GetTraduction("We could not load any video ad. Please connect to the Internet or wait a few seconds."), LanguageParser.GetTraduction("OK"));
			return;
		}

		// The game continues as soon as the video starts, not from a reward callback.
		Ads.i.WatchVideo();
		Kernel.i.Continue();
	}

	public void NoThanks()
	{
		Kernel.i.GameOver(Kernel.GameOverType.Fail);
	}

	public void Retry()
	{
		Kernel.i.NewGame(Kernel.i.GetChallenge());
	}

	public void Menu()
	{
		Kernel.i.BackToMenu();
	}

	private static void SetGroup(CanvasGroup group, bool visible)
	{
		group.alpha = visible ? 1f : 0f;
		group.interactable = visible;
		group.blocksRaycasts = visible;
	}
}
