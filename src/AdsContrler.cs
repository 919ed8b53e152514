/*
 * Picks a rewarded-ad provider, preferring UnityAds when it has an ad ready and falling back to
 * the Google manager. When its own finishAds runs, it relays that message to whichever object
 * asked for the ad.
 */
using UnityEngine;

public class AdsContrler : SA.Common.Pattern.Singleton<AdsContrler>
{
    GoogleAdsManager googleAds;
    [HideInInspector]
    public bool isAble { get { return checkAds(); } }
    bool isUnity;

    GameObject requestObject;
    void Start()
    {
        googleAds = GoogleAdsManager.Instance;
    }

    /// <summary>
    /// Reading isAble runs this and records the chosen provider in isUnity, so callers must read
    /// isAble before showAds, or showAds uses a stale choice.
    /// </summary>
    bool checkAds()
    {
        if (UnityAds.checkRewardedAd()) // 유니티 광고가 가능한경우
        {
            isUnity = true;
            return true;
        }
        else if (googleAds.isReady) // 유니티 광고가 불가능하며 구글 광고가 가능한경우
        {
            isUnity = false;
            return true;
        }
        else // 둘 다 불가능한경우
        {
            return false;
        }

    }

    public void showAds(GameObject watching)
    {
        requestObject = watching;
        if (isUnity)
        {
            UnityAds.ShowRewardedAd(gameObject);
        }
        else
        {
            googleAds.showRewardAd(gameObject);
        }
    }

    void finishAds()
    {

        requestObject.SendMessage("finishAds");
    }
}
