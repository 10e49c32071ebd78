// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (engine is not rebuilt): no scene files; the host builds a scene's objects when sceneLoaded fires.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Empty until a Single load completes, whereas Unity always has an active scene.
        /// </summary>
        static string activeSceneName = "";
        static readonly List<KeyValuePair<string, LoadSceneMode>> pendingLoads = new List<KeyValuePair<string, LoadSceneMode>>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene(activeSceneName);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        // As in Unity, the load completes in the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // Any name is accepted here, while Unity rejects a scene that is not in the build
            // settings.
            pendingLoads.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        internal static void CompletePendingLoads()
        {
            while (pendingLoads.Count > 0)
            {
                KeyValuePair<string, LoadSceneMode> load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                if (load.Value == LoadSceneMode.Single)
                {
                    UnityHost.UnloadScene();
                    activeSceneName = load.Key;
                }
                if (sceneLoaded != null)
                {
                    sceneLoaded(new Scene(load.Key), load.Value);
                }
            }
        }

        internal static void Reset()
        {
            activeSceneName = "";
            pendingLoads.Clear();
        }
    }
}
