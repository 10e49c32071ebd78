// Stand-in for AssetBundles' AssetBundleManager (not rebuilt): no bundles ship, so scenes are loaded by name through SceneManager.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public class AssetBundleManager : MonoBehaviour
    {
        public static string[] ActiveVariants { get; set; } = new string[0];

        // No bundles ship, so there is no folder to read them from.
        public static void SetSourceAssetBundleDirectory(string relativePath)
        {
        }

        // Unity would load the bundle manifest here; there is none, so the operation is already done.
        public static AssetBundleLoadOperation Initialize()
        {
            return new AssetBundleLoadOperation { done = true };
        }

        // The operation is done once SceneManager reports the scene loaded (on the next frame, as in Unity).
        public static AssetBundleLoadOperation LoadLevel(string assetBundleName, string levelName, bool isAdditive)
        {
            AssetBundleLoadOperation operation = new AssetBundleLoadOperation();
            Action<Scene, LoadSceneMode> onLoaded = null;
            onLoaded = (scene, mode) =>
            {
                if (scene.name == levelName)
                {
                    operation.done = true;
                    SceneManager.sceneLoaded -= onLoaded;
                }
            };
            SceneManager.sceneLoaded += onLoaded;
            SceneManager.LoadScene(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            return operation;
        }
    }
}
