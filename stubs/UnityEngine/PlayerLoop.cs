// Stand-in for the Unity engine's player loop: the host runs the game one frame at a time, at a
// fixed step, in Unity's order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        const float step = 0.02f;
        internal static float time;
        internal static int frame;
        internal static bool building;
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / step); i > 0; i--) Step();
        }

        /// <summary>
        /// One frame: Start of new behaviours, Update, coroutines, tweens, scene loading, layout,
        /// OnRenderObject, then the destroys of the frame.
        /// </summary>
        static void Step()
        {
            frame++;
            time += step;
            Time.deltaTime = step;
            foreach (MonoBehaviour b in Live())
                if (!b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (MonoBehaviour b in Live()) if (b.started) b.Send("Update");
            foreach (MonoBehaviour b in Live())
                foreach (Routine r in b.routines?.ToList() ?? new List<Routine>())
                    if (r.frame < frame && time >= r.resumeAt - 0.0001f && !b.destroyed && !r.Advance()) b.routines.Remove(r);
            DOTween.Step(step);
            SceneManager.Step();
            foreach (GridLayoutGroup grid in Object.FindObjectsOfType<GridLayoutGroup>()) if (grid.enabled) grid.Layout();
            foreach (MonoBehaviour b in Live()) b.Send("OnRenderObject");
            foreach (GameObject go in destroyQueue.ToList()) DestroyNow(go);
            destroyQueue.Clear();
            Input.keysDown.Clear();
        }

        /// <summary>The given key is down for the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        /// <summary>Destroys every object and tween, as a fresh start of the program finds them.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.Where(g => g.parent == null).ToList()) DestroyNow(go);
            destroyQueue.Clear();
            DOTween.tweens.Clear();
            SceneManager.loading = null;
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (GameObject child in go.children.ToList()) DestroyNow(child);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b && b.awoken) b.Send("OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            go.SetParent(null);
            GameObject.all.Remove(go);
        }

        static IEnumerable<MonoBehaviour> Live() =>
            GameObject.all.ToList().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(b => b.awoken && !b.destroyed);

        // As in Unity, an exception in a script is logged and the frame goes on.
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine((e is TargetInvocationException ? e.InnerException : e).ToString());
            }
        }
    }
}
