using System.Globalization;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays Unity's part: attaches the game-server stand-in, lays out each scene as it loads, starts
/// the start-up scene and runs the frames. With no argument it stops once the menu is up and
/// prints what the HUD shows; with a number it runs that many seconds.
/// </summary>
public static class Program
{
    const float FRAME = 1f / 30f;
    const float MENU_WAIT_SECONDS = 30f;

    public static int Main(string[] args)
    {
        var gameServer = new GameServer();
        SocketIOComponent.server = gameServer;
        MatchServer.Serve(gameServer);
        Scenes.Attach();
        SceneManager.LoadScene("startup");

        if (args.Length > 0)
        {
            UnityHost.Run(float.Parse(args[0], CultureInfo.InvariantCulture), FRAME);
        }
        else
        {
            for (float time = 0f; time < MENU_WAIT_SECONDS && !MenuIsUp(); time += FRAME)
            {
                UnityHost.Step(FRAME);
            }
        }
        if (!MenuIsUp())
        {
            Debug.Log("The menu was not reached.");
            return 1;
        }
        UI ui = Singleton<GameContext>.Instance.ui;
        Debug.Log("HUD: " + ui.nameText.text + ", level " + ui.levelText.text + ", cash " + ui.cashText.text);
        return 0;
    }

    public static bool MenuIsUp()
    {
        var context = Singleton<GameContext>.Instance;
        return SceneManager.GetActiveScene().name == "menu" && context.ui && context.ui.nameText.text != string.Empty && !context.GameLoader.loadingGameScreen.activeSelf;
    }
}
