/*
 * The menu page is shown at start and on the return to the menu, and hidden when a game starts.
 * Play starts one with a null challenge, and the texts show the stored best and last scores.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPage : Page<MainMenuPage>, Kernel.INewGame, Kernel.IBackToMenu
{
	[SerializeField] private Text bestScoreText;
	[SerializeField] private Text lastScoreText;

	private void Start()
	{
		Show();
		UpdateScoreTexts();
	}

	public void UpdateScoreTexts()
	{
		bestScoreText.text = Singleton<GameCenter>.i.GetScore("Best Score").ToString();
		lastScoreText.text = Singleton<GameCenter>.i.GetScore("Last Score").ToString();
	}

	public void Play()
	{
		Kernel.i.NewGame(null);
	}

	public void OnNewGame()
	{
		Hide();
	}

	public void OnBackToMenu()
	{
		Show();
	}
}
