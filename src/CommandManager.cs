/*
 * Wraps a CommandCollection, answering which steps have input and handing out each step's command
 * list. When Locked, every step counts as present and GetCommands swaps the step for an empty
 * list. Reconnect data rebuilds the collection: steps up to the last one are removed, the received
 * use-card messages are parsed and added, then gaps from step 1 on get empty lists.
 */
using System.Collections.Generic;
using Viceprotocol;
using Viceprotocol.Commands;
using UnityEngine;

public class CommandManager
{
  public abstract class CommandFactory
  {
    public abstract Command CreateCommand (Viceprotocol.Commands.Command id, byte[] data);
  }

  public CommandCollection collection;
  public CommandFactory factory;


  public CommandManager()
  {
    collection = new CommandCollection(this);
  }

  public bool Locked { get; set; }

  public bool HasInput (uint step)
  {
    return collection.commands.ContainsKey(step);
  }

  public void Reset ()
  {
    collection.commands.Clear();
  }

  public void ResetUpTo (uint step)
  {
    // Starts at 0, so ResetUpTo(3) removes steps 0 through 3.
    for (uint i = 0; i <= step; i++)
    {
      collection.commands.Remove(i);
    }
  }

  public bool HasSteps (uint step)
  {
    if (Locked)
      return true;

    return collection.commands.ContainsKey(step);
  }
  
  public List<Command> GetCommands (uint step)
  {
    if (Locked)
    {
      // Clearing then recreating leaves an empty list, discarding any commands already stored for
      // that step.
      collection.ClearStep(step);
      collection.CreateStep(step);
    }
    if (!collection.commands.ContainsKey(step))
    {
      Debug.LogError("No steps");
    }
    return collection.commands[step];
  }

  public void InitCommandsFromReconnectData (ReconnectCommand reconnectCommand, uint lastStep)
  {
    ResetUpTo(lastStep);
    foreach (var step in reconnectCommand.Steps)
    {
      foreach (var msg in step.Pack)
      {
        var cmd = Viceprotocol.Commands.UseCardCommand.Parser.ParseFrom(msg.Msg);
        collection.AddCommand(step.Step, UseCardCommand.CreateFromProtocol(cmd));
      }
    }

    FillEmptyCommandsToStep (lastStep);
  }

  void FillEmptyCommandsToStep (uint lastStep)
  {
    for (uint i = 1; i <= lastStep; i++)
    {
      // Add empty collection
      if (!HasSteps(i))
      {
        collection.CreateStep(i);
      }
    }
  }
}
