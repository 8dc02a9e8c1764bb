/*
 * Wraps Unity Ads. Start initializes the SDK, and ShowVideo checks readiness and stores the
 * caller's three callbacks. HandleShowResult later routes the SDK's result to one of them. Only
 * one instance, chosen by the Ads tag, survives scene loads.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{

    public static UnityAds Instance;
    public string gameId;
    private const string Tag = "UnityAds";

    public const string PlacementIdRewardedVideo = "rewardedVideo";
    public const string PlacementIdVideo = "video";
    
    public MyTween.CallBack videoSkip;
    public MyTween.CallBack showVideoCompleted;
    public MyTween.CallBack showVideoFailed;

    private void Awake()
    {
        GameObject[] gameObj = GameObject.FindGameObjectsWithTag("Ads");
        // The search includes this object, so a count above one means another tagged instance
        // already exists and this copy is destroyed.
        if (gameObj.Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
    }

    void Start()
    {
        LoadVideo();
    }

    private void LoadVideo()
    {
        if (Advertisement.isSupported)
        {
            // The second argument turns on test mode.
            Advertisement.Initialize(gameId, true);
        }
        else
        {
            DEBUG.LogError(Tag, "LoadVideo : Unity Ads not support");
        }
    }

    public void ShowVideo(string placementId, MyTween.CallBack showVideoCompletedParam, MyTween.CallBack videoSkipParam, MyTween.CallBack showVideoFailedParam)
    {
        if (!Advertisement.IsReady(placementId))
        {
            DEBUG.Log(Tag, "ShowVideo Failed");
            if (showVideoFailedParam != null)
            {
                showVideoFailedParam();
            }

            return;
        }

        int removeAds = PlayerPrefs.GetInt("remove_ads", Utillib.FALSE);
        // The remove_ads flag blocks only the plain video placement; rewarded videos still play.
        if (removeAds == Utillib.TRUE && placementId.Equals(PlacementIdVideo))
        {
            DEBUG.Log(Tag, "ShowVideo Failed : removeAds = " + removeAds);
            if (showVideoFailedParam != null)
            {
                showVideoFailedParam();
            }

            return;
        }
        
        // The callbacks are kept in fields because the result arrives later through
        // HandleShowResult; a new ShowVideo before then replaces them.
        videoSkip = videoSkipParam;
        showVideoCompleted = showVideoCompletedParam;
        showVideoFailed = showVideoFailedParam;
        
        ShowOptions options = new ShowOptions {resultCallback = HandleShowResult};
        Advertisement.Show(placementId, options);
    }

    void HandleShowResult(ShowResult result)
    {
        // Each ShowResult value calls at most one stored callback, and a null callback is skipped.
        if (result == ShowResult.Finished)
        {
            DEBUG.Log(Tag, "Video completed - Offer a reward to the player");
            if (showVideoCompleted != null)
            {
                showVideoCompleted();
            }
        }
        else if (result == ShowResult.Skipped)
        {
            DEBUG.LogWarning(Tag, "Video was skipped - Do NOT reward the player");
            if (videoSkip != null)
            {
                videoSkip();
            }
        }
        else if (result == ShowResult.Failed)
        {
            DEBUG.LogError(Tag, "Video failed to show");
            if (showVideoFailed != null)
            {
                showVideoFailed();
            }
        }
    }



    public static bool IsVideoReady(string withId)
    {
        // This is static, so callers can check readiness even before Instance is set.
        if (Advertisement.IsReady(withId))
        {
            return true;
        }

        return false;
    }
}
