// Stand-in for the ConsoliAds ad service: no ad is shown, each call is logged, and a rewarded video
// is reported as watched at once.
using System;
using UnityEngine;

public class ConsoliAds
{
    public static ConsoliAds Instance = new ConsoliAds();
    public static event Action onRewardedVideoAdCompletedEvent;

    public void ShowBanner(int sceneIndex)
    {
        Debug.Log("ConsoliAds: banner " + sceneIndex);
    }

    public void HideBanner()
    {
        Debug.Log("ConsoliAds: banner hidden");
    }

    public void ShowInterstitial(int sceneIndex)
    {
        Debug.Log("ConsoliAds: interstitial " + sceneIndex);
    }

    public void ShowRewardedVideo(int sceneIndex)
    {
        Debug.Log("ConsoliAds: rewarded video " + sceneIndex);
        if (onRewardedVideoAdCompletedEvent != null)
            onRewardedVideoAdCompletedEvent();
    }
}
