/*
 * Drives the in-game HUD: level and score labels, four booster buttons, the countdown bar with its
 * star markers, the best-score icon and the night-mode overlay. The countdown is a fill tween on
 * timeProgressBar tagged "TIME". StartCountDownTime, StartCountDownTimeForContinue and AddFullTime
 * each kill the running tween and start their own, and on every update they pass the fill to
 * GameControl.CalculatorStar and hide or restore the matching star through isRemove. _saveTime is
 * set by StartCountDownTime and is the full length the other two measure against, so
 * StartCountDownTime must run first.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class GameUIControl : MonoBehaviour
{
    public static GameUIControl Instance;
    public Text txtLevel;
    public Text txtScore;
    public Image iconBestScore;
    float minBestScore;
    public Image btnPause;
    public Image bgGroupRight;
    public Image btnSearch;
    public Image btnTime;
    public Image btnTrash;
    public Image btnSwap;
    public Color colorAlert;
    public Color colorDefault;
    public Color colorDefaultNightMode;
    public Image timeProgressBar;
    public Image[] starOnProgressBar;
    /// <summary>
    /// One flag per star marker, set once that star has been blown up and faded out, so the removal
    /// plays only once and a refill knows which stars to bring back.
    /// </summary>
    bool[] isRemove;
    public Text txtCountTime;
    public DOTweenAnimation animVibratoTextCountTime;
    [Space]
    [Header("BOOSTER")]
    public Text txtCountSuggest;
    public Text txtCountSwap;
    public Text txtTime;
    public Text txtTrash;
    public Image iconAddSearch;
    public Image iconAddSwap;
    public Image iconAddTime;
    [Space]
    public Toggle brightness;
    public Image background;
    /// <summary>
    /// Full countdown length in seconds from the last StartCountDownTime; AddFullTime restarts with
    /// it and the continue path scales the bar against it.
    /// </summary>
    private int _saveTime;
    private bool _isRunFullTime;
    private bool isShowIconBestScore;
    private bool isFirstPlaySoundNightModeClick;

    void Awake()
    {
        Instance = this;
        isRemove = new bool[starOnProgressBar.Length];
        for (int i = 0; i < isRemove.Length; i++)
        {
            isRemove[i] = false;
        }
        // If the stored score already reaches the default best score, the icon is flagged as shown
        // and keeps its current active state, so ShowIconBestScore never replays its entrance;
        // otherwise the icon starts hidden.
        if (GameConfig.Instance.GetLevelDataCurrent().Score >= GameConfig.Instance.GetLevelDataCurrent().GetBestScoreDefault())
        {
            isShowIconBestScore = true;
        }
        else
        {
            iconBestScore.gameObject.SetActive(false);
        }
        brightness.onValueChanged.AddListener((b) =>
        {
            BrightnessChange();
        });
        // isOn is set after the listener is attached, so a change of state runs BrightnessChange,
        // which saves and applies the look; with no saved key the toggle is forced off.
        if (!PlayerPrefs.HasKey("NIGHT_MODE"))
        {
            brightness.isOn = false;
        }
        else
        {
            brightness.isOn = PlayerPrefs.GetInt("NIGHT_MODE", 1) == 1 ? true : false;
        }
    }
    void Start()
    {
        txtLevel.text = "Level " + GameConfig.Instance.LevelCurrent;
        txtScore.text = "0";
        UpdateTextBooster();
        // UpdateTextScore shows the best-score icon only when the running score is strictly above
        // this value.
        minBestScore = GameConfig.Instance.GetLevelDataCurrent().GetBestScoreDefault();
        // With amount and startAmount both 1, ShowTime prints the whole level time before any
        // countdown, e.g. 90 s shows "01:30".
        ShowTime(GameConfig.Instance.GetLevelDataCurrent().time, 1, 1);
    }
    public void UpdateTextBooster()
    {
        // For suggest, swap and time, a zero count blanks the label and hides the add icon; trash
        // instead shows "+" and has no icon to toggle.
        txtCountSuggest.text = "" + Database.Instance.SuggestCount;
        if (Database.Instance.SuggestCount == 0)
        {
            txtCountSuggest.text = "";
            iconAddSearch.gameObject.SetActive(false);
        }
        else
        {
            iconAddSearch.gameObject.SetActive(true);
        }
        txtCountSwap.text = "" + Database.Instance.SwapCount;
        if (Database.Instance.SwapCount == 0)
        {
            txtCountSwap.text = "";
            iconAddSwap.gameObject.SetActive(false);
        }
        else
        {
            iconAddSwap.gameObject.SetActive(true);
        }
        txtTime.text = "" + Database.Instance.TimeCount;
        if (Database.Instance.TimeCount == 0)
        {
            txtTime.text = "";
            iconAddTime.gameObject.SetActive(false);
        }
        else
        {
            iconAddTime.gameObject.SetActive(true);
        }
        txtTrash.text = "" + Database.Instance.TrashCount;
        if (Database.Instance.TrashCount == 0)
        {
            txtTrash.text = "+";
        }
        AnimBooster();
    }
    /// <summary>
    /// Each button grows to 1.1 and back over 0.4 s, started 0.1 s apart in the order search, swap,
    /// time, trash, giving a wave across the row.
    /// </summary>
    public void AnimBooster()
    {
        btnSearch.transform.DOScale(1.1f, 0.2f).OnComplete(delegate ()
        {
            btnSearch.transform.DOScale(1, 0.2f);
        });
        btnSwap.transform.DOScale(1.1f, 0.2f).SetDelay(0.1f).OnComplete(delegate ()
        {
            btnSwap.transform.DOScale(1, 0.2f);
        });
        btnTime.transform.DOScale(1.1f, 0.2f).SetDelay(0.2f).OnComplete(delegate ()
        {
            btnTime.transform.DOScale(1, 0.2f);
        });
        btnTrash.transform.DOScale(1.1f, 0.2f).SetDelay(0.3f).OnComplete(delegate ()
        {
            btnTrash.transform.DOScale(1, 0.2f);
        });
    }
    public void PauseClick(GameObject gameObject)
    {
        // Pausing is refused once the round is won or lost; otherwise the popup opens only after
        // the press animation ends.
        if (GameControl.Instance.IsWin || GameControl.Instance.IsGameOver)
        {
            return;
        }
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
            PopupControl.Instance.ShowPopup(TypePopup.PAUSE);
        });
    }
    public void SearchClick(GameObject gameObject)
    {
        // Set during AddFullTime's refill, so no booster can start while the bar is refilling.
        if (EventControl.isLockedClickOnGameUIControl)
        {
            return;
        }
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
            if (Database.Instance.SuggestCount > 0)
            {
                // The charge is spent in the callback passed to pair.Clear, so the suggestion
                // appears only after the current selection has been cleared.
                GameControl.Instance.pair.Clear(delegate ()
                {
                    Database.Instance.SuggestCount--;
                    UpdateTextBooster();
                    GameControl.Instance.ShowSuggest();
                });
            }
            else
            {
                PopupControl.Instance.ShowPopupGetMoreBooster(Database.TypeBooster.SUGGEST);
            }
        });
    }
    public void TimeClick(GameObject gameObject)
    {
        if (EventControl.isLockedClickOnGameUIControl)
        {
            return;
        }
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
            if (Database.Instance.TimeCount > 0)
            {
                // No selection is cleared here; the charge is spent at once and the bar refilled.
                Database.Instance.TimeCount--;
                UpdateTextBooster();
                AddFullTime();
            }
            else
            {
                PopupControl.Instance.ShowPopupGetMoreBooster(Database.TypeBooster.TIME);
            }
        });
    }
    public void TrashClick(GameObject gameObject)
    {
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
        });
    }
    public void SwapClick(GameObject gameObject)
    {
        if (EventControl.isLockedClickOnGameUIControl)
        {
            return;
        }
        MyTween.AnimButtonClickScaleUpToDown(gameObject, delegate ()
        {
            if (Database.Instance.SwapCount > 0)
            {
                GameControl.Instance.pair.Clear(delegate ()
                {
                    Database.Instance.SwapCount--;
                    UpdateTextBooster();
                    GameControl.Instance.Swap();
                });
            }
            else
            {
                PopupControl.Instance.ShowPopupGetMoreBooster(Database.TypeBooster.SWAP);
            }
        });
    }

    public void StartCountDownTime(int time)
    {
        EffectsSound.Instance.ResetAlertTime();
        _saveTime = time;
        // Killing first means only one tween drives the bar, and a killed tween does not run its
        // OnComplete, so no stray GameOver fires.
        timeProgressBar.DOKill();
        timeProgressBar.fillAmount = 1;
        // Linear drain from full to empty over time seconds; each update recomputes the star level
        // and, when that star is not yet removed, grows its marker to 8x while fading it out.
        // Example: time 120 at fill 0.5 shows 60 s.
        timeProgressBar.DOFillAmount(0, time).SetEase(Ease.Linear).OnUpdate(delegate ()
        {
            GameControl.Instance.CalculatorStar(timeProgressBar.fillAmount);
            int v = GameControl.Instance.StarOfLevel;
            // A value of 3 touches no marker; any other value indexes both starOnProgressBar and
            // isRemove.
            if (v != 3)
            {
                if (!isRemove[v])
                {
                    isRemove[v] = true;
                    starOnProgressBar[v].transform.DOScale(8, 0.5f);
                    starOnProgressBar[v].DOFade(0, 0.5f);
                }
            }
            ShowTime(time, timeProgressBar.fillAmount, 1);
        }).OnComplete(delegate ()
        {
            GameControl.Instance.GameOver();
        }).SetId("TIME");
    }

    public void StartCountDownTimeForContinue(int time)
    {
        EffectsSound.Instance.AddTime();
        timeProgressBar.DOKill();
        timeProgressBar.fillAmount = 0;
        // Cast before dividing so the target is fractional: with _saveTime 120 and time 30 the bar
        // rises to 0.25 in one second, restoring any star whose flag is still set.
        float _amount = (float)time / _saveTime;
        timeProgressBar.DOFillAmount(_amount, 1).SetEase(Ease.Linear).OnUpdate(delegate ()
        {
            GameControl.Instance.CalculatorStar(timeProgressBar.fillAmount);
            int v = GameControl.Instance.StarOfLevel;
            if (v != 3)
            {
                if (isRemove[v])
                {
                    isRemove[v] = false;
                    starOnProgressBar[v].transform.DOScale(1, 0.5f);
                    starOnProgressBar[v].DOFade(1, 0.5f);
                }
            }
        }).OnComplete(delegate ()
        {
            EffectsSound.Instance.ResetAlertTime();
            // The drain starts where the refill stopped, and ShowTime divides by that start so the
            // label counts only the granted seconds: fill 0.25 shows 30, fill 0.125 shows 15.
            float startAmount = timeProgressBar.fillAmount;
            timeProgressBar.DOKill();
            timeProgressBar.DOFillAmount(0, time).SetEase(Ease.Linear).OnUpdate(delegate ()
            {
                GameControl.Instance.CalculatorStar(timeProgressBar.fillAmount);
                int v = GameControl.Instance.StarOfLevel;
                if (v != 3)
                {
                    if (!isRemove[v])
                    {
                        isRemove[v] = true;
                        starOnProgressBar[v].transform.DOScale(8, 0.5f);
                        starOnProgressBar[v].DOFade(0, 0.5f);
                    }
                }
                ShowTime(time, timeProgressBar.fillAmount, startAmount);
            }).OnComplete(delegate ()
            {
                GameControl.Instance.GameOver();
            }).SetId("TIME");
        }).SetId("TIME");
    }

    private void ShowTime(int time, float amount, float startAmount)
    {
        // Seconds left scale with the fill relative to its start, truncated toward zero: time 60,
        // amount 0.5, startAmount 1 gives 30.
        int secs = (int)(amount * time / startAmount);
        // Runs on every tween update, so below 15 s the label keeps the alert colour and shakes,
        // and below 10 s AlertTime is called each frame; from 15 s up the night-mode colour
        // returns and the shake pauses.
        if (secs < 15)
        {
            txtCountTime.color = colorAlert;
            if (animVibratoTextCountTime != null)
            {
                animVibratoTextCountTime.DOPlay();
            }
            if (secs < 10)
            {
                EffectsSound.Instance.AlertTime();
            }
        }
        else
        {
            UpdateColorTxtCountDownTime();
            if (animVibratoTextCountTime != null)
            {
                animVibratoTextCountTime.DOPause();
            }
        }
        txtCountTime.text = PrintTimeSpan(secs);
    }
    public string PrintTimeSpan(int secs)
    {
        // The default format is hh:mm:ss, and only the minutes and seconds are kept: 90 s becomes
        // "00:01:30" and prints "01:30", while 3700 s ("01:01:40") prints "01:40".
        TimeSpan t = TimeSpan.FromSeconds(secs);
        string answer = t.ToString();
        string[] daysplit = answer.Split(':');
        if (daysplit.Length == 3)
        {
            answer = daysplit[1] + ":" + daysplit[2];
        }
        return answer;
    }
    public void PauseCountDownTime()
    {
        // Acts on every tween with id "TIME": the countdown, the continue refill and drain, and
        // the AddFullTime refill.
        DOTween.Pause("TIME");
        EffectsSound.Instance.PauseAlertTime();
    }
    public void ResumeCountDownTime()
    {
        DOTween.Play("TIME");
        EffectsSound.Instance.ResumeAlertTime();
    }
    public void RemoveCountDownTime()
    {
        // Stops the bar where it is without completing it, so GameOver is not triggered.
        timeProgressBar.DOKill();
    }
    public float GetAmount()
    {
        return timeProgressBar.fillAmount;
    }
    public void UpdateTextScore(int score)
    {
        txtScore.text = "" + score;
        // The text always updates, but a new pulse starts only after the previous 0.4 s
        // grow-and-shrink has finished, so rapid score changes do not stack scale tweens.
        if (_isRunUpdateAnimTextScore)
        {
            _isRunUpdateAnimTextScore = false;
            Tween tween = txtScore.transform.DOScale(1.1f, 0.2f).OnComplete(delegate ()
            {
                txtScore.transform.DOScale(1, 0.2f).OnComplete(delegate ()
                {
                    _isRunUpdateAnimTextScore = true;
                });
            });
        }
        if (minBestScore < score)
        {
            ShowIconBestScore();
        }
    }
    private bool _isRunUpdateAnimTextScore = true;
    public void AddFullTime()
    {
        if (_isRunFullTime)
        {
            return;
        }
        EffectsSound.Instance.AddTime();
        EventControl.isLockedClickOnGameUIControl = true;
        _isRunFullTime = true;
        timeProgressBar.DOKill();
        // Refills to 1 in one second, restoring stars as their flags clear, then unlocks and
        // starts a fresh countdown of _saveTime seconds, so a bar at 0.3 gets its whole original
        // time back.
        timeProgressBar.DOFillAmount(1, 1).OnUpdate(delegate ()
         {
             GameControl.Instance.CalculatorStar(timeProgressBar.fillAmount);
             int v = GameControl.Instance.StarOfLevel;
             if (v != 3)
             {
                 if (isRemove[v])
                 {
                     isRemove[v] = false;
                     starOnProgressBar[v].transform.DOScale(1, 0.5f);
                     starOnProgressBar[v].DOFade(1, 0.5f);
                 }
             }
         }).OnComplete(delegate ()
         {
             _isRunFullTime = false;
             EventControl.isLockedClickOnGameUIControl = false;
             StartCountDownTime(_saveTime);
         }).SetId("TIME");
    }
    public void ShowIconBestScore()
    {
        if (isShowIconBestScore)
        {
            return;
        }
        isShowIconBestScore = true;
        float time = 0.3f;
        // Enters at 8x scale and fully transparent, then shrinks to 0.5 while fading in over 0.3
        // s.
        iconBestScore.transform.localScale = new Vector2(8f, 8f);
        Color color = new Color(1f, 1f, 1f, 0f);
        iconBestScore.color = color;
        iconBestScore.gameObject.SetActive(true);
        iconBestScore.transform.DOScale(.5f, time);
        iconBestScore.DOFade(1f, time);
    }
    public void BrightnessChange()
    {
        if (brightness.isOn)
        {
            PlayerPrefs.SetInt("NIGHT_MODE", 1);
        }
        else
        {
            PlayerPrefs.SetInt("NIGHT_MODE", 0);
        }
        UpdateNightMode();
    }

    public void NightModeClick(GameObject obj)
    {
        // The first call only sets the flag and returns; every later call plays the press
        // animation.
        if (!isFirstPlaySoundNightModeClick)
        {
            isFirstPlaySoundNightModeClick = true;
            return;
        }
        MyTween.AnimButtonClickScaleUpToDown(obj, delegate ()
        {

        });
    }
    public void UpdateNightMode()
    {
        // A missing key reads as 0, so night mode is off by default; when on, the background
        // overlay fades to 0.8 alpha. Either branch overrides the alert colour until the next
        // ShowTime update.
        if (PlayerPrefs.GetInt("NIGHT_MODE", 0) == 0)
        {
            background.DOFade(0, 0.3f);
            txtCountTime.color = colorDefault;
        }
        else
        {
            background.DOFade(0.8f, 0.3f);
            txtCountTime.color = colorDefaultNightMode;
        }
        UpdateColorTxtCountDownTime();
    }
    public void UpdateColorTxtCountDownTime()
    {
        if (PlayerPrefs.GetInt("NIGHT_MODE", 0) == 0)
        {
            txtCountTime.color = colorDefault;
        }
        else
        {
            txtCountTime.color = colorDefaultNightMode;
        }
    }
    private void OnDestroy()
    {
        Instance = null;
    }
}
