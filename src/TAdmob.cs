/*
 * Initialize has to run first: it takes the shared rewarded-video object, attaches the reward,
 * close and load-failure handlers and asks for a video. Until then IsRewardViedioLoaded is false
 * and ShowRewardBasedVideo does nothing. Each close asks for the next video, so after a close one
 * is loading again.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Wraps the rewarded video: one video is kept loaded, Rewarded is raised when a shown video pays
/// out, and the next video is loaded when it closes.
/// </summary>
public class TAdmob : TBehaviour
{
    public Action Rewarded;
    private const string RewardedVideoUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

    private RewardBasedVideoAd rewardBasedVideo;

    public bool IsRewardViedioLoaded
    {
        get { return rewardBasedVideo != null && rewardBasedVideo.IsLoaded(); }
    }

    /// <summary>
    /// Meant to run once. Each call adds the three handlers again to the same shared instance, so
    /// after a second call one reward would raise Rewarded twice.
    /// </summary>
    public void Initialize()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdRewarded += OnRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += OnRewardBasedVideoClosed;
        rewardBasedVideo.OnAdFailedToLoad += OnRewardBasedVideoFailedToLoad;
        RequestRewardBasedVideo();
        Debug.Log("TAdmob Initialized!");
    }

    private void RequestRewardBasedVideo()
    {
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), RewardedVideoUnitId);
    }

    public void ShowRewardBasedVideo()
    {
        if (IsRewardViedioLoaded)
        {
            rewardBasedVideo.Show();
        }
    }

    private void OnRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (Rewarded != null)
            Rewarded();
    }

    private void OnRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RequestRewardBasedVideo();
    }

    private void OnRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Reward video failed to load: " + args.Message);
    }
}
