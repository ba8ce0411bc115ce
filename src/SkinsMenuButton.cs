/*
 * When the main menu page appears, counts all skins, then shows the unlocked share as a colored
 * fill and the number of new skins on a pin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinsMenuButton : Page<MainMenuPage>.Element
{
	[SerializeField] private Image progressionBar = null;
	[SerializeField] private Image newCountPin = null;
	[SerializeField] private Text newCountText = null;
	
	public override void OnPageShown()
	{
		int total = 0;
		int unlocked = 0;
		int newCount = 0;

		foreach (Skin skin in Skin.Enumerate())
		{
			++total;
			// New skins count as unlocked too, and any state ordered after New also counts as
			// unlocked. For example, 10 skins with 3 unlocked, 1 of them new, give a ratio of 0.3
			// and a pin showing 1.
			if (skin.GetState() == Skin.State.New)
			{
				++unlocked;
				++newCount;
			}
			else if (skin.GetState() > Skin.State.New)
				++unlocked;
		}

		SetProgression(unlocked * 1f / total);
		SetNewCount(newCount);
	}

	private void SetProgression(float ratio)
	{
		if (ratio <= 0f)
		{
			progressionBar.enabled = false;
			return;
		}
		else
			progressionBar.enabled = true;

		progressionBar.fillAmount = ratio;
		progressionBar.color = ProgressionBar.SampleColor(ratio);
	}

	private void SetNewCount(int count)
	{
		if (count == 0)
		{
			newCountPin.enabled = false;
			newCountText.enabled = false;
			return;
		}
		else
		{
			newCountPin.enabled = true;
			newCountText.enabled = true;
		}

		newCountText.text = count.ToString();
	}
}
