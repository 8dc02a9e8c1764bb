/*
 * Runs the home menu. Awake hides the play button and both button groups; Start grows the play
 * button, then slides each group in from its off-screen target back to its layout position. Start
 * also sums every level's score into the total label and may open the rate popup. Each button
 * handler plays the shared press animation and acts in its callback. StartLoadGameScene reverses
 * the entrance before it loads the game scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomeControl : MonoBehaviour
{
    public static HomeControl Instance;
    public Image btnPlay;
    public Image bgGroupLeft;
    public Image bgGroupRight;
    public Image btnSound;
    public Image btnMusic;
    public Image btnExit;
    public Image btnLeaderBoard;
    public Image btnShop;
    public Image btnRate;
    public GameObject targetGroupLeft;
    public GameObject targetGroupRight;
    public GameObject bgTotalScore;
    public Text txtTotalScore;
    private int totalScore;
    void Awake()
    {
        Instance = this;
        // Zero scale and inactive groups keep the menu empty until Start's tweens bring it in.
        RectTransform _buttonPlay = btnPlay.GetComponent<RectTransform>();
        _buttonPlay.localScale = Vector3.zero;
        bgGroupLeft.gameObject.SetActive(false);
        bgGroupRight.gameObject.SetActive(false);
    }
    void Start()
    {
        btnPlay.GetComponent<RectTransform>().DOScale(Vector3.one, 0.2f).SetDelay(0.2f).OnComplete(delegate ()
        {
            DOTweenAnimation animationPlay = btnPlay.GetComponent<DOTweenAnimation>();
            animationPlay.delay = 0.2f;
            animationPlay.DORestart();
            // Remember the layout position, jump to the target, then tween back so the group
            // slides in; the right group does the same 0.1 s later.
            Vector2 vector2Right = bgGroupLeft.gameObject.transform.position;
            bgGroupLeft.gameObject.transform.position = targetGroupLeft.transform.position;
            bgGroupLeft.gameObject.SetActive(true);
            bgGroupLeft.gameObject.transform.DOMove(vector2Right, 0.3f);
            vector2Right = bgGroupRight.gameObject.transform.position;
            bgGroupRight.gameObject.transform.position = targetGroupRight.transform.position;
            bgGroupRight.gameObject.SetActive(true);
            bgGroupRight.gameObject.transform.DOMove(vector2Right, 0.3f).SetDelay(0.1f);
        });
        UpdateTxtTotalScore();

        // Next(0, 4) returns 0 to 3, a one-in-four chance, and the popup also needs the rate flag
        // at 0 and an earlier launch. The count is read before it is set to 2, so the first launch
        // reads 0 and never shows it, while any later launch can.
        if (Utillib.Instance.random.Next(0, 4) == 0 && PlayerPrefs.GetInt("IsShowPopupRate", 0) == 0 && PlayerPrefs.GetInt("CountOpenGame", 0) > 1)
        {
            PopupControl.Instance.ShowPopup(TypePopup.RATE);
        }
        PlayerPrefs.SetInt("CountOpenGame", 2);
    }
    void Update()
    {
        // Checked every frame; on Android the back button arrives as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PopupControl.Instance.ShowPopup(TypePopup.EXIT);
        }
    }
    public void PlayClick(GameObject gameObject)
    {
        // Stops the play button's idle animation before the press animation runs on it.
        DOTweenAnimation animationPlay = btnPlay.GetComponent<DOTweenAnimation>();
        animationPlay.DOKill();
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
            // From level 25 on, the REPLAY popup appears instead of loading the game directly.
            if (GameConfig.Instance.LevelCurrent >= 25)
            {
                PopupControl.Instance.ShowPopup(TypePopup.REPLAY);
            }
            else
            {
                StartLoadGameScene();
            }
        });
    }
    private void UpdateTxtTotalScore()
    {
        // Reset first so repeated calls do not add onto the old sum; LeaderBoardClick submits this
        // total.
        totalScore = 0;
        for (int i = 0; i < GameConfig.Instance.levels.Length; i++)
        {
            totalScore += GameConfig.Instance.levels[i].Score;
        }
        txtTotalScore.text = "" + totalScore;
    }
    public void SoundClick(GameObject gameObject)
    {
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
            MediaControl.Instance.SoundClick();
        });
    }
    public void MusicClick(GameObject gameObject)
    {
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
            MediaControl.Instance.MusicClick();
        });
    }

    public void ShopClick(GameObject gameObject)
    {
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
            PopupControl.Instance.ShowPopup(TypePopup.SHOP);
        });
    }
    public void LeaderBoardClick(GameObject gameObject)
    {
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
            // The score is submitted and the board shown only in the first callback passed to
            // LogIn; the second callback is empty.
            LeaderboardManager.Instance.LogIn(delegate ()
            {
                LeaderboardManager.Instance.UpdateScoreToLeaderBorad(totalScore, "YOUR_LEADERBOARD_ID");
                LeaderboardManager.Instance.ShowLeaderBoard();
            }, delegate ()
            {
            });
        });
    }

    public void RateClick(GameObject gameObject)
    {
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
            // The store link is the configured base URL followed by the app's identifier.
            Application.OpenURL(GameConfig.Instance.LINK_BASE_GOOGLE_PLAY + Application.identifier);
        });
    }

    public void ExitClick(GameObject gameObject)
    {
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
            PopupControl.Instance.ShowPopup(TypePopup.EXIT);
        });
    }

    public void StartLoadGameScene()
    {
        bgTotalScore.SetActive(false);
        btnPlay.rectTransform.DOScale(Vector3.zero, 0.2f);
        // Killing the group tweens first stops a slide-in that is still running from competing
        // with the slide back out to the targets.
        bgGroupLeft.rectTransform.DOKill();
        bgGroupLeft.rectTransform.DOMove(targetGroupLeft.transform.position, 0.2f);
        bgGroupRight.rectTransform.DOKill();
        bgGroupRight.rectTransform.DOMove(targetGroupRight.transform.position, 0.2f);
        LoadScene.Instance.ShowLoadingBar();
        // The loading panel is hidden in the callback that StartScene receives.
        LoadScene.Instance.StartScene("GameScene", delegate ()
        {
            LoadScene.Instance.SetActivePanelLoading(false);
        });
    }
}
