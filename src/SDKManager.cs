/*
 * Shows and hides the banner ad and plays rewarded video ads through Unity Ads, reached through
 * the static instance.
 */
using System;
using UnityEngine.Advertisements;

/// <summary>
/// Ads through Unity Ads: the banner and rewarded videos.
/// </summary>
public class SDKManager
{
    public static SDKManager instance = new SDKManager();

    private const string bannerPlacement = "banner";
    private const string rewardedPlacement = "rewardedVideo";

    public void ShowBanner()
    {
        Advertisement.Banner.Show(bannerPlacement);
    }

    public void RemoveBanner()
    {
        Advertisement.Banner.Hide();
    }

    public void ShowRewardedVideo(Action<ShowResult> onResult)
    {
        ShowOptions options = new ShowOptions();
        // Unity Ads calls onResult with the video's ShowResult, so the caller can decide on a
        // reward.
        options.resultCallback = onResult;
        Advertisement.Show(rewardedPlacement, options);
    }
}
