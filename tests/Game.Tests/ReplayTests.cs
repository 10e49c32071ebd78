/*
 * Plays training battles and records each spawned unit, building and spell as "step name x,y".
 * Battle starts the game on a temporary data folder, waits through the menu and loads the battle
 * scene. While the scene loads, a sceneLoaded handler gives the step manager its replay mode.
 * Battle then steps with no game time until the match controller exists and hooks the spawn
 * events. One test plays live with debug build on, loads the replay file that was written and
 * expects the same spawn log. The other checks the replay HUD's speed, pause and Escape handling.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ReplayTests : System.IDisposable
{
    /// <summary>
    /// A fresh folder per instance, so the single replay_*.txt found in it comes from this test.
    /// </summary>
    readonly string dataPath = Directory.CreateTempSubdirectory("ReplayTests").FullName;

    public void Dispose()
    {
        // isDebugBuild is static, so it is reset for the other tests.
        Debug.isDebugBuild = false;
    }

    // The battle starts after the menu seconds; a replay is handed to the step manager as the scene
    // loads, before the battle deals its hands.
    MatchController Battle(ReplayMode replayMode, List<string> spawned, float menuSeconds = 2f)
    {
        Host.StartGame(new GameServer(), dataPath);
        UnityHost.Run(menuSeconds, 0.05f);
        GameContext.Instance.matchType = MatchController.MatchType.Training;
        // Runs while the scene loads, before the battle deals its hands. A null mode means a live
        // battle.
        System.Action<Scene, LoadSceneMode> handOver = (scene, mode) => Object.FindObjectOfType<SimStepManager>().SetReplayMode(replayMode);
        SceneManager.sceneLoaded += handOver;
        GameContext.Instance.GameLoader.LoadMatchScene("game");
        while (GameContext.Instance.mc == null)
        {
            // Zero-length steps run frames until the match controller appears, without adding
            // battle time.
            UnityHost.Step(0f);
        }
        // Removed so that later scene loads are not given this mode.
        SceneManager.sceneLoaded -= handOver;
        var mc = GameContext.Instance.mc;
        System.Action<SimObject> note = o => spawned.Add(mc.stepManager.SimStep + " " + o.name + " " + o.position.x + "," + o.position.y);
        mc.onUnitSpawned += u => note(u);
        mc.onBuildingSpawned += b => note(b);
        mc.onSpellSpawned += s => note(s);
        return mc;
    }

    [Fact]
    public void RecordedBattlePlaysBackFromItsSavedFileWithTheSameCommandsAtTheSameSteps()
    {
        var live = new List<string>();
        var mc = Battle(null, live);
        // Debug build is on before the battle ends, and the replay file is expected once the
        // battle is over.
        Debug.isDebugBuild = true;
        var hand = mc.players[0].GetHandController().GetHand();
        for (int i = 0; i < 3; i++)
        {
            UnityHost.Run(8f, 0.05f);
            // Three cards, 8 seconds apart, at x = -1, 0 and 1 on y = -5.
            hand[i].TryToSpawn(new Vector3(i - 1f, -5f, 0f));
        }
        UnityHost.Run(6f, 0.05f);
        var hq = mc.defaultBuildings.Select(b => b.GetComponent<CrownBuilding>()).Single(c => c.team == 1 && c.headquarters);
        // Damage equal to its full health destroys the enemy headquarters and ends the match.
        hq.TakeDamage(hq.health, 0);
        UnityHost.Run(1f, 0.05f);
        Assert.NotEqual(MatchController.GameResult.None, mc.GetResult());
        string file = Assert.Single(Directory.GetFiles(dataPath, "replay_*.txt"));

        var played = new List<string>();
        mc = Battle(new ReplayPlayback(Replay.Deserialize(File.ReadAllText(file))), played, 3f);
        UnityHost.Run(30f, 0.05f);
        // Local inputs do not enter a replay: its AI and the hand play nothing.
        mc.players[0].GetHandController().GetHand()[0].TryToSpawn(Vector3.zero);
        UnityHost.Run(1f, 0.05f);

        // Guards against both logs being empty, which would make them trivially equal.
        Assert.Contains(live, s => s.Contains("(Clone)"));
        Assert.Equal(live, played);
    }

    [Fact]
    public void ReplayHudPausesChangesSpeedAndTogglesTheReturnPopup()
    {
        var mc = Battle(null, new List<string>());
        var hud = GameObject.Find("Canvas/ReplayHud").transform;
        var speed = hud.Find("ChangeSpeedButton").GetComponent<Button>();
        uint step = mc.stepManager.SimStep;
        UnityHost.Run(2f, 0.05f);
        // Steps covered by 2 seconds at normal speed; 2x speed must cover exactly twice as many in
        // the same time.
        uint normal = mc.stepManager.SimStep - step;

        speed.onClick.Invoke();
        Assert.Equal("2x", speed.GetComponentInChildren<Text>().text);
        step = mc.stepManager.SimStep;
        UnityHost.Run(2f, 0.05f);
        Assert.Equal(2 * normal, mc.stepManager.SimStep - step);

        hud.Find("PauseButton").GetComponent<Button>().onClick.Invoke();
        Assert.True(hud.Find("PauseButton/IconPlay").gameObject.activeSelf);
        step = mc.stepManager.SimStep;
        UnityHost.Run(2f, 0.05f);
        Assert.Equal(step, mc.stepManager.SimStep);

        var popup = GameObject.Find("Canvas").transform.Find("ReturnToMainMenuPopup").gameObject;
        // Escape opens the return popup, and pressing it again closes it.
        UnityHost.PressKey(KeyCode.Escape);
        UnityHost.Step(0.05f);
        Assert.True(popup.activeSelf);
        UnityHost.PressKey(KeyCode.Escape);
        UnityHost.Step(0.05f);
        Assert.False(popup.activeSelf);
    }
}
