using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// AdMob's interstitial and rewarded video. Each is requested at start and again after it closes,
/// so one is loaded for the next show.
/// </summary>
public class AdMobAds : MonoBehaviour
{
    public static AdMobAds Instance;

    private InterstitialAd interstitial;
    private RewardedAd rewardedAd;

    public MyTween.CallBack interstitialClosed;
    public MyTween.CallBack videoReward;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        RequestInterstitial();
        RequestVideo();
    }

    private void RequestInterstitial()
    {
        interstitial = new InterstitialAd(KeyTestAdMob.interstitial);
        interstitial.OnAdClosed += (sender, args) =>
        {
            RequestInterstitial();
            if (interstitialClosed != null)
            {
                interstitialClosed();
            }
        };
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    private void RequestVideo()
    {
        rewardedAd = new RewardedAd(KeyTestAdMob.video);
        rewardedAd.OnUserEarnedReward += (sender, reward) =>
        {
            if (videoReward != null)
            {
                videoReward();
            }
        };
        rewardedAd.OnAdClosed += (sender, args) =>
        {
            RequestVideo();
        };
        rewardedAd.LoadAd(new AdRequest.Builder().Build());
    }

    public bool IsVideoReady()
    {
        return rewardedAd.IsLoaded();
    }

    /// <summary>
    /// onReward runs only when the reward is earned; the last call's callback is the one used.
    /// </summary>
    public void ShowVideo(MyTween.CallBack onReward)
    {
        videoReward = onReward;
        rewardedAd.Show();
    }

    public bool IsReadyInterstitial()
    {
        return interstitial.IsLoaded();
    }

    public void ShowInterstitial(MyTween.CallBack onClosed)
    {
        int removeAds = PlayerPrefs.GetInt("remove_ads", Utillib.FALSE);
        // Remove-ads skips the interstitial; onClosed still runs so the caller goes on.
        if (removeAds == Utillib.TRUE)
        {
            DEBUG.Log("AdMobAds", "ShowInterstitial Skipped : removeAds = " + removeAds);
            if (onClosed != null)
            {
                onClosed();
            }

            return;
        }

        interstitialClosed = onClosed;
        interstitial.Show();
    }
}
