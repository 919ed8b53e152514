using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded ads through Unity Ads; the watching object gets "finishAds" once an ad was seen to
/// the end.
/// </summary>
public static class UnityAds {
    private const string PLACEMENT = "rewardedVideo";

    public static bool checkRewardedAd() {
        return Advertisement.IsReady(PLACEMENT);
    }

    public static void ShowRewardedAd(GameObject watching) {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) => {
            if (result == ShowResult.Finished) {
                watching.SendMessage("finishAds");
            }
        };
        Advertisement.Show(PLACEMENT, options);
    }
}
