using UnityEngine;
using EasyMobile;
using UnityEngine.UI;

public class Store : Singleton<Store>
{
	[SerializeField]
	private Button restoreButton;

	private void Awake()
	{
		// The restore button is removed at startup on every platform.
		Destroy(restoreButton.gameObject);
	}
		
	public void BuyPremium()
	{
		if (Device.HasInternet())
			IAPManager.Purchase("Premium");
		else
			MobileNativeAlert.Alert (LanguageParser.GetTraduction ("Server unreachable"), LanguageParser.GetTraduction ("Unable to reach the servers. Please check your Internet connection and try again."));
	}

	public void Restore()
	{
		if (Device.HasInternet ())
			IAPManager.RestorePurchases ();
		else
			MobileNativeAlert.Alert (LanguageParser.GetTraduction ("Server unreachable"), LanguageParser.GetTraduction ("Unable to reach the servers. Please check your Internet connection and try again."));
	}
		
	private void OnEnable()
	{
		// Subscribe to purchase events
		IAPManager.PurchaseCompleted += PurchaseCompletedHandler;
		// Paired with the removals in OnDisable so handlers are never added twice across enable
		// cycles.
		IAPManager.PurchaseFailed += PurchaseFailedHandler;
		IAPManager.RestoreCompleted += RestoreCompletedHandler;
	}

	private void OnDisable()
	{
		// Un-subscribe when the game object is disabled
		IAPManager.PurchaseCompleted -= PurchaseCompletedHandler;
		IAPManager.PurchaseFailed -= PurchaseFailedHandler;
		IAPManager.RestoreCompleted -= RestoreCompletedHandler;
	}

	// This function is called when an IAP transaction completes successfully.
	// Note that Consumable, NonConsumable and Subscription products will be notified via this function.
	// Platform-specific validation is performed before this event is fired.
	private void PurchaseCompletedHandler(IAPProduct product)
	{
		// Fallback prices are used only when the store price string fails to parse; 3.49 covers
		// Premium and unknown products.
		float price = 3.49f;
		// Compare product name to determine which product was bought
		switch (product.Name)
		{
		case "MediumPileOfCoins":
			CollectableCenter.i.PurchaseCoins (200);
			price = 0.99f;
			break;
		case "BigPileOfCoins":
			CollectableCenter.i.PurchaseCoins (1000);
			price = 5.49f;
			break;
		case "HugePileOfCoins":
			CollectableCenter.i.PurchaseCoins (3000);
			price = 10.49f;
			break;
		case "Premium":
			Ads.i.SetPremium ();
			break;
		}

		float parsedPrice;
		// Store prices may include currency symbols or local separators, so parsing can fail and
		// the fallback is kept.
		if (float.TryParse (product.Price, out parsedPrice))
			price = parsedPrice;

		// Analytics is sent for every completed product, even names the switch does not recognise.
		CustomAnalytics.i.ProductPurchased (product.Name, price);

		if (product.Name == "Premium")
			MobileNativeAlert.ShowOneButtonAlert (LanguageParser.GetTraduction ("You are now a premium user!"), LanguageParser.GetTraduction ("Thank you for your support, and enjoy Flappy Dunk! :)"), LanguageParser.GetTraduction ("You're welcome!"));
	}

	// This function is called when an IAP transaction fails.
	private void PurchaseFailedHandler(IAPProduct product)
	{
		try
		{
			// Errors while showing the alert are swallowed so a failed purchase cannot throw out
			// of the IAP callback.
			MobileNativeAlert.ShowOneButtonAlert(LanguageParser.GetTraduction("Purchase Error"), string.Format(LanguageParser.GetTraduction("For some reason, the purchase of {0} failed. Sorry for that. Try again later!"), product.Name), LanguageParser.GetTraduction("No problem"));
		}
		catch
		{
			
		}
	}

	// This function is called when a Restore call has completed successfully.
	private void RestoreCompletedHandler()
	{
	}

	public void BuyCoins(string productName)
	{
		if (Device.HasInternet())
			IAPManager.Purchase(productName);
		else
			MobileNativeAlert.Alert (LanguageParser.GetTraduction ("Server unreachable"), LanguageParser.GetTraduction ("Unable to reach the servers. Please check your Internet connection and try again."));
	}
}
