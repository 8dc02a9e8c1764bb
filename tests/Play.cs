// Drives the game through the host, as `dotnet run --project example` does.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a fresh game; a script that throws on the way fails the test.</summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Console.SetError(log);
    }

    public void Dispose()
    {
        Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
        Assert.DoesNotContain("Exception", log.ToString());
    }
}

static class Play
{
    /// <summary>A fresh start: PlayerPrefs cleared (then the given ones set), scenes built anew.</summary>
    public static void Start(params (string key, int value)[] prefs)
    {
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        Host.Start();
        // The same boards every run.
        Utillib.Instance.random = new System.Random(1);
    }

    /// <summary>Runs the commands; one that the host answers with "? command: message" (it threw,
    /// or names no button) fails the test.</summary>
    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            string printed = Capture(() => Host.Command(command));
            Console.Write(printed);
            Assert.DoesNotContain("? " + command + ": ", printed);
        }
    }

    /// <summary>What the commands print: sounds, ads, URLs, the store and the screen.</summary>
    public static string Printed(params string[] commands) => Capture(() => Do(commands));

    static string Capture(Action run)
    {
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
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
        for (int pairs = GameControl.Instance.CountItem / 2; pairs > 0; pairs--) MatchHint();
        Do("wait 3");
    }

    public static Item[,] Matrix => MatrixItemControl.Instance.matrixItem;

    /// <summary>The board as rows of tile keys, '.' where empty.</summary>
    public static string[] Board() => Enumerable.Range(0, Matrix.GetLength(0)).Select(r => string.Concat(
        Enumerable.Range(0, Matrix.GetLength(1)).Select(c => Matrix[r, c] != null ? (char)('A' + Matrix[r, c].keyIndex) : '.'))).ToArray();

    /// <summary>Puts a board of the current level's size in place: a letter is a tile of that key.</summary>
    public static void SetBoard(params string[] rows)
    {
        for (int r = 0; r < rows.Length; r++)
            for (int c = 0; c < rows[r].Length; c++)
            {
                Matrix[r, c] = null;
                if (rows[r][c] == '.') continue;
                Item item = new GameObject("test item").AddComponent<Item>();
                item.bgLight = new GameObject("bgLight").AddComponent<UnityEngine.UI.Image>();
                item.bgLight.transform.parent = item.transform;
                item.transform.position = MatrixItemControl.Instance.matrixVector[r, c];
                item.rowIndex = r;
                item.columnIndex = c;
                item.keyIndex = rows[r][c] - 'A';
                Matrix[r, c] = item;
            }
    }
}
