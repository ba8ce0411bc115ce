/*
 * Global mute toggle shared by every instance. A click flips the static audioOn flag, sets
 * AudioListener.volume to 0 or 0.05, saves the state under "Audio On" and swaps the On/Off images
 * (children 0 and 1) on all registered buttons. The first button to awake loads the saved state,
 * and later ones copy it. When AppVersion.IsUA() is true, holding a button for over half a second
 * toggles the static removeHUD flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class SoundButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private static HashSet<SoundButton> soundButtons = new HashSet<SoundButton>();
	private Button button;
	private Image On;
	private Image Off;
	private static bool audioOn;
	private float pressTime;
	public static bool removeHUD;

	private static void TurnAll()
	{
		if (audioOn)
		{
			AudioListener.volume = 0f;
			audioOn = false;
			PlayerPrefs.SetInt("Audio On", 0);

			foreach (SoundButton soundButton in soundButtons)
			{
				soundButton.On.enabled = false;
				soundButton.Off.enabled = true;
			}
		}
		else
		{
			AudioListener.volume = 0.05f;
			audioOn = true;
			PlayerPrefs.SetInt("Audio On", 1);

			foreach (SoundButton soundButton in soundButtons)
			{
				soundButton.On.enabled = true;
				soundButton.Off.enabled = false;
			}
		}
	}

	private void Awake()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener(TurnAll);

		On = transform.GetChild(0).GetComponent<Image>();
		Off = transform.GetChild(1).GetComponent<Image>();

		// An empty set means no state has been loaded yet; the saved value defaults to 1, which
		// means audio on.
		if (soundButtons.Count == 0)
		{
			if (PlayerPrefs.GetInt("Audio On", 1) == 0)
			{
				audioOn = false;
				AudioListener.volume = 0f;
				On.enabled = false;
				Off.enabled = true;
			}
			else
			{
				audioOn = true;
				AudioListener.volume = 0.05f;
				On.enabled = true;
				Off.enabled = false;
			}
		}
		else
		{

			if (audioOn)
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

		soundButtons.Add(this);
	}

	private void OnDestroy()
	{
		soundButtons.Remove(this);
	}

	public void OnPointerDown(PointerEventData data)
	{
		pressTime = Time.time;
	}

	public void OnPointerUp(PointerEventData data)
	{
		pressTime = -1f;
	}

	private void Update()
	{
		// A pressTime of -1 means no press is in progress. Releasing before 0.5 s cancels the
		// hold, and resetting after it fires keeps one hold from toggling repeatedly.
		if (AppVersion.IsUA() && pressTime > 0f && Time.time - pressTime > .5f)
		{
			pressTime = -1f;
			removeHUD = !removeHUD;
		}
	}
}
