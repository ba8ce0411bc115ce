/*
 * Fills the unlock page for one skin: SetSkinHowToUnlock stores the skin, then Refresh fills the
 * description, the progress, the buttons and the cost before the page is shown. Refresh can be
 * called again to update the page for the stored skin.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// How a locked or hidden skin is earned, its progress where its rule counts something, and the
/// video and coin ways to unlock it.
/// </summary>
public class SkinHowToUnlockPage : Page<SkinHowToUnlockPage>
{
	[SerializeField] private Text descriptionText;
	[SerializeField] private ProgressionBar progressionBar;
	[SerializeField] private GameObject watchVideoButton;
	[SerializeField] private GameObject buyButton;
	[SerializeField] private Text costText;

	private Skin skin;

	public void SetSkinHowToUnlock(Skin skin)
	{
		this.skin = skin;
		Refresh();
		Show();
	}

	public Skin GetCurrentSkin()
	{
		return skin;
	}

	/// <summary>
	/// Needs a skin stored by SetSkinHowToUnlock first.
	/// </summary>
	public void Refresh()
	{
		descriptionText.text = LanguageParser.GetTraduction(skin.GetDescription());

		int value = 0;
		int max = 0;
		switch (skin.Name)
		{
		case "hypnotic":
			value = Singleton<SkinUnlocks>.i.GetDayStreak();
			max = 7;
			break;
		case "hoopYellowBack":
			value = Singleton<SkinUnlocks>.i.GetAdsWatchedForYellowHoop();
			max = 5;
			break;
		case "smiley":
			value = Singleton<SkinUnlocks>.i.GetSkinsPlay();
			max = 12;
			break;
		}

		// The bar shows only for the three counted skins. Any other name leaves max at 0 and hides
		// it. For example, "smiley" with a count of 5 shows 5 of 12.
		progressionBar.gameObject.SetActive(max > 0);
		if (max > 0)
			progressionBar.SetValue(value, max);

		watchVideoButton.SetActive(skin.Name == "tennis" || skin.Name == "hoopYellowBack");
		// The coin purchase is offered only to the Collectables test group.
		buyButton.SetActive(ABTest.GetGroup() == ABTest.Group.Collectables);
		costText.text = skin.GetCoinsCost().ToString();
	}
}
