/*
 * Loads a rewarded video, marks it ready when the load finishes, clears the flag and loads another
 * after the ad is closed, and sends finishAds to the GameObject passed to showRewardAd when the
 * viewer earns the reward.
 */
using UnityEngine;

public class GoogleAdsManager : SA.Common.Pattern.Singleton<GoogleAdsManager> {
		
	[HideInInspector] public bool isReady;
	private GameObject requestObject;
	
	void Awake() {
		// The ad service is initialised here, before Start subscribes to its events and makes the
		// first load.
		GoogleMobileAd.Init();
	}

	// Use this for initialization
	void Start () {
		GoogleMobileAd.OnRewardedVideoLoaded += HandleOnRewardedVideoLoaded;
		GoogleMobileAd.OnRewardedVideoAdClosed += HandleOnRewardedVideoAdClosed;
		GoogleMobileAd.OnRewarded += HandleOnRewarded;
		GoogleMobileAd.LoadRewardedVideo();
	}

	public void showRewardAd(GameObject watching) {
		requestObject = watching;
		GoogleMobileAd.ShowRewardedVideo();
	}
	
	private void HandleOnRewardedVideoLoaded() {
		isReady = true;
	}

	private void HandleOnRewardedVideoAdClosed() {
		isReady = false;
		GoogleMobileAd.LoadRewardedVideo();
	}

	private void HandleOnRewarded(string item, int count) {
		Debug.Log(item);
		Debug.Log(count);
		// Only the most recent caller of showRewardAd receives the message.
		requestObject.SendMessage("finishAds");
	}
}
