using UnityEngine;
using UnityEngine.UI;

public class SkinUnlockedPage : Page<SkinUnlockedPage>
{
	[SerializeField] private Image[] images;
	[SerializeField] private Text descriptionText;

	public void SetSkinUnlocked(Skin.SkinType type, Image[] elements, string description)
	{
		for (int i = 0; i < images.Length; i++)
		{
			images[i].enabled = i < elements.Length;
			if (i < elements.Length)
				images[i].sprite = elements[i].sprite;
		}

		descriptionText.text = LanguageParser.GetTraduction(description);
		Show();
	}
}
