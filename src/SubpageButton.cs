/*
 * Tab-style buttons grouped by the ISubpagePage found on parentPage. Selecting one makes it bold,
 * blue and underlined, asks the page to show subpageName, and resets the other buttons of the same
 * page to normal; the underline doubles as the selected flag. A button marked isDefault selects
 * itself in Start, after every sibling has registered in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SubpageButton : MonoBehaviour
{
	private static Dictionary<ISubpagePage, HashSet<SubpageButton>> subpages = new Dictionary<ISubpagePage, HashSet<SubpageButton>>();

	private Button button;
	[SerializeField] private GameObject parentPage;
	private ISubpagePage iParentPage;
	[SerializeField] private string subpageName;
	[SerializeField] private Font normalFont;
	[SerializeField] private Font boldFont;

	[SerializeField] private Text text;
	[SerializeField] private Image underline;
	[SerializeField] private bool isDefault;

	[SerializeField] private Text newPinCount;
	[SerializeField] private Image newPin;

	private void Awake()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener(Select);

		iParentPage = parentPage.GetComponent<ISubpagePage>();

		if (!subpages.ContainsKey(iParentPage))
			subpages.Add(iParentPage, new HashSet<SubpageButton>());

		subpages[iParentPage].Add(this);
	}

	private void OnDestroy()
	{
		// Only this button leaves the set; the page's entry stays in the dictionary.
		subpages[iParentPage].Remove(this);
	}

	private void Start()
	{
		if (isDefault)
			Select();
	}

	public void Select()
	{
		foreach (SubpageButton button in subpages[iParentPage])
			if (button == this)
				Enable();
			else
				button.Disable();

		// newPinCount must be assigned whenever newPin is.
		if (newPin != null)
		{
			newPin.enabled = false;
			newPinCount.enabled = false;
		}
	}

	private void Enable()
	{
		text.font = boldFont;
		text.color = new Color(0f, .5f, 1f);
		underline.enabled = true;

		iParentPage.ShowSubpage(subpageName);
	}

	private void Disable()
	{
		text.font = normalFont;
		text.color = new Color(0f, 0f, 0f);
		underline.enabled = false;
	}

	public void SetNew(int newSkins)
	{
		// The selected tab shows no new-count pin, so counts sent to it are ignored.
		if (underline.enabled)
			return;

		if (newPin != null)
		{
			if (newSkins == 0)
			{
				newPin.enabled = false;
				newPinCount.enabled = false;
			}
			else
			{
				newPin.enabled = true;
				newPinCount.enabled = true;
				newPinCount.text = newSkins.ToString();
			}
		}
	}
}
