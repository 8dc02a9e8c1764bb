// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement). The scene files are
// not here: the host hands in the code that builds each named scene.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builds the named scene's objects; set by the host.</summary>
        public static Action<string> sceneBuilder;
        internal static AsyncOperation loading;

        /// <summary>
        /// Destroys the objects of the old scene, all but the DontDestroyOnLoad ones, builds the
        /// named one, then runs Awake on its active objects.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in GameObject.all.Where(g => g.parent == null && !g.dontDestroyOnLoad).ToList()) PlayerLoop.DestroyNow(go);
            int first = GameObject.all.Count;
            PlayerLoop.building = true;
            sceneBuilder(sceneName);
            PlayerLoop.building = false;
            foreach (GameObject go in GameObject.all.Skip(first).ToList()) go.AwakeSelf();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => loading = new AsyncOperation { sceneName = sceneName };

        // Progress climbs to 0.9 over three frames and waits there until activation is allowed.
        internal static void Step()
        {
            if (loading == null) return;
            if (loading.progress < 0.9f)
            {
                loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
            }
            else if (loading.allowSceneActivation)
            {
                AsyncOperation operation = loading;
                loading = null;
                LoadScene(operation.sceneName);
                operation.progress = 1;
                operation.isDone = true;
            }
        }
    }
}
