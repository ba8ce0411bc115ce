using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinUnlockedPage : Page<SkinUnlockedPage>
{
	[SerializeField] private Image[] images;
	[SerializeField] private Text descriptionText;

	/// <summary>
	/// Skins unlocked while the page is shown, each seen in turn as the one before is hidden.
	/// </summary>
	private Queue<System.Action> waiting = new Queue<System.Action>();

	public void SetSkinUnlocked(Skin.SkinType type, Image[] elements, string description)
	{
		if (IsVisible())
		{
			waiting.Enqueue(() => SetSkinUnlocked(type, elements, description));
			return;
		}

		for (int i = 0; i < images.Length; i++)
		{
			images[i].enabled = i < elements.Length;
			if (i < elements.Length)
				images[i].sprite = elements[i].sprite;
		}

		descriptionText.text = LanguageParser.GetTraduction(description);
		Show();
	}

	public override void Hide()
	{
		base.Hide();

		if (waiting.Count > 0)
			waiting.Dequeue()();
	}
}
