/*
 * Stores one level's board settings (move type, time limit, rows, columns, item cap) and its
 * result fields, and is serializable so Unity can edit and save it. Score does not read its
 * backing field: it reads and writes a PlayerPrefs entry keyed by the level string, so a saved
 * score outlives the object. Win, IsWin and IsWin1 all wrap the same isWin field.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public class LevelData
{
    public string level;

    public TypeMove typeMove;
    public int time;
    public int totalRow;
    public int totalColumn;
    public int maxItem;
    [HideInInspector] public bool isWin;
    [HideInInspector] public int timeWin;
    [HideInInspector] public int totalStar;
    [HideInInspector] public int score;

    public LevelData()
    {
        time = 0;
        isWin = false;
        totalRow = 0;
        totalColumn = 0;
        timeWin = 0;
        totalStar = 0;
        score = 0;
    }

    public LevelData(TypeMove typeMove, int time, bool isWin, int totalRow, int totalColumn, int timeWin, int totalStar, int score)
    {
        this.typeMove = typeMove;
        this.time = time;
        this.isWin = isWin;
        this.totalRow = totalRow;
        this.totalColumn = totalColumn;
        this.timeWin = timeWin;
        this.totalStar = totalStar;
        this.score = score;
    }

    /// <summary>
    /// Gives 500 points per cell of the stored grid size, so a 4 x 6 level gives 24 x 500 = 12000.
    /// </summary>
    public int GetBestScoreDefault() 
    {
        return totalRow * totalColumn * 500;
    }

    public int Time { get => time; set => time = value; }
    public bool Win { get => isWin; set => isWin = value; }
    public int TotalRow { get => totalRow; set => totalRow = value; }
    public int TotalColumn { get => totalColumn; set => totalColumn = value; }
    public bool IsWin { get => isWin; set => isWin = value; }
    public int TimeWin { get => timeWin; set => timeWin = value; }
    public int TotalStar { get => totalStar; set => totalStar = value; }
    /// <summary>
    /// The getter returns the value saved under the key held in level, or 0 if none. The setter
    /// also updates the score field and calls Save at once, so each assignment is written out
    /// straight away.
    /// </summary>
    public int Score { get => PlayerPrefs.GetInt(level, 0); set
        {
            score = value;
            PlayerPrefs.SetInt(level, score);
            PlayerPrefs.Save();
        }
    }
    public TypeMove TypeMove { get => typeMove; set => typeMove = value; }
    public int MaxItem { get => maxItem; set => maxItem = value; }
    public bool IsWin1 { get => isWin; set => isWin = value; }
}
