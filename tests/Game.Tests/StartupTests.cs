/*
 * Start-up tests run the whole game from the startup scene on a per-instance temp device path,
 * against a GameServer or none, and step frames until it settles. The second start in a test
 * reuses that path, so it sees what the first start saved.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests
{
    readonly GameServer server = new GameServer();
    /// <summary>
    /// Unique per instance, so tests never share saved credentials.
    /// </summary>
    readonly string device = Path.Combine(Path.GetTempPath(), "StartupTests-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// A null server means nothing ever answers.
    /// </summary>
    void StartGame(GameServer answering, float seconds)
    {
        Host.StartGame(answering, device);
        UnityHost.Run(seconds, 0.05f);
    }

    [Fact]
    public void StartUpLogsInAndReachesTheMenuAsTheSameUserEachTime()
    {
        StartGame(server, 2f);

        var context = GameContext.Instance;
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.False(context.GameLoader.loadingGameScreen.activeSelf);
        Assert.True(context.Player.IsInitialized());
        Assert.Equal("Player", context.ui.nameText.text);
        // The stored secret must match the one the server issued for this user.
        string userid = PlayerPrefs.GetString("userid");
        Assert.Equal(server.users[userid].secret, PlayerPrefs.GetString("secret"));

        // Restarting on the same device logs in as the same user and the server still has a single
        // user.
        StartGame(server, 2f);

        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Equal(userid, GameContext.Instance.Network.GetCredentials().userid);
        Assert.Single(server.users);
    }

    [Fact]
    public void AServerThatNeverAnswersLeavesTheLoadingErrorShownThoughAStateIsSaved()
    {
        StartGame(server, 2f);
        GameContext.Instance.Player.SaveState();
        // Even with a saved state, ten seconds without answers leave the game on startup with the
        // error shown.
        StartGame(null, 10f);

        Transform loading = GameContext.Instance.GameLoader.loadingGameScreen.transform;
        Assert.Equal("startup", SceneManager.GetActiveScene().name);
        Assert.True(loading.Find("ErrorText").gameObject.activeSelf);
        Assert.False(loading.Find("LoadingLayout").gameObject.activeSelf);
    }
}
