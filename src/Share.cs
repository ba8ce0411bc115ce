/*
 * Shares a screenshot through EasyMobile's native share sheet, with a localised message and the
 * platform's store link, for a score, a skin or the stats screen.
 */
using UnityEngine;
using System.Collections;
using EasyMobile;

public class Share : Singleton<Share>
{
	private enum ShareType
	{
		Score, Skin, Stats
	}

	private const string IOS_STORE_LINK = "https://store.example/app/flappy-dunk";
	private const string ANDROID_STORE_LINK = "https://store.example/apps/details?id=com.example.fdunk";
	
	// Update is called once per frame
	void Update () 
	{
		// Pressing P starts a score share without sending the Shared analytics event.
		if (Input.GetKeyDown(KeyCode.P))
		{
			StartCoroutine(ShareScreenshotProcess(ShareType.Score));
		}
	}

	/// <summary>
	/// type is cast to ShareType (0 score, 1 skin, 2 stats); any other value shares nothing.
	/// </summary>
	public void ShareScreenshot(int type)
	{
		CustomAnalytics.i.Shared();
		StartCoroutine(ShareScreenshotProcess((ShareType)type));
	}

	IEnumerator ShareScreenshotProcess(ShareType type)
	{
		// Waits until the frame has finished rendering, so the screenshot captures it.
		yield return new WaitForEndOfFrame();

		try
		{
			if (type == ShareType.Score)
			{
				// The best score is inserted into the localised sentence before the store link is
				// appended.
				MobileNativeShare.ShareScreenshot("screenshot", string.Format("{0} {1}", string.Format(LanguageParser.GetTraduction("Hey! I just scored {0} on Flappy Dunk! Try to beat this!"), GameCenter.i.GetScore("Best Score")), GetStoreLink()), "Flappy Dunk");
			}
			else if (type == ShareType.Skin)
			{
				MobileNativeShare.ShareScreenshot("screenshot", string.Format("{0} {1}", LanguageParser.GetTraduction("Hey! I just unlocked this new skin on Flappy Dunk! Try to get it, too!"), GetStoreLink()), "Flappy Dunk");
			}
			else if (type == ShareType.Stats)
			{
				MobileNativeShare.ShareScreenshot("screenshot", string.Format("{0} {1}", LanguageParser.GetTraduction("Hey! Check my stats on Flappy Dunk! Try to beat this!"), GetStoreLink()), "Flappy Dunk");
			}
		}
		catch
		{
			
		}
	}

	public string GetStoreLink()
	{
		// Every platform other than iPhone, the editor included, gets the Android link.
		return Application.platform == RuntimePlatform.IPhonePlayer ? IOS_STORE_LINK : ANDROID_STORE_LINK;
	}
}
