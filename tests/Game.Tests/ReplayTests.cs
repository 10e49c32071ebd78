using System.Collections.Generic;
using System.IO;
using Lockstep;
using UnityEngine;
using Viceprotocol.Commands;
using Xunit;

public class ReplayTests
{
    // Notes each command the simulation runs, with the step it runs at.
    class StepLog : CommandProcessor
    {
        public SimStepManager manager;
        public List<string> seen = new List<string>();

        public override void ProcessCommand(global::Command command)
        {
            var useCard = (UseCardCommand)command;
            seen.Add(manager.SimStep + ":" + useCard.Id + ":" + useCard.playerId + ":" + useCard.handId + ":" + useCard.position.x + "," + useCard.position.y);
        }
    }

    static StepLog Run(ReplayMode replayMode, CommandManager commands, System.Action<SimStepManager> during)
    {
        UnityHost.Reset();
        var manager = new GameObject("Sim").AddComponent<SimStepManager>();
        var simulator = new Simulator { Started = true };
        var log = new StepLog { manager = manager };
        simulator.AddCommandProcessor(0, log);
        simulator.AddCommandProcessor(1, log);
        manager.Setup(simulator, commands, null);
        manager.SetReplayMode(replayMode);
        UnityHost.Step(0f);
        during(manager);
        manager.FinishGame();
        return log;
    }

    [Fact]
    public void SavedRoundPlaysBackTheSameCommandsAtTheSameSteps()
    {
        var recorded = new CommandManager();
        var live = Run(null, recorded, manager =>
        {
            UnityHost.Run(0.5f, 0.125f);
            manager.AddCommand(new UseCardCommand { handId = 2, position = new Vector2d(FixedMath.One, -3), playerId = 0 });
            UnityHost.Run(1f, 0.125f);
            manager.AddCommand(new UseCardCommand { handId = 0, position = new Vector2d(7, FixedMath.Half), playerId = 1 });
            manager.AddCommand(new UseCardCommand { handId = 3, position = Vector2d.zero, playerId = 0 });
            UnityHost.Run(1f, 0.125f);
        });
        var replay = new Replay();
        replay.SaveRound(recorded.collection);
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Replay.DebugSaveReplay(replay);

        var loaded = Replay.Deserialize(File.ReadAllText(Directory.GetFiles(Application.persistentDataPath, "replay_*.txt")[0]));
        var played = Run(new ReplayPlayback(loaded), new CommandManager(), manager =>
        {
            UnityHost.Run(1f, 0.125f);
            manager.AddCommand(new UseCardCommand { handId = 1, playerId = 1 });
            UnityHost.Run(1.5f, 0.125f);
        });

        Assert.Equal(3, live.seen.Count);
        Assert.Equal(live.seen, played.seen);
    }
}
