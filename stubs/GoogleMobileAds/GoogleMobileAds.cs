// Stand-in for the AdMob SDK (GoogleMobileAds.Api): a plain ad service that loads, shows and closes ads on game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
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
        public string Type { get; set; }
        public double Amount { get; set; }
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
            Debug.Log("AdMob interstitial shown: " + adUnitId);
            AdService.After(AdService.SHOW_SECONDS, () =>
            {
                Debug.Log("AdMob interstitial closed: " + adUnitId);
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
            Debug.Log("AdMob reward video shown: " + adUnitId);
            AdService.After(AdService.SHOW_SECONDS, () =>
            {
                Debug.Log("AdMob reward video closed: " + adUnitId);
                if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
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
        readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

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
            Current.pending.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
        }

        void Update()
        {
            for (int i = 0; i < pending.Count; i++)
            {
                if (Time.time < pending[i].Key) continue;
                var action = pending[i].Value;
                pending.RemoveAt(i--);
                action();
            }
        }
    }
}
