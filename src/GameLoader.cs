using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the loading screens while scenes load: the game screen until the menu is there, the
/// match screen until the match has started.
/// </summary>
public class GameLoader : MonoBehaviour
{
    public GameObject loadingMatchScreen;
    public GameObject loadingGameScreen;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void LoadMatchScene(string sceneName)
    {
        loadingMatchScreen.SetActive(true);
        GoonSquadSceneManager.active.LoadScene(sceneName);
    }

    public void CancelSearchingForMatch()
    {
        Singleton<GameContext>.Instance.Network.socket.Emit("cancelMatch");
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "menu")
        {
            loadingGameScreen.SetActive(false);
        }
    }
}
