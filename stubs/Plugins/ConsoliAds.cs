// Stand-in for the ad service: banner and interstitial calls are logged and do nothing while
// hideAds; a rewarded video is taken as watched at once.
using UnityEngine;

public enum AdPosition { TOP, BOTTOM }

public class ConsoliAds
{
    public static ConsoliAds Instance { get; } = new ConsoliAds();
    public delegate void RewardedVideoAdShown();
    public static event RewardedVideoAdShown onRewardedVideoAdShownEvent;

    public bool hideAds;
    /// <summary>The address MoreFunURL gives; set with the scene's data.</summary>
    public string moreFunURL = "";

    public void ShowBanner(AdPosition position) { if (!hideAds) Debug.Log("Ads: banner at " + position); }
    public void HideBanner() { Debug.Log("Ads: banner hidden"); }
    public void HideNativeAd() { Debug.Log("Ads: native ad hidden"); }
    public void ShowInterstitial(int sequence) { if (!hideAds) Debug.Log("Ads: interstitial " + sequence); }
    public void ShowRewardedVideo(int sequence)
    {
        Debug.Log("Ads: rewarded video " + sequence + " watched");
        if (onRewardedVideoAdShownEvent != null) onRewardedVideoAdShownEvent();
    }
    public string MoreFunURL() => moreFunURL;
}
