// Stand-in for the AdMob SDK (GoogleMobileAds.Api): a plain ad service that loads, shows and closes ads on game time.
using System;
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            // This only logs here; the real SDK starts its ad services with this call.
            Debug.Log("AdMob initialized: " + appId);
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        bool destroyed;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            // Loading always succeeds after LOAD_SECONDS here, whereas the real SDK can fail to
            // load and report the failure through an event.
            AdService.After(AdService.LOAD_SECONDS, () => loaded = !destroyed);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            AdService.Show("interstitial", adUnitId, () =>
            {
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        string adUnitId;
        bool loaded;

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        // One per app: a fresh engine gets a fresh one.
        public static RewardBasedVideoAd Instance
        {
            get { return AdService.Current.rewardVideo; }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            AdService.After(AdService.LOAD_SECONDS, () => loaded = true);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            AdService.Show("reward video", adUnitId, () =>
            {
                // Every shown video is rewarded before it closes, so AdsManager never reports
                // Skipped here. The real SDK rewards only a video that was watched far enough.
                if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }

    // The SDK's own object: runs timed ad events on game time.
    class AdService : MonoBehaviour
    {
        public const float LOAD_SECONDS = 1f;
        public const float SHOW_SECONDS = 3f;

        static AdService current;
        internal readonly RewardBasedVideoAd rewardVideo = new RewardBasedVideoAd();

        public static AdService Current
        {
            get
            {
                if (current == null)
                {
                    var go = new GameObject("GoogleMobileAds");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(go);
                    current = go.AddComponent<AdService>();
                }
                return current;
            }
        }

        public static void After(float seconds, Action action)
        {
            Current.StartCoroutine(Wait(seconds, action));
        }

        static IEnumerator Wait(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        // Logs the ad on screen, then closes it after SHOW_SECONDS.
        public static void Show(string kind, string adUnitId, Action closed)
        {
            Debug.Log("AdMob " + kind + " shown: " + adUnitId);
            After(SHOW_SECONDS, () =>
            {
                Debug.Log("AdMob " + kind + " closed: " + adUnitId);
                closed();
            });
        }
    }
}
