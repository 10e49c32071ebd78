/*
 * Base player command pairing a protocol id with a player id; subclasses override Execute to act
 * on a processor.
 */
using Viceprotocol.Commands;

public abstract class Command
{
  public Viceprotocol.Commands.Command Id { get; protected set; }
  public int playerId;

  public Command()
  {
    playerId = -1;
    Id = Viceprotocol.Commands.Command.None;
  }

  /// <summary>
  /// Id stays at its default here, not None.
  /// </summary>
  public Command(int playerId)
  {
    this.playerId = playerId;
  }

  public override string ToString()
  {
    return "Command[" + playerId + "]: " + Id;
  }

  public virtual void Execute(CommandProcessor processor)
  { }

}
