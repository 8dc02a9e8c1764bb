/*
 * Signs the player in to Google Play Games through Unity's Social API, then opens the leaderboard
 * UI or reports scores. Start activates the platform before any login. A successful login sets
 * isLogin and stores a flag in PlayerPrefs, so later launches sign in automatically even when
 * isLoginWhenStart is off.
 */
using GooglePlayGames;
using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager Instance; 
    private const string TAG = "LeaderboardManager";
    [SerializeField] private bool isLoginWhenStart = true;

    private bool isLogin;
    private const string KEY_IS_LOGIN_LEADER_BOARD = "KEY_IS_LOGIN_LEADER_BOARD";

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        
        // With isLoginWhenStart left at its default of true, the stored flag is never consulted;
        // it matters only when the field is unchecked.
        if (isLoginWhenStart || PlayerPrefs.GetInt(KEY_IS_LOGIN_LEADER_BOARD, Utillib.FALSE) == Utillib.TRUE)
        {
            LogIn();
        }
    }

    public void LogIn(MyTween.CallBack onSuccess = null, MyTween.CallBack onFailed = null)
    {
        DEBUG.Log(TAG, "Call Login");
        DEBUG.Log(TAG, "CallBack onSuccess = " + onSuccess);
        DEBUG.Log(TAG, "CallBack onFailed = " + onFailed);
        // In the macOS editor no authentication is attempted and onFailed runs at once.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            if (onFailed != null)
            {
                onFailed();
            }

            return;
        }

        // Authenticate reports back asynchronously, so isLogin and the saved flag change only when
        // this callback arrives.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                DEBUG.Log(TAG, "Login Success");
                isLogin = true;
                PlayerPrefs.SetInt(KEY_IS_LOGIN_LEADER_BOARD, Utillib.TRUE);
                PlayerPrefs.Save();

                if (onSuccess != null)
                {
                    onSuccess();
                }
            }
            else
            {
                DEBUG.Log(TAG, "Login failed");
                if (onFailed != null)
                {
                    onFailed();
                }
            }
        });
    }

    public void ShowLeaderBoard()
    {
        // When not signed in, this starts a login instead, and the leaderboard does not open after
        // that login succeeds.
        if (isLogin)
        {
            ((PlayGamesPlatform) Social.Active).ShowLeaderboardUI();
        }
        else
        {
            LogIn();
        }
    }

    public void UpdateScoreToLeaderBorad(int score, string leaderboardId)
    {
        // This checks the platform's own authenticated state, not isLogin.
        if (!Social.localUser.authenticated)
        {
            DEBUG.Log(TAG,
                "UpdateScoreToLeaderBorad Failed Social.localUser.authenticated = false (Not login)");
            return;
        }

        string str = "with score = " + score + " \t leaderboardId = " + leaderboardId;
        Social.ReportScore(score, leaderboardId, (success) =>
        {
            if (success)
            {
                DEBUG.Log(TAG, " UpdateScoreToLeaderBorad update score success " + str);
                return;
            }

            DEBUG.Log(TAG, "UpdateScoreToLeaderBorad update score failed " + str);
        });
    }

    public void OnLogOut()
    {
        ((PlayGamesPlatform) Social.Active).SignOut();
    }
}
