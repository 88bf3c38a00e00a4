// Stand-in for the AdMob plug-in (an ad service, not rebuilt): a request makes an ad ready at once.
using UnityEngine;

public static class AdMob
{
	public static event System.Action interstitialReceivedAdEvent;
	public static event System.Action<string> interstitialFailedToReceiveAdEvent;

	static bool ready;

	public static void requestInterstital(string unitId, string otherUnitId)
	{
		ready = true;
		if (interstitialReceivedAdEvent != null)
			interstitialReceivedAdEvent();
	}

	public static bool isInterstitalReady()
	{
		return ready;
	}

	public static void displayInterstital()
	{
		if (!ready)
			return;
		ready = false;
		Engine.Print("ad: interstitial shown");
	}
}
