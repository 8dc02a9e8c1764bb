/*
 * Keeps the booster counts and a watched-video count in PlayerPrefs behind one instance that
 * survives scene loads. Each getter reads PlayerPrefs afresh, defaulting to 3 for boosters and 0
 * for the video count, and each setter writes and saves at once.
 */
using UnityEngine;

public class Database : MonoBehaviour
{
    public static Database Instance;
    public enum TypeBooster
    {
        SUGGEST = 0,
        SWAP = 1,
        TIME = 2,
        TRASHCOUNT = 3
    }
    private int suggestCount;
    private int swapCount;
    private int timeCount;
    private int trashCount;
    private int timeVideoCount;
    private const int DEFAULT_VALUE_BOOSTER = 3;
    public const string SUGGEST = "SUGGEST";
    public const string SWAP = "SWAP";
    public const string TIME = "TIME";
    public const string TRASHCOUNT = "TRASHCOUNT";
    public const string WATCH_VIDEO_COUNT = "WATCH_VIDEO_COUNT";
    private void Awake()
    {
        // When another object with the Database tag is found, this one destroys itself before
        // setting Instance, leaving Instance as it was.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Database");

        if (objs.Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        Instance = this;
    }

    //Booster
    public int WatchVideoCount
    {
        get
        {
            return PlayerPrefs.GetInt(WATCH_VIDEO_COUNT, 0);
        }
        // The private fields only hold the last value written; the getters never read them.
        set
        {
            timeVideoCount = value;
            PlayerPrefs.SetInt(WATCH_VIDEO_COUNT, timeVideoCount);
            PlayerPrefs.Save();
        }
    }

    public int SuggestCount
    {
        get
        {
            return PlayerPrefs.GetInt(SUGGEST, DEFAULT_VALUE_BOOSTER);
        }
        set
        {
            suggestCount = value;
            PlayerPrefs.SetInt(SUGGEST, suggestCount);
            PlayerPrefs.Save();
        }
    }

    public int SwapCount
    {
        get
        {
            return PlayerPrefs.GetInt(SWAP, DEFAULT_VALUE_BOOSTER);
        }
        set
        {
            swapCount = value;
            PlayerPrefs.SetInt(SWAP, swapCount);
            PlayerPrefs.Save();
        }
    }

    public int TimeCount
    {
        get
        {
            return PlayerPrefs.GetInt(TIME, DEFAULT_VALUE_BOOSTER);
        }
        set
        {
            timeCount = value;
            PlayerPrefs.SetInt(TIME, timeCount);
            PlayerPrefs.Save();
        }
    }

    public int TrashCount
    {
        get
        {
            return PlayerPrefs.GetInt(TRASHCOUNT, DEFAULT_VALUE_BOOSTER);
        }
        set
        {
            trashCount = value;
            PlayerPrefs.SetInt(TRASHCOUNT, trashCount);
            PlayerPrefs.Save();
        }
    }

    private void OnDestroy()
    {
        // Destroying a duplicate from Awake must not clear the instance that stayed.
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
