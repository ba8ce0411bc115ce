using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown from a new game to the game over: the score, the event texts, the pause panel, and the HUD
/// that a UA long press on a sound button hides.
/// </summary>
public class GamePage : Page<GamePage>, Kernel.INewGame, Kernel.IPassHoop, Kernel.IGameOver, Kernel.IContinue
{
	[SerializeField] private Text scoreText;
	[SerializeField] private Text eventText;
	[SerializeField] private CanvasGroup hud;
	[SerializeField] private CanvasGroup pausePanel;

	public void OnNewGame()
	{
		Show();
		scoreText.text = "0";
	}

	public void OnHoopPassed(int swish)
	{
		scoreText.text = Kernel.i.GetScore().ToString();

		if (swish > 1)
			PlayEventText(string.Format("+{0}", swish), new Color(1f, 0.53f, 0f));
	}

	public void OnGameOver(Kernel.GameOverType type)
	{
		Hide();
	}

	public void OnContinue()
	{
		Show();
	}

	/// <summary>
	/// Shows the text in the colour, then fades it out over a second.
	/// </summary>
	public void PlayEventText(string text, Color color)
	{
		StopAllCoroutines();
		eventText.text = text;
		StartCoroutine(FadeEventText(color));
	}

	private IEnumerator FadeEventText(Color color)
	{
		for (float alpha = 1f; alpha > 0f; alpha -= Time.deltaTime)
		{
			color.a = alpha;
			eventText.color = color;
			yield return null;
		}

		color.a = 0f;
		eventText.color = color;
	}

	private void Update()
	{
		hud.alpha = SoundButton.removeHUD ? 0f : 1f;

		bool paused = Kernel.i.GetState() == Kernel.State.Pause;
		pausePanel.alpha = paused ? 1f : 0f;
		pausePanel.interactable = paused;
		pausePanel.blocksRaycasts = paused;
	}
}
