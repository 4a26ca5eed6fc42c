// Stand-in for the SU AdMob service: no ad is shown; it logs the request and counts it.
using UnityEngine;

public class SUAdmob
{
	public int adsShown;

	public void ShowIads()
	{
		adsShown++;
		Debug.Log("Interstitial ad requested");
	}
}
