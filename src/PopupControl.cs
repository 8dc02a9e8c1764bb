/*
 * Opens and closes the popup objects of the home and game scenes and runs the clicks of their
 * buttons. ShowPopup and the other Show methods activate a popup through ShowHide or
 * ShowHideContinueGetMoreBooster, and each of these plays its own sound before changing the
 * object. Every click handler runs its action only as the completion callback of
 * MyTween.AnimButtonClickScaleUpToDown on the clicked object. The continue and get-more-booster
 * popups store the callbacks or booster type given when they are shown, and their buttons read
 * them later, so a show must come before its buttons are used. Scene changes go through
 * LoadScene.Instance, which shows the loading panel and hides it again in StartScene's callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows and hides the popups of the home and game screens and runs their buttons. Each popup is
/// hidden in the scene until shown; each button plays the click animation before it acts.
/// </summary>
public class PopupControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to the PopupControl of the scene now
    /// loaded and is null while none is alive.
    /// </summary>
    public static PopupControl Instance;

    [Header("GAME")]
    public Popup.Win popupWin;
    public GameObject popupFailed;
    public GameObject popupPause;
    public GameObject popupContinue;
    public GameObject popupTarget;
    public Text txtTargetLevel;
    public Text txtTargetScore;
    public GameObject popupGetMoreBooster;
    public GameObject popupWinAll;
    [Header("HOME")]
    public GameObject popupRate;
    public GameObject popupExit;
    public GameObject popupReplay;
    public Popup.ShopManager popupShop;
    public Popup.BuySuccess buySuccess;

    /// <summary>
    /// Set by ShowPopupContinue and read by ContinueClick and NoContinueClick; a second show
    /// overwrites them, so only the last pair of callbacks is used.
    /// </summary>
    private MyTween.CallBack _onContinue;
    private MyTween.CallBack _onCancelContinue;
    /// <summary>
    /// Set by ShowPopupGetMoreBooster; WatchVideoGetMoreBoosterClick reads it only when the reward
    /// callback runs, so it picks the booster type of the latest show.
    /// </summary>
    private Database.TypeBooster _typeBoosterGetMore;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// star and score are used only by the WIN case. Every TypePopup value has its own case here.
    /// </summary>
    public void ShowPopup(TypePopup type, int star = 0, int score = 0)
    {
        switch (type)
        {
            case TypePopup.WIN:
                EffectsSound.Instance.Win();
                // The win popup is prepared while still hidden, and StartAnimWin runs only after
                // ShowHide has made it active. EffectsSound.Win plays first, then ShowHide adds
                // the popup sound.
                popupWin.InitForShow();
                popupWin.InitTextButton();
                ShowHide(popupWin.gameObject, true);
                popupWin.StartAnimWin(star, score);
                break;
            case TypePopup.FAILED:
                EffectsSound.Instance.GameOver();
                ShowHide(popupFailed, true);
                break;
            case TypePopup.PAUSE:
                // Pausing stops the countdown and locks clicks on tiles. ResumeClick undoes both
                // steps, and only that handler does.
                GameUIControl.Instance.PauseCountDownTime();
                EventControl.isLockedClickOnItem = true;
                ShowHide(popupPause, true);
                break;
            case TypePopup.RATE:
                ShowHide(popupRate, true);
                break;
            case TypePopup.EXIT:
                ShowHide(popupExit, true);
                break;
            case TypePopup.REPLAY:
                ShowHide(popupReplay, true);
                break;
            case TypePopup.SHOP:
                popupShop.InitForShow();
                ShowHide(popupShop.gameObject, true);
                break;
        }
    }

    /// <summary>
    /// The popup sound plays on hide as well as on show.
    /// </summary>
    private void ShowHide(GameObject popup, bool isShow)
    {
        EffectsSound.Instance.ShowHidePopup();
        popup.SetActive(isShow);
    }

    /// <summary>
    /// Same as ShowHide but with the sound kept for the continue and get-more-booster popups.
    /// </summary>
    private void ShowHideContinueGetMoreBooster(GameObject popup, bool isShow)
    {
        EffectsSound.Instance.ShowHide_Continue_GetMoreBooster();
        popup.SetActive(isShow);
    }

    /// <summary>
    /// The level's target, its best score by default, stays 1.5 s; onCompleted runs once it is
    /// hidden.
    /// </summary>
    public void ShowTarget(MyTween.CallBack onCompleted)
    {
        txtTargetLevel.text = "Level " + GameConfig.Instance.LevelCurrent;
        txtTargetScore.text = "" + GameConfig.Instance.GetLevelDataCurrent().GetBestScoreDefault();
        ShowHide(popupTarget, true);
        // The coroutine is started on this behaviour, so it stops if this object is destroyed
        // before the 1.5 s pass. In that case the target is never hidden and onCompleted never
        // runs. onCompleted is called without a null check, so it must be given.
        StartCoroutine(Utillib.Instance.WaitSecond(1.5f, () =>
        {
            ShowHide(popupTarget, false);
            onCompleted();
        }));
    }

    public void ShowPopupContinue(MyTween.CallBack onContinue, MyTween.CallBack onCancel)
    {
        _onContinue = onContinue;
        _onCancelContinue = onCancel;
        ShowHideContinueGetMoreBooster(popupContinue, true);
    }

    public void ShowPopupGetMoreBooster(Database.TypeBooster type)
    {
        _typeBoosterGetMore = type;
        ShowHideContinueGetMoreBooster(popupGetMoreBooster, true);
    }

    public void ShowWinAll()
    {
        ShowHide(popupWinAll, true);
    }

    public void BackMenu()
    {
        StartLoadScene("HomeScene");
    }

    public void StartNewGame()
    {
        StartLoadScene("GameScene");
    }

    /// <summary>
    /// The loading bar and panel are shown before StartScene begins. The callback is the only place
    /// the panel is turned off again.
    /// </summary>
    private void StartLoadScene(string nameScene)
    {
        LoadScene.Instance.ShowLoadingBar();
        LoadScene.Instance.SetActivePanelLoading(true);
        LoadScene.Instance.StartScene(nameScene, delegate ()
        {
            LoadScene.Instance.SetActivePanelLoading(false);
        });
    }

    // Menu of the failed, pause and all-levels popups; Replay of the failed and pause popups
    public void MenuClick(GameObject item)
    {
        // BackMenu and StartNewGame run only after the click animation ends, not at the moment of
        // the click.
        MyTween.AnimButtonClickScaleUpToDown(item, BackMenu);
    }

    public void ReplayClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, StartNewGame);
    }

    public void ResumeClick(GameObject item)
    {
        // Undoes the PAUSE case of ShowPopup: the popup closes, the countdown resumes and tiles
        // can be clicked again.
        MyTween.AnimButtonClickScaleUpToDown(item, () =>
        {
            ShowHide(popupPause, false);
            GameUIControl.Instance.ResumeCountDownTime();
            EventControl.isLockedClickOnItem = false;
        });
    }

    public void ContinueClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, () =>
        {
            // The popup is hidden before the video starts. AdsGameManager gets the two callbacks
            // that ShowPopupContinue stored.
            ShowHideContinueGetMoreBooster(popupContinue, false);
            AdsGameManager.Instance.ShowVideoReward(_onContinue, _onCancelContinue);
        });
    }

    public void NoContinueClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, () =>
        {
            ShowHideContinueGetMoreBooster(popupContinue, false);
            // Calls the stored cancel callback directly. If ShowPopupContinue has not run on this
            // instance, the field is null and the call throws.
            _onCancelContinue();
        });
    }

    public void WatchVideoGetMoreBoosterClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, () =>
        {
            // Only the first callback adds a booster, one of the stored type. The second callback
            // just closes the popup, so the player gets nothing.
            AdsGameManager.Instance.ShowVideoReward(() =>
            {
                // A booster type that is not listed adds nothing, but the sound, the text update
                // and the closing below still run.
                switch (_typeBoosterGetMore)
                {
                    case Database.TypeBooster.SUGGEST:
                        Database.Instance.SuggestCount += 1;
                        break;
                    case Database.TypeBooster.SWAP:
                        Database.Instance.SwapCount += 1;
                        break;
                    case Database.TypeBooster.TIME:
                        Database.Instance.TimeCount += 1;
                        break;
                }
                EffectsSound.Instance.ReceiveBooster();
                // Refreshes the booster counts on screen after the Database change above.
                GameUIControl.Instance.UpdateTextBooster();
                ShowHideContinueGetMoreBooster(popupGetMoreBooster, false);
            }, () =>
            {
                ShowHideContinueGetMoreBooster(popupGetMoreBooster, false);
            });
        });
    }

    public void CloseGetMoreBoosterClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, () => ShowHideContinueGetMoreBooster(popupGetMoreBooster, false));
    }

    public void RateClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, () =>
        {
            // HomeControl offers the rate popup only while this is 0.
            PlayerPrefs.SetInt("IsShowPopupRate", 1);
            // The link is the configured base followed by the app identifier. Under Host.Start,
            // that identifier is the one Host sets.
            Application.OpenURL(GameConfig.Instance.LINK_BASE_GOOGLE_PLAY + Application.identifier);
            ShowHide(popupRate, false);
        });
    }

    public void LaterRateClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, () => ShowHide(popupRate, false));
    }

    public void YesExitClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, Application.Quit);
    }

    public void NoExitClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, () => ShowHide(popupExit, false));
    }

    /// <summary>
    /// All levels are won: the game starts again from level 1.
    /// </summary>
    public void ReplayAllLevelClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, () =>
        {
            // Resets both the saved LEVEL key and GameConfig's value in memory, so the next game
            // scene starts at level 1 either way.
            PlayerPrefs.SetInt("LEVEL", 1);
            GameConfig.Instance.LevelCurrent = 1;
            ShowHide(popupReplay, false);
            HomeControl.Instance.StartLoadGameScene();
        });
    }

    public void CloseReplayClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, () => ShowHide(popupReplay, false));
    }

    public void CloseShopClick(GameObject item)
    {
        MyTween.AnimButtonClickScaleUpToDown(item, () => ShowHide(popupShop.gameObject, false));
    }

    private void OnDestroy()
    {
        // Clears Instance so that a destroyed PopupControl is not reached through it after a scene
        // change.
        Instance = null;
    }
}
