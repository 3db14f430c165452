// Stand-in for the ad service's manager: it logs each call with Debug.Log and shows no ad.
using UnityEngine;

public class AdsSystem_Manager : MonoBehaviour
{
	public enum EnumPlaceInterstitial
	{
		WinFreeGame
	}

	public static AdsSystem_Manager Instance;

	void Awake()
	{
		Instance = this;
	}

	public void ShowNextCrossGameBanner()
	{
		Debug.Log("Ads stand-in: cross-game banner asked for, none shown");
	}

	public void ShowInterstitial(EnumPlaceInterstitial place)
	{
		Debug.Log("Ads stand-in: interstitial asked for at " + place + ", none shown");
	}
}
