/*
 * Stores a match replay as MiniJSON data: session settings holding the seed, plus one saved
 * command collection per round. Rounds are rebuilt into UseCard commands for playback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lockstep;
using MiniJSON;
using Viceprotocol.Commands;

public class Replay {
	private Dictionary<string, object> sessionSettings;
	private List<Dictionary<string, object>> inputs = new List<Dictionary<string, object>>();

    public Replay ()
    {
	}

	public static Replay Deserialize(string replayData) {
		var replay = new Replay();
        var rawData = Json.Deserialize(replayData) as Dictionary<string, object>;
		replay.sessionSettings = rawData["session"] as Dictionary<string, object>;
		// Every input entry must be a dictionary, or the cast throws.
		replay.inputs          = (rawData["inputs"] as List<object>).ConvertAll( x => (Dictionary<string, object>)x );

		return replay;
	}

    public static void DebugSaveReplay(Replay replay, CommandCollection additionalInputs = null)
    {
        // Extra inputs are appended only for serialization and removed right after, so the replay
        // is left unchanged.
        if (additionalInputs != null) replay.inputs.Add(additionalInputs.SaveData());

        string dataPath = UnityEngine.Application.persistentDataPath;

        var startDate = DateTime.Now;
        // The name has one-second resolution, and File.Create empties any existing file of that
        // name.
        string filename = dataPath + "/replay_" + startDate.ToString("yyyy-MM-dd-HHmmss") + ".txt";
        var serializedReplay = replay.Serialize();

        if (additionalInputs != null) replay.inputs.RemoveAt(replay.inputs.Count - 1);

        File.Create(filename).Close();
        StreamWriter sw = File.AppendText(filename);
        sw.WriteLine(serializedReplay);
        sw.Close();
    }

    public string Serialize()
    {
        var replay = new Dictionary<string, object>()
        {
            {"meta",  new Dictionary<string, object>()
            {
                { "timestamp", DateTime.Now.ToString("yyyy-MM-dd-HHmmss") }
            } },
            {"session",  sessionSettings},
            {"inputs", inputs}
        };

        return Json.Serialize(replay);
    }

    public void SetSeed(uint seed) {
        // Replaces all session settings with just the seed.
        sessionSettings = new Dictionary<string, object>() { { "seed", seed } };
    }

    public uint GetSeed() {
        // Convert accepts whichever numeric type the seed has: uint after SetSeed, or the parsed
        // JSON number after Deserialize.
        return Convert.ToUInt32(sessionSettings["seed"]);
    }

    public void SaveRound(CommandCollection input) {
		inputs.Add (input.SaveData());
	}

	public CommandCollection GetRound(int round) {
		var collection = new CommandCollection(null);
		// Keys are step numbers as strings. Every step is recreated even when empty, but only
		// UseCard entries are rebuilt.
		foreach (var step in inputs[round]) {
			uint stepNumber = uint.Parse(step.Key);
			collection.CreateStep(stepNumber);
			foreach (Dictionary<string, object> data in (List<object>)step.Value) {
				if (Convert.ToInt32(data["id"]) != (int)Viceprotocol.Commands.Command.UseCard) continue;
				collection.AddCommand(stepNumber, new UseCardCommand() {
					handId = Convert.ToInt32(data["hand"]),
					position = new Vector2d(Convert.ToInt64(data["x"]), Convert.ToInt64(data["y"])),
					playerId = Convert.ToInt32(data["player"])
				});
			}
		}
		return collection;
	}
}
