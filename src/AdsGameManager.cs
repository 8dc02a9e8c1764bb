/*
 * Picks an ad network for each request: AdMob is tried first, Unity Ads second, and the failure
 * callback runs here only when neither has an ad ready. Instance is assigned in every Awake, so
 * callers reach the last awakened copy.
 */
using UnityEngine;

public class AdsGameManager : MonoBehaviour
{
    public static AdsGameManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowVideoReward(MyTween.CallBack onReward, MyTween.CallBack onFailed)
    {
        if (AdMobAds.Instance.IsVideoReady())
        {
            // Only onReward is handed to AdMob; onFailed is not passed on this path.
            AdMobAds.Instance.ShowVideo(onReward.Invoke);
            return;
        }

        if (UnityAds.IsVideoReady(UnityAds.PlacementIdRewardedVideo))
        {
            UnityAds.Instance.ShowVideo(UnityAds.PlacementIdRewardedVideo,
                onReward.Invoke,
                onFailed.Invoke,
                onFailed.Invoke);
            return;
        }
        
        onFailed();
    }
    
    public void ShowInterstitial(MyTween.CallBack onCompleted, MyTween.CallBack onFailed)
    {
        if (AdMobAds.Instance.IsReadyInterstitial())
        {
            AdMobAds.Instance.ShowInterstitial(onCompleted.Invoke);
            return;
        }

        if (UnityAds.IsVideoReady(UnityAds.PlacementIdVideo))
        {
            // The empty lambdas ignore skip and failure results once this video starts, so
            // onCompleted is the only callback that can fire.
            UnityAds.Instance.ShowVideo(UnityAds.PlacementIdVideo,
                onCompleted.Invoke, 
                () => { },
                () => { });
            return;
        }
        
        onFailed();
    }

    public bool IsReadyVideoReward()
    {
        if (AdMobAds.Instance.IsVideoReady())
        {
            return true;
        }

        if (UnityAds.IsVideoReady(UnityAds.PlacementIdRewardedVideo))
        {
            return true;
        }

        return false;
    }
}
