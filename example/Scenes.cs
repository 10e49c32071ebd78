using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part in loading a scene: no scene files ship, so each scene's objects are laid out
/// when it loads, with the components and inspector values the scene would hold.
/// </summary>
public static class Scenes
{
    static bool attached;

    public static void Attach()
    {
        if (attached)
        {
            return;
        }
        attached = true;
        SceneManager.sceneLoaded += (scene, mode) => Layout(scene.name);
    }

    public static void Layout(string sceneName)
    {
        switch (sceneName)
        {
            case "startup":
                StartupScene.Layout();
                break;
            case "menu":
                MenuScene.Layout();
                break;
            case "game":
            case "coop":
            case "deathmatch":
                BattleScenes.Layout(sceneName);
                break;
            default:
                if (sceneName.StartsWith("ftue_battle"))
                {
                    BattleScenes.Layout(sceneName);
                }
                else
                {
                    TutorialScenes.Layout(sceneName);
                }
                break;
        }
    }

    /// <summary>
    /// A root object, inactive until its layout is done, so every Awake sees the whole scene as
    /// when Unity loads it.
    /// </summary>
    public static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static Text Text(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<Text>();
    }

    /// <summary>
    /// The handler is the one the scene wires in the inspector; it stays through RemoveAllListeners.
    /// </summary>
    public static Button Button(GameObject parent, string name, UnityAction onClick = null)
    {
        var button = Child(parent, name).AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddPersistentListener(onClick);
        }
        return button;
    }
}
