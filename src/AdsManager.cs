/*
 * Wraps the AdMob reward video. The instance that is kept initializes the SDK. loadVideo requests
 * a video unless one is already loaded, and WaitForVideoReady polls each frame until one is.
 * ShowRewordVideo then plays it and reports Complete, Skipped or Failed to a callback. Readiness
 * is read from the shared RewardBasedVideoAd each time and is not stored here.
 */
using System;
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Reward video of AdMob. Kept across scene loads.
/// </summary>
public class AdsManager : SingletonMonoBehaviour<AdsManager>
{
    public enum ResultState
    {
        Complete,
        Skipped,
        Failed,
    }

    static readonly string APP_ID = "ca-app-pub-3940256099942544~3347511713";
    static readonly string REWARD_VIDEO_ID = "ca-app-pub-3940256099942544/5224354917";

    public bool IsStockRewordVideo { get; set; }
    public int IntersticialCount { get; set; }

    public bool VideoIsReady
    {
        get { return RewardBasedVideoAd.Instance.IsLoaded(); }
    }

    protected override void Awake()
    {
        base.Awake();
        // When another object already holds the singleton instance, this copy neither persists
        // across scene loads nor initializes the SDK.
        if (instance != this)
        {
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        MobileAds.Initialize(APP_ID);
    }

    public void loadVideo()
    {
        if (VideoIsReady)
        {
            return;
        }
        RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), REWARD_VIDEO_ID);
    }

    public void WaitForVideoReady(Action onReady)
    {
        StartCoroutine(waitForVideoReady(onReady));
    }

    IEnumerator waitForVideoReady(Action onReady)
    {
        // If the video never loads, for example because loadVideo was never called, this loops
        // forever and onReady never runs.
        while (!VideoIsReady)
        {
            yield return null;
        }
        onReady();
    }

    public void ShowRewordVideo(Action<ResultState> onResult)
    {
        if (!VideoIsReady)
        {
            onResult(ResultState.Failed);
            return;
        }

        var video = RewardBasedVideoAd.Instance;
        // Both handlers share isRewarded. Whatever the rewarded event has set by the time the ad
        // closes decides between Complete and Skipped.
        bool isRewarded = false;
        EventHandler<Reward> rewarded = (sender, reward) => isRewarded = true;
        EventHandler<EventArgs> closed = null;
        closed = (sender, args) =>
        {
            // Both handlers are removed from the shared video so that a later show does not call
            // this onResult again.
            video.OnAdRewarded -= rewarded;
            video.OnAdClosed -= closed;
            onResult(isRewarded ? ResultState.Complete : ResultState.Skipped);
        };
        video.OnAdRewarded += rewarded;
        video.OnAdClosed += closed;
        video.Show();
    }
}
