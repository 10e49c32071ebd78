using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The host's start of a run on a device, as the example starts it, with the tutorial done.
/// </summary>
static class Host
{
    public static void StartGame(GameServer server, string device)
    {
        UnityHost.Reset();
        Application.persistentDataPath = device;
        SocketIOComponent.server = server;
        Scenes.Attach();
        Singleton<FtueFlow>.Instance.currentPart = FtueFlow.FtuePart.Finished;
        SceneManager.LoadScene("startup");
    }

    public static void StartToMenu(GameServer server, string device)
    {
        StartGame(server, device);
        for (int i = 0; i < 300 && !Program.MenuIsUp(); i++)
        {
            UnityHost.Step(0.1f);
        }
        Assert.True(Program.MenuIsUp());
    }
}
