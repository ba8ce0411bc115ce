/*
 * Shows the skins page, one CanvasGroup per skin type. The index of each group and each tab
 * matches the type's number, and a subpage name is parsed into that type. Show hides the main menu
 * and counts the new skins per tab. Back marks every skin of a type that was open as seen, then
 * returns to the menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skins, one tab per type; the skins of the tabs seen are marked seen when the page is left.
/// </summary>
public class SkinsPage : Page<SkinsPage>, ISubpagePage
{
	[SerializeField] private CanvasGroup[] typePages;
	[SerializeField] private SubpageButton[] tabs;

	private Skin.SkinType current;
	private HashSet<Skin.SkinType> seen = new HashSet<Skin.SkinType>();

	public override void Show()
	{
		base.Show();
		MainMenuPage.i.Hide();
		// The tab that is open when the page is shown counts as seen.
		seen.Add(current);

		for (int i = 0; i < tabs.Length; i++)
		{
			int newSkins = 0;
			foreach (Skin skin in Skin.Enumerate())
				if ((int)skin.GetSkinType() == i && skin.GetState() == Skin.State.New)
					newSkins++;

			tabs[i].SetNew(newSkins);
		}
	}

	public void ShowSubpage(string subpageName)
	{
		// Enum.Parse throws on a name that is not a Skin.SkinType.
		current = (Skin.SkinType)Enum.Parse(typeof(Skin.SkinType), subpageName);
		if (IsVisible())
			seen.Add(current);

		for (int i = 0; i < typePages.Length; i++)
		{
			bool visible = i == (int)current;
			typePages[i].alpha = visible ? 1f : 0f;
			typePages[i].interactable = visible;
			typePages[i].blocksRaycasts = visible;
		}
	}

	public void Back()
	{
		foreach (Skin skin in Skin.Enumerate())
			if (seen.Contains(skin.GetSkinType()))
				skin.Seen();

		seen.Clear();
		Hide();
		MainMenuPage.i.Show();
	}
}
