// The host: Unity's part for the game's scripts. It builds the scenes (Scenes.cs), runs the frames,
// and turns the commands typed on standard input into clicks and keys.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    static bool quit;

    static Host()
    {
        Application.quitting += () => quit = true;
    }

    public static void Main()
    {
        Start();
        for (string line; !quit && (line = Console.ReadLine()) != null;) Command(line);
        PlayerPrefs.Save();
    }

    /// <summary>Starts the game as the program does: the Loading scene, which loads HomeScene.</summary>
    public static void Start()
    {
        PlayerLoop.Reset();
        quit = false;
        Application.identifier = "com.example.tilematch";
        SceneManager.sceneBuilder = Scenes.Build;
        SceneManager.LoadScene("Loading");
        PlayerLoop.Run(2);
    }

    /// <summary>Runs one command, then one second of frames.</summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "tile":
                    Item item = MatrixItemControl.Instance.matrixItem[int.Parse(words[1]), int.Parse(words[2])];
                    if (item != null) item.OnClick();
                    break;
                case "toggle":
                    Toggle toggle = Object.FindObjectsOfType<Toggle>().First(t => t.gameObject.name == words[1]);
                    toggle.isOn = !toggle.isOn;
                    break;
                case "key":
                    PlayerLoop.PressKey(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "wait":
                    PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                default:
                    Click(words[0].Split('.'), words.Length > 1 ? words[1] : null);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("? " + line + ": " + (e.InnerException ?? e).Message);
        }
        if (!quit) PlayerLoop.Run(1);
    }

    // What a button's OnClick does: a public method of the live behaviour of that type; a
    // GameObject parameter gets the behaviour's own object, a string one the argument.
    static void Click(string[] name, string arg)
    {
        MonoBehaviour target = Object.FindObjectsOfType<MonoBehaviour>().First(b => b.GetType().Name == name[0]);
        MethodInfo method = target.GetType().GetMethod(name[1]);
        method.Invoke(target, method.GetParameters().Select(p => p.ParameterType == typeof(GameObject) ? target.gameObject : (object)arg).ToArray());
    }

    /// <summary>The board, each cell's keyIndex or '.', and the text of every visible Text.</summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        MatrixItemControl matrix = MatrixItemControl.Instance;
        if (matrix != null && matrix.matrixItem != null)
        {
            int columns = matrix.matrixItem.GetLength(1);
            screen.AppendLine("   " + string.Concat(Enumerable.Range(0, columns).Select(c => $"{c,3}")));
            for (int r = 0; r < matrix.matrixItem.GetLength(0); r++)
                screen.AppendLine($"{r,3}" + string.Concat(Enumerable.Range(0, columns).Select(c =>
                    matrix.matrixItem[r, c] != null ? $"{matrix.matrixItem[r, c].keyIndex,3}" : "  .")));
        }
        foreach (Text text in Object.FindObjectsOfType<Text>())
            if (text.text.Length > 0 && text.color.a > 0) screen.AppendLine(text.gameObject.name + ": " + text.text);
        return screen.ToString();
    }
}
