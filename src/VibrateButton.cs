/*
 * Global vibration toggle working like the mute button. A click flips vibrateOn, saves it under
 * "Vibrate On", swaps the On/Off child images on all registered buttons and reports the new state
 * to CustomAnalytics. The first button to awake loads the saved value, which defaults to on, and
 * later ones copy the static state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class VibrateButton : MonoBehaviour
{
	private static HashSet<VibrateButton> vibrateButtons = new HashSet<VibrateButton>();
	private Button button;
	private Image On;
	private Image Off;

	public static bool vibrateOn
	{
		get;
		private set;
	}

	private static void TurnAll()
	{
		if (vibrateOn)
		{
			vibrateOn = false;
			PlayerPrefs.SetInt("Vibrate On", 0);

			foreach (VibrateButton vibrateButton in vibrateButtons)
			{
				vibrateButton.On.enabled = false;
				vibrateButton.Off.enabled = true;
			}

			Singleton<CustomAnalytics>.i.VibrateActive(false);
		}
		else
		{
			vibrateOn = true;
			PlayerPrefs.SetInt("Vibrate On", 1);

			foreach (VibrateButton vibrateButton in vibrateButtons)
			{
				vibrateButton.On.enabled = true;
				vibrateButton.Off.enabled = false;
			}

			Singleton<CustomAnalytics>.i.VibrateActive(true);
			// Turning vibration on triggers one vibration right away.
			Device.Vibrate();
		}
	}

	private void Awake()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener(TurnAll);

		On = transform.GetChild(0).GetComponent<Image>();
		Off = transform.GetChild(1).GetComponent<Image>();

		// An empty set means the saved value has not been read yet.
		if (vibrateButtons.Count == 0)
		{
			if (PlayerPrefs.GetInt("Vibrate On", 1) == 0)
			{
				vibrateOn = false;
				On.enabled = false;
				Off.enabled = true;
			}
			else
			{
				vibrateOn = true;
				On.enabled = true;
				Off.enabled = false;
			}
		}
		else
		{
			if (vibrateOn)
			{
				On.enabled = true;
				Off.enabled = false;
			}
			else
			{
				On.enabled = false;
				Off.enabled = true;
			}
		}

		vibrateButtons.Add(this);
	}

	private void OnDestroy()
	{
		if (vibrateButtons.Contains(this))
			vibrateButtons.Remove(this);
	}
}
