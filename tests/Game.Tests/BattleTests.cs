using System;
using System.IO;
using Lockstep;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleTests
{
    readonly GameServer server = new GameServer();

    public BattleTests()
    {
        UnityHost.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "BattleTests-" + Guid.NewGuid().ToString("N"));
        SocketIOComponent.server = server;
        Scenes.Attach();
        Singleton<FtueFlow>.Instance.currentPart = FtueFlow.FtuePart.Finished;
        SceneManager.LoadScene("startup");
        UnityHost.Run(2f, 0.05f);
    }

    static MatchController StartMatch(MatchController.MatchType type, string scene)
    {
        GameContext.Instance.matchType = type;
        GameContext.Instance.GameLoader.LoadMatchScene(scene);
        UnityHost.Run(0.5f, 0.05f);
        return GameContext.Instance.mc;
    }

    [Fact]
    public void TrainingBattlePlaysACardAndEndsWithThePanel()
    {
        var mc = StartMatch(MatchController.MatchType.Training, "game");
        var me = mc.players[0];
        var hand = me.GetHandController().GetHand();
        Assert.Equal(4, new System.Collections.Generic.HashSet<int>(me.hand).Count);

        UnityHost.Run(15f, 0.05f);
        int played = me.hand[0];
        Card card = hand[0].card;
        long energy = me.energy;
        hand[0].TryToSpawn(new Vector3(0f, -5f, 0f));
        UnityHost.Run(0.2f, 0.05f);
        Assert.NotEqual(played, me.hand[0]);
        Assert.Equal(energy - card.GetSummonCost(), me.energy, FixedMath.One);

        UnityHost.Run(300f, 0.5f);
        Assert.NotEqual(MatchController.GameResult.None, mc.GetResult());
        Assert.NotNull(GameOverPanel.gameOverPanel);
    }
}
