using Lockstep;

/// <summary>
/// A neutral target; the team that breaks it earns the crate's cash and chips.
/// </summary>
public class Crate : MapObject
{
    public const int NO_TEAM = -1;

    public void Setup(Map map)
    {
        Setup(new Vector2d(transform.position), map, NO_TEAM, true);
    }

    protected override void Die(int attackerTeam)
    {
        base.Die(attackerTeam);
        MatchProcessor player = Singleton<GameContext>.Instance.mc.players[attackerTeam];
        player.AddEarnedCash(player.RollCrateCash());
        player.AddEarnedChips(player.RollCrateChips());
    }
}
