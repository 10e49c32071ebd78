/*
 * Stores commands per step in a dictionary and tracks the highest step ever added, which removing
 * a step never lowers. The owning CommandManager reads and clears the dictionary directly, and
 * SaveData turns it into a string-keyed dictionary of plain values.
 */
using System.Collections.Generic;
using Viceprotocol.Commands;

public class CommandCollection
{
  public CommandManager manager;

  public CommandCollection(CommandManager manager)
  {
    this.manager = manager;
  }

  public Dictionary<uint, List<Command>> commands = new Dictionary<uint, List<Command>>();
  public uint BiggestStep { get; private set; }

  public void ClearStep (uint step)
  {
    if (commands.ContainsKey(step))
      commands.Remove(step);
  }

  public void CreateStep (uint step)
  {
    if (!commands.ContainsKey(step))
      commands[step] = new List<Command>();
    // Only ever raises BiggestStep; with 5 already recorded, creating step 3 keeps 5.
    BiggestStep = BiggestStep <= step ? step : BiggestStep;
  }

  public void AddCommand(uint step, Command command)
  {
    if (!commands.ContainsKey(step))
      commands[step] = new List<Command>();
    commands[step].Add(command);
    BiggestStep = BiggestStep <= step ? step : BiggestStep;
  }

  public Dictionary<string, object> SaveData ()
  {
    Dictionary<string, object> saveData = new Dictionary<string, object>();

    foreach (var pair in commands)
    {
      var stepCommands = new List<object>();
      foreach (var command in pair.Value)
      {
        // Each stored command is cast to UseCardCommand, so every entry must be one.
        var useCard = (UseCardCommand)command;
        stepCommands.Add(new Dictionary<string, object>()
        {
          { "id", (int)command.Id }, { "hand", useCard.handId },
          { "x", useCard.position.x }, { "y", useCard.position.y }, { "player", command.playerId }
        });
      }
      // Keys become strings, so step 7 is saved under "7".
      saveData[pair.Key.ToString()] = stepCommands;
    }

    return saveData;
  }
}
