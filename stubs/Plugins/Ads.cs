// Stand-ins for the Unity Ads and Google Mobile Ad plug-ins: an ad is always ready and each one
// completes at once. They print what they show.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("ad shown: " + placementId);
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}

public static class GoogleMobileAd
{
    public static event Action OnRewardedVideoLoaded = delegate { };
    public static event Action<string, int> OnRewarded = delegate { };
    public static event Action OnRewardedVideoAdClosed = delegate { };

    private static bool loaded;

    public static void Init() { }

    public static void LoadRewardedVideo()
    {
        loaded = true;
        OnRewardedVideoLoaded();
    }

    public static void ShowRewardedVideo()
    {
        if (!loaded) return;
        loaded = false;
        Console.WriteLine("ad shown: rewarded video");
        OnRewarded("reward", 1);
        OnRewardedVideoAdClosed();
    }
}
