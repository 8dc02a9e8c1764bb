// Drives the game through the host, as `dotnet run --project example` does.
using System.Collections;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>A fresh start: PlayerPrefs cleared (then the given ones set), scenes built anew.</summary>
    public static void Start(params (string key, int value)[] prefs)
    {
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        Host.Start();
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Host.Command(command);
    }

    /// <summary>Home, Play, and the board revealed with its countdown running.</summary>
    public static void StartLevel(params (string key, int value)[] prefs)
    {
        Start(prefs);
        Do("HomeControl.PlayClick", "wait 3");
    }

    /// <summary>Clicks the pair that the game's own hint search found.</summary>
    public static void MatchHint()
    {
        ArrayList hint = GameControl.Instance.listSuggest;
        Click((Point)hint[0]);
        Click((Point)hint[hint.Count - 1]);
    }

    public static void Click(Point p) => Do($"tile {p.rowIndex} {p.columnIndex}");

    public static void WinLevel()
    {
        while (GameControl.Instance.CountItem > 0) MatchHint();
        Do("wait 3");
    }
}
