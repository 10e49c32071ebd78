/// <summary>
/// Plays back a saved replay: supplies its seed, and each StartRound installs the next saved
/// round's commands.
/// </summary>
public class ReplayPlayback : ReplayMode
{
	Replay replay;
	int round = 0;

	public ReplayPlayback(Replay replay) {
		this.replay = replay;
	}

	public uint GetSeed() {
		return replay.GetSeed();
	}

	public virtual void StartRound(CommandManager inputManager) {
		inputManager.collection = replay.GetRound(round);
		round++;
	}

	public virtual void FinishRound(CommandManager inputManager) {}
}
