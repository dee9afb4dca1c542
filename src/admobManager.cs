/*
 * Keeps one AdMob interstitial across scenes. loadInterstitial replaces any previous ad with a new
 * one and requests it. showInterstitial shows a loaded ad or reports fail at once, and closing the
 * ad reports closed, both through admobEvent.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public enum admob_type
{
    SCRREN,
}

public enum admob_state
{
    closed,
    fail,
}

/// <summary>
/// Interstitial of AdMob. Kept across scene loads.
/// </summary>
public class admobManager : MonoBehaviour
{
    static readonly string INTERSTITIAL_ID = "ca-app-pub-3940256099942544/1033173712";

    public static admobManager instance;

    public AdmobEvent admobEvent = new AdmobEvent();

    InterstitialAd interstitial;

    void Awake()
    {
        // Any later copy destroys its whole GameObject, so the first instance is the one that is
        // kept.
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void loadInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(INTERSTITIAL_ID);
        interstitial.OnAdClosed += (sender, args) => admobEvent.Invoke(admob_type.SCRREN, admob_state.closed);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public bool isLoadedIntersticial()
    {
        // This is false before the first loadInterstitial call and while the ad is still loading.
        return interstitial != null && interstitial.IsLoaded();
    }

    public void showInterstitial()
    {
        if (!isLoadedIntersticial())
        {
            admobEvent.Invoke(admob_type.SCRREN, admob_state.fail);
            return;
        }
        interstitial.Show();
    }
}
