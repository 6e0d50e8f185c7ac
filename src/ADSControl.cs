using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Banner, interstitial and rewarded video through Google Mobile Ads. Callers create a new instance for each
/// call, so the ads and the pending callbacks are static. The remove-ads purchase stops the banner and the
/// interstitial, not the rewarded video that the player asks for.
/// </summary>
public class ADSControl
{
    const string BannerID = "BANNER_AD_UNIT_ID";
    const string InterstitialID = "INTERSTITIAL_AD_UNIT_ID";
    const string VideoID = "REWARDED_VIDEO_AD_UNIT_ID";

    static BannerView Banner;
    static InterstitialAd Interstitial;
    static UnityAction<bool> OnInterstitialDone;
    static UnityAction<bool> OnVideoDone;
    static bool VideoEventsSet, VideoLoading, VideoRewarded;

    static bool AdsRemoved => PlayerPrefs.GetInt(PlayerPrefsConst.pp_REMOVE_ADS) == PlayerPrefsConst.pp_REMOVE_ADS_VALUE;

    public void AdsBanner(bool show)
    {
        if (show && !AdsRemoved)
        {
            if (Banner == null)
            {
                Banner = new BannerView(BannerID, AdSize.Banner, AdPosition.Bottom);
                Banner.LoadAd(new AdRequest.Builder().Build());
            }
            Banner.Show();
        }
        else if (Banner != null)
        {
            Banner.Hide();
        }
    }

    /// <summary>
    /// done(true) once the interstitial was shown and closed; done(false) at once when there is none ready.
    /// </summary>
    public void ShowInter(UnityAction<bool> done)
    {
        if (AdsRemoved)
        {
            done(false);
            return;
        }
        if (Interstitial == null)
        {
            LoadInterstitial();
        }
        if (Interstitial != null && Interstitial.IsLoaded())
        {
            OnInterstitialDone = done;
            Interstitial.Show();
        }
        else
        {
            done(false);
        }
    }

    /// <summary>
    /// done(true) when the player watched the video to its reward; done(false) when none is ready or it was skipped.
    /// </summary>
    public void ShowVideo(UnityAction<bool> done)
    {
        RewardBasedVideoAd video = RewardBasedVideoAd.Instance;
        if (!VideoEventsSet)
        {
            VideoEventsSet = true;
            video.OnAdLoaded += (sender, args) => VideoLoading = false;
            video.OnAdFailedToLoad += (sender, args) =>
            {
                VideoLoading = false;
                Debug.LogWarning("Rewarded video failed to load: " + args.Message);
            };
            video.OnAdRewarded += (sender, reward) => VideoRewarded = true;
            video.OnAdClosed += (sender, args) =>
            {
                UnityAction<bool> callback = OnVideoDone;
                OnVideoDone = null;
                LoadVideo();
                callback?.Invoke(VideoRewarded);
            };
        }
        if (!video.IsLoaded())
        {
            LoadVideo();
        }
        if (video.IsLoaded())
        {
            OnVideoDone = done;
            VideoRewarded = false;
            video.Show();
        }
        else
        {
            done(false);
        }
    }

    static void LoadInterstitial()
    {
        InterstitialAd ad = new InterstitialAd(InterstitialID);
        Interstitial = ad;
        ad.OnAdFailedToLoad += (sender, args) =>
        {
            Debug.LogWarning("Interstitial failed to load: " + args.Message);
            if (Interstitial == ad)
            {
                Interstitial = null;
            }
        };
        ad.OnAdClosed += (sender, args) =>
        {
            ad.Destroy();
            LoadInterstitial();
            UnityAction<bool> callback = OnInterstitialDone;
            OnInterstitialDone = null;
            callback?.Invoke(true);
        };
        ad.LoadAd(new AdRequest.Builder().Build());
    }

    static void LoadVideo()
    {
        if (VideoLoading || RewardBasedVideoAd.Instance.IsLoaded())
        {
            return;
        }
        VideoLoading = true;
        RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), VideoID);
    }
}
