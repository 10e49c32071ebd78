/// <summary>
/// Hooks around each round of inputs; a live match needs none, a replay feeds recorded inputs.
/// </summary>
public class ReplayMode
{
    public virtual void StartRound(CommandManager inputManager)
    {
    }

    public virtual void FinishRound(CommandManager inputManager)
    {
    }
}
