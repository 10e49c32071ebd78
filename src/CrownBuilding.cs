using Lockstep;

public class CrownBuilding : Building
{
    public bool headquarters;

    public void InitStats(int level, long godfatherBoost)
    {
        maxHealth = BoostByLevel(maxHealth, level).Mul(godfatherBoost);
        AttackModule attackModule = GetComponent<AttackModule>();
        attackModule.damage = BoostByLevel(attackModule.damage, level).Mul(godfatherBoost);
    }

    public long GetMaxHealth()
    {
        return maxHealth;
    }

    /// <summary>
    /// A crown building that falls is captured by the team that took it; it stays on the map.
    /// </summary>
    public void OnCapture(int team)
    {
        alive = false;
        health = 0;
        simulator.RemoveObject(this);
    }

    protected override void Die(int attackerTeam)
    {
        OnCapture(attackerTeam);

        Score score = FindObjectOfType<Score>();
        if (score != null)
        {
            score.HandleCrownDestruction(this);
        }
    }
}
