/*
 * Keeps the sound and music on/off flags as 1 or 0 in PlayerPrefs. It shows the matching sprite on
 * two buttons and pauses or resumes background music through EffectsSound when one exists. Awake
 * loads both flags, with 1 (on) as the default, and applies them. The click handlers flip a flag
 * and apply it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MediaControl : MonoBehaviour
{

    public static MediaControl Instance;

    [SerializeField] public UnityEngine.UI.Image sound;
    [SerializeField] public UnityEngine.UI.Image music;

    [SerializeField] public Sprite soundOn;
    [SerializeField] public Sprite soundOff;

    [SerializeField] public Sprite musicOn;
    [SerializeField] public Sprite musicOff;

    public const string KEY_SOUND = "KEY_SOUND";
    public const string KEY_MUSIC = "KEY_MUSIC";

    int soundStatus;
    int musicStatus;
    private void Awake()
    {
        Instance = this;

        this.soundStatus = PlayerPrefs.GetInt(KEY_SOUND, 1);
        this.musicStatus = PlayerPrefs.GetInt(KEY_MUSIC, 1);

        UpdateStatusSound(this.soundStatus);
        UpdateStatusMusic(this.musicStatus);
    }

    public void SoundClick()
    {
        // Any value other than 1, including an unexpected stored one, flips to 1. A value of 1
        // flips to 0.
        this.soundStatus = this.soundStatus == 1 ? 0 : 1;
        UpdateStatusSound(this.soundStatus);
    }

    public void MusicClick()
    {
        this.musicStatus = this.musicStatus == 1 ? 0 : 1;
        UpdateStatusMusic(this.musicStatus);
    }

    public void UpdateStatusSound(int soundStatus)
    {
        // Only 1 counts as on; any other value shows the off sprite.
        if (soundStatus == 1)
        {
            sound.sprite = soundOn;
        }
        else
        {
            sound.sprite = soundOff;
        }
        // Written without calling PlayerPrefs.Save, so it stays on disk only once Unity flushes
        // prefs, such as on a normal quit.
        PlayerPrefs.SetInt(KEY_SOUND, soundStatus);
    }

    public void UpdateStatusMusic(int musicStatus)
    {
        if (musicStatus == 1)
        {
            music.sprite = musicOn;

            // When no EffectsSound instance is set, only the icon and the saved flag change, and
            // playback is left alone.
            if (EffectsSound.Instance != null) 
            {
                EffectsSound.Instance.ResumeBackground();
            }
        }
        else
        {
            music.sprite = musicOff;

            if (EffectsSound.Instance != null)
            {
                EffectsSound.Instance.PauseBackground();
            }
        }
        PlayerPrefs.SetInt(KEY_MUSIC, musicStatus);
    }
}
