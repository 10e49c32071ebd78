/*
 * Loads scenes from asset bundles through one persistent manager. Awake registers the instance in
 * active, keeps it alive across scene loads and starts bundle initialization. A LoadScene call
 * made before initialization finishes polls every 0.1 seconds and then loads from the "scenes"
 * bundle, so early requests are delayed rather than lost.
 */
using System.Collections;
using AssetBundles;
using UnityEngine;

public class GoonSquadSceneManager : MonoBehaviour {
    protected void OnDestroy() {
        // Cleared only if this instance is still the active one, so a newer instance's
        // registration survives.
        if (active == this) active = null;
    }

    public static GoonSquadSceneManager active;
    public bool isInitialized { get; private set; }

    protected void Awake() {
        isInitialized = false;
        active = this;

        DontDestroyOnLoad(gameObject);
        StartCoroutine(Initialize());
    }

    public void LoadScene(string sceneName, bool isAdditive = false) {
        StartCoroutine(LoadSceneInternal(sceneName, isAdditive));
    }

    protected IEnumerator Initialize() {
        AssetBundleManager.SetSourceAssetBundleDirectory("/");

        var request = AssetBundleManager.Initialize();
        if (request != null) yield return StartCoroutine(request);

        // textures are not loaded as asset bundles, only scenes are, so they will not be unloaded properly
        AssetBundleManager.ActiveVariants = new[] { Singleton<TextureQuality>.Instance.variantName };

        isInitialized = true;
    }

    protected IEnumerator LoadSceneInternal(string sceneName, bool isAdditive) {
        while (!isInitialized) {
            yield return new WaitForSeconds(0.1f);
        }
        AssetBundleManager.LoadLevel("scenes", sceneName, isAdditive);
    }
}
