using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start-up scene: the loading screens under GameLoader and the Startup object that starts the
/// game.
/// </summary>
public static class StartupScene
{
    public static void Layout()
    {
        var loaderObject = Scenes.Root("GameLoader");
        var loader = loaderObject.AddComponent<GameLoader>();
        loader.loadingMatchScreen = Scenes.Child(loaderObject, "LoadingMatchScreen", false);
        loader.loadingGameScreen = Scenes.Child(loaderObject, "LoadingGameScreen");
        loader.loadingGameScreen.AddComponent<LoadingMenu>();
        Scenes.Text(Scenes.Child(loader.loadingGameScreen, "LoadingLayout"), "LoadingIndicator");
        Scenes.Child(loader.loadingGameScreen, "ErrorText", false).AddComponent<Text>().text = "Could not connect to the server";

        // Startup.Awake looks the GameLoader up, so it wakes second.
        var startup = Scenes.Root("Startup");
        startup.AddComponent<Startup>();
        loaderObject.SetActive(true);
        startup.SetActive(true);
    }
}
