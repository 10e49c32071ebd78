/// <summary>
/// Hooks around each round of inputs; a live match needs none, a replay feeds recorded inputs.
/// </summary>
public interface ReplayMode
{
    void StartRound(CommandManager inputManager);

    void FinishRound(CommandManager inputManager);
}
