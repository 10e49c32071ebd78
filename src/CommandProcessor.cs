/// <summary>
/// Abstract base whose virtual ProcessCommand and Simulate hooks do nothing until overridden.
/// </summary>
public abstract class CommandProcessor
{

  protected CommandProcessor ()
  {
  }

  public virtual void ProcessCommand(Command command)
  {

  }

  public virtual void Simulate(long delta)
  {

  }
}
