// Stand-in for the interstitial ad call: the ad service is not rebuilt, so it logs the placement
// and shows nothing.
using UnityEngine;

public static class AlternateAdCall
{
	public static void CallInterstitialAd(string placement) => Debug.Log("Interstitial ad: " + placement);
}
