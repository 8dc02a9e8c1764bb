// Stand-in for the Unity engine (UnityEngine): value types, assets, the components that have no
// behaviour of their own here, inspector attributes, and the engine's static services. Nothing
// renders; sounds, URLs and logs are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 one => new Vector2(1, 1);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F1}, {y:F1})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        public float width, height;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class ParticleSystem : Component
    {
        // Nothing renders here, so there is no particle to draw.
        public void Play() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        bool paused;
        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("[sound] " + clip?.name);

        public void Play()
        {
            // isPlaying stays true until Pause here, since no clip ever ends, unlike Unity, where
            // it turns false when the clip finishes.
            isPlaying = true;
            paused = false;
            Console.WriteLine("[sound] play " + clip?.name);
        }

        public void Pause()
        {
            if (!isPlaying) return;
            isPlaying = false;
            paused = true;
            Console.WriteLine("[sound] pause " + clip?.name);
        }

        public void UnPause()
        {
            if (!paused) return;
            isPlaying = true;
            paused = false;
            Console.WriteLine("[sound] resume " + clip?.name);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { }

    /// <summary>Integer settings kept in a file beside the program, so the next start finds them.</summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int value) ? value : defaultValue;
        /// <summary>
        /// Values reach the file only through Save or DeleteAll, unlike Unity, which also saves
        /// them when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public enum RuntimePlatform { OSXEditor, Android }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The bundle identifier, a build setting: the host sets it.</summary>
        public static string identifier;
        /// <summary>
        /// Fixed here: the platform is Android and the network is reachable, whatever the machine.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static event Action quitting;

        public static void OpenURL(string url) => Console.WriteLine("[open URL] " + url);

        public static void Quit()
        {
            // Quit prints and raises quitting but the program keeps running, unlike a Unity
            // player, which exits.
            Console.WriteLine("[quit]");
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; }
    }
}
