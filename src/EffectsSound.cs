/*
 * Plays the game's sound effects, a countdown alert and background music through three AudioSource
 * components on one persistent object reached via the static Instance. Each public trigger routes
 * its clip through PlaySound, which plays it only while the saved sound setting is 1. The alert
 * has its own source and a latch, so it starts once until ResetAlertTime is called. Background
 * music fades out before pausing and fades back in on resume, using DOTween.
 */
using DG.Tweening;
using UnityEngine;

public class EffectsSound : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the surviving copy, so callers can reach it from any scene.
    /// </summary>
    public static EffectsSound Instance;

    private int soundStatus;
    private int musicStatus;

    [Header("SOUND")]
    [SerializeField]
    private AudioClip buttonClick;
    [SerializeField]
    private AudioClip showHidePopup;
    [SerializeField]
    private AudioClip showHide_Continue_GetMoreBooster;
    [SerializeField]
    private AudioClip addTime;
    [SerializeField]
    private AudioClip boosterSwap;
    [SerializeField]
    private AudioClip receiveBooster;
    [SerializeField]
    private AudioClip dontMatch;
    [SerializeField]
    private AudioClip match;
    [SerializeField]
    private AudioClip itemClick;
    [SerializeField]
    private AudioClip gameOver;
    [SerializeField]
    private AudioClip win;
    /// <summary>
    /// Latch set by AlertTime and cleared only by ResetAlertTime.
    /// </summary>
    private bool isPlayAlertTime;

    [Header("Audio Source")]
    private AudioSource effectSound;
    private AudioSource audioSourceAlertTime;

    private AudioSource background;
    private float soundVolume = 1f;

    void Awake()
    {
        // A copy arriving with a newly loaded scene finds two tagged objects and destroys itself,
        // leaving the first one in charge.
        var checkSounds = GameObject.FindGameObjectsWithTag("EffectsSound");
        if (checkSounds.Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
        soundStatus = PlayerPrefs.GetInt("KEY_SOUND", 1);
        musicStatus = PlayerPrefs.GetInt("KEY_MUSIC", 1);

        // Needs at least three AudioSource components; their order on the object decides which one
        // plays effects, the alert and the music.
        AudioSource[] audio = GetComponents<AudioSource>();
        effectSound = audio[0];
        audioSourceAlertTime = audio[1];
        background = audio[2];
        if (musicStatus == 0)
        {
            PauseNowBackground();
        }
    }
    void PlaySound(AudioClip audio)
    {
        // The setting is read again on each call, so a change saved elsewhere takes effect on the
        // next sound without telling this object.
        soundStatus = PlayerPrefs.GetInt("KEY_SOUND", 1);
        musicStatus = PlayerPrefs.GetInt("KEY_MUSIC", 1);
        if (soundStatus == 1)
        {
            // PlayOneShot lets several clips overlap on the same source instead of cutting each
            // other off.
            effectSound.PlayOneShot(audio, soundVolume);
        }
    }

    public void ButtonClick()
    {
        PlaySound(buttonClick);
    }
    public void ShowHidePopup()
    {
        PlaySound(showHidePopup);
    }
    public void ShowHide_Continue_GetMoreBooster()
    {
        PlaySound(showHide_Continue_GetMoreBooster);
    }
    public void AddTime()
    {
        PlaySound(addTime);
    }
    public void BoosterSwap()
    {
        PlaySound(boosterSwap);
    }
    public void ReceiveBooster()
    {
        PlaySound(receiveBooster);
    }

    public void DontMatch()
    {
        PlaySound(dontMatch);
    }

    public void Match()
    {
        PlaySound(match);
    }

    public void ItemClick()
    {
        PlaySound(itemClick);
    }

    public void GameOver()
    {
        PlaySound(gameOver);
    }

    public void Win()
    {
        PlaySound(win);
    }
    public void AlertTime()
    {
        // Repeated calls during one countdown do nothing until ResetAlertTime clears the latch.
        if (isPlayAlertTime)
        {
            return;
        }
        isPlayAlertTime = true;

        soundStatus = PlayerPrefs.GetInt("KEY_SOUND", 1);
        musicStatus = PlayerPrefs.GetInt("KEY_MUSIC", 1);
        if (soundStatus == 1)
        {
            // Plays whatever clip is set on the alert source; if sound is off the latch is still
            // set, so the alert stays silent until reset.
            audioSourceAlertTime.Play();
        }
    }

    public void ResetAlertTime()
    {
        isPlayAlertTime = false;
    }
    public void PauseAlertTime()
    {
        if (audioSourceAlertTime.isPlaying)
        {
            audioSourceAlertTime.Pause();
        }
    }
    public void ResumeAlertTime()
    {
        audioSourceAlertTime.UnPause();
    }

    public void PauseBackground()
    {
        if (background.isPlaying)
        {
            // Volume fades to 0 over 0.3 seconds before the pause, so ResumeBackground has to
            // restore the volume.
            background.DOFade(0, 0.3f).OnComplete(() =>
            {
                background.Pause();
            });
        }
    }
    public void PauseNowBackground()
    {
        if (background.isPlaying)
        {
            background.Pause();
        }
    }
    public void ResumeBackground()
    {
        // Volume comes back to 0.5, not 1, over 0.3 seconds.
        background.UnPause();
        background.DOFade(0.5f, 0.3f);
    }
}
