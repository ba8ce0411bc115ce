/*
 * Reports whether any network is reachable, and vibrates the handheld only while
 * VibrateButton.vibrateOn is set.
 */
using UnityEngine;

public static class Device {
	public static bool HasInternet()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void Vibrate()
	{
		if(VibrateButton.vibrateOn) Handheld.Vibrate();
	}
}
