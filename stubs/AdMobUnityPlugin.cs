// Stand-in for the AdMob Unity plug-in, an ad service: each call prints one line naming it and its arguments; no ad is shown.
using UnityEngine;
public class AdMobUnityPlugin {
	public static void ShowAds(){
		Debug.Log("AdMobUnityPlugin.ShowAds()");
	}

	public static void SetBanner(string size){
		Debug.Log("AdMobUnityPlugin.SetBanner("+size+")");
	}

	public static void SetPosition(string vertical,string horizontal){
		Debug.Log("AdMobUnityPlugin.SetPosition("+vertical+", "+horizontal+")");
	}
}
