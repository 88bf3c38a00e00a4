/*
 * Wraps AdMob interstitials. LoadAd subscribes to the receive and failure events once, clears the
 * cached flag and either treats a ready ad as cached or requests one. ShowAd displays a cached ad,
 * or sets AutoShow so the receive callback shows it when it arrives. OnComplete is a one-shot
 * callback cleared after each call.
 */
using UnityEngine;

public class Advertisment {
	
	public static string GUITEXT = "";
	
	public delegate void Complete();
	
	protected static bool AdCached = false;
	public static Complete OnComplete;
	public static bool Initialized = false;
	
	protected static int FailedCount = 0;
	
	public static int CurrentAd = 0;
	
	public static bool AutoShow = false;
	
	public static void ShowAd()
	{
		// Outside Android and iOS the callback fires at once so callers can continue without an
		// ad.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer && OnComplete != null)
		{
			OnComplete();
			OnComplete = null;
		}
		
		if (AdCached)
		{
			AdMob.displayInterstital();
			
			if (OnComplete != null) {
				OnComplete();
				OnComplete = null;
			}
		}
		else
		{
			AutoShow = true;
		}
	}
	
	public static void LoadAd()
	{
		if (!Initialized)
		{
			AdMob.interstitialFailedToReceiveAdEvent += FailedAdmob;
			AdMob.interstitialReceivedAdEvent += AdmobCached;
			
			Initialized = true;
		}
		
		AutoShow = false;
		
		FailedCount = 0;
		AdCached = false;
		//no ad cached
		
		if (AdMob.isInterstitalReady())
		{
			AdmobCached();
		} 
		else
		{
			AdMob.requestInterstital("ADMOB_INTERSTITIAL_UNIT_ID_1", "ADMOB_INTERSTITIAL_UNIT_ID_2");
		}
	}
	
	private static void FinishedAdmob()
	{
		if (OnComplete != null) {
			CurrentAd++;
			
			if (CurrentAd > 1)
				CurrentAd = 0;
			
			OnComplete();
			OnComplete = null;
		}
	}
	
	/// <summary>
	/// A failed load still fires OnComplete, so the waiting caller carries on.
	/// </summary>
	private static void FailedAdmob(string error)
	{
		if (OnComplete != null) {
			OnComplete();
			OnComplete = null;
		}
	}
	
	private static void AdmobCached()
	{
		AdCached = true;
		
		if (AutoShow)
			ShowAd();
	}
}
