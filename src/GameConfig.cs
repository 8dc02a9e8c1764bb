/*
 * Keeps the level table and the 1-based current level number on one persistent object reached
 * through Instance. On start the current level comes from PLAY_LEVEL_TEST when it is above 0,
 * otherwise from the saved "LEVEL" value, which starts at 1. Other code looks up LevelData by
 * subtracting 1 from the level number.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameConfig : MonoBehaviour
{
    public static GameConfig Instance;

    // Test only
    public int PLAY_LEVEL_TEST;
    public string LINK_BASE_GOOGLE_PLAY = string.Empty;

    public int MAX_TOTAL_ROW = 7;
    public int MAX_TOTAL_COLUMN = 18;

    public LevelData[] levels;
    int totalColumn;
    int totalRow;
	int levelCurrent;

    public int LevelCurrent
    {
        get
        {
            return levelCurrent;
        }

        set
        {
            levelCurrent = value;
        }
    }

    void Awake()
    {
        GameObject[] checkGameConfig = GameObject.FindGameObjectsWithTag("GameConfig");
        if (checkGameConfig.Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
        // Any positive test level overrides saved progress.
        if (PLAY_LEVEL_TEST > 0)
        {
            levelCurrent = PLAY_LEVEL_TEST;
        }
        else
        {
            levelCurrent = GetLevelSave();
        }

        // Values entered in the inspector are replaced here.
        MAX_TOTAL_ROW = 7;
        MAX_TOTAL_COLUMN = 18;
    }

    public int TotalColumn
    {
        get
        {
            return totalColumn;
        }

        set
        {
            totalColumn = value;
        }
    }

    public int TotalRow
    {
        get
        {
            return totalRow;
        }

        set
        {
            totalRow = value;
        }
    }

    public void SetLevelUp()
    {
        // Adds one to the saved value, not to LevelCurrent, so finishing any level moves saved
        // progress forward by exactly one.
        PlayerPrefs.SetInt("LEVEL", GetLevelSave() + 1);
    }

    public int GetLevelSave()
    {
        return PlayerPrefs.GetInt("LEVEL", 1);
    }

    public LevelData GetLevelDataCurrent()
    {
        // Level 3 reads levels[2]; the level number must lie between 1 and levels.Length.
        return levels[LevelCurrent - 1];
    }

    public LevelData GetLeftLevelDataCurrent()
    {
        // Returns the previous level's data: level 2 gives levels[0], while level 1 gives 1 - 2 =
        // -1, which fails the test and returns null.
        return (LevelCurrent - 2) > -1 ? levels[LevelCurrent - 2] : null;
    }

    void OnDestroy()
    {
        // Only the registered instance clears the reference, so a destroyed duplicate leaves it
        // unchanged.
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
