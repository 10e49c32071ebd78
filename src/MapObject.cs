/*
 * A unit or building in the lockstep simulation, with position, radius and health in fixed-point
 * longs. Setup places it on the map at full health and picks up its attack module. Each simulated
 * step, a deployed, living, armed object targets the nearest living enemy it can attack, striking
 * it when within reach and otherwise calling Move, which does nothing here. TakeDamage lowers
 * health and, at zero, Die marks the object dead, removes it from the simulator and destroys its
 * GameObject.
 */
using Lockstep;
using UnityEngine;

public class MapObject : SimObject
{
    public int team;
    public bool alive = true;
    public bool deployed;
    [FixedNumber]
    public long radius = FixedMath.Half;
    [FixedNumber]
    public long maxHealth = FixedMath.One;
    [FixedNumber]
    public long health;

    protected Map map;
    protected AttackModule attack;
    long tokenValue;

    public long GetRadius()
    {
        return radius;
    }

    public void SetTokenValue(long value)
    {
        tokenValue = value;
    }

    /// <summary>
    /// Level 1 is the base value; each level above adds 10% of it.
    /// </summary>
    public static long BoostByLevel(long value, int level)
    {
        // Multiplying before dividing keeps fixed-point precision: level 1 gives value × 10 / 10,
        // level 3 gives 120%, level 0 gives 90%; the division truncates.
        return value * (9 + level) / 10;
    }

    /// <summary>
    /// Teams fight everyone but themselves, and in coop their teammate.
    /// </summary>
    public static bool AreEnemies(int team, int otherTeam)
    {
        if (team == otherTeam)
        {
            return false;
        }
        if (Singleton<GameContext>.Instance.mc.gameType == MatchController.GameType.Coop)
        {
            // In coop a team's ally is 3 − team, so teams 0 and 3 spare each other, as do 1 and 2.
            return otherTeam != GameUtil.Instance.GetTeammateId(team);
        }
        return true;
    }

    public virtual void Setup(Vector2d position, Map map, int team, bool deployed)
    {
        this.position = position;
        this.map = map;
        this.team = team;
        this.deployed = deployed;
        // Every Setup restores full health.
        health = maxHealth;
        attack = GetComponent<AttackModule>();
        transform.position = position.ToVector3();

        SpineAnimator animator = GetComponentInChildren<SpineAnimator>();
        if (animator != null)
        {
            animator.Setup(this);
        }
    }

    public void Deploy()
    {
        deployed = true;
    }

    public void TakeDamage(long damage, int attackerTeam)
    {
        // Damage to a dead object is ignored, so Die runs only once.
        if (!alive)
        {
            return;
        }
        health -= damage;
        if (health <= 0)
        {
            // Health never stays below zero.
            health = 0;
            Die(attackerTeam);
        }
    }

    protected virtual void Die(int attackerTeam)
    {
        alive = false;
        simulator.RemoveObject(this);
        Destroy(gameObject);
    }

    public override void Simulate(long delta)
    {
        // Undeployed, dead or unarmed objects neither move nor attack.
        if (!deployed || !alive || attack == null)
        {
            return;
        }

        MapObject target = FindTarget();
        if (target == null)
        {
            return;
        }

        long distance = Distance(position, target.position);
        // Reach counts both radii, so range runs edge to edge: range 1 with radii 0.5 and 0.5
        // gives 2.
        long reach = attack.range + radius + target.radius;
        if (distance <= reach)
        {
            attack.Attack(this, target, delta);
        }
        else
        {
            // The direction is not normalised; the distance is passed along for a moving subclass
            // to scale by.
            Move(target.position - position, distance, delta);
        }
    }

    /// <summary>
    /// Buildings stay where they are; units walk.
    /// </summary>
    protected virtual void Move(Vector2d direction, long distance, long delta)
    {
    }

    MapObject FindTarget()
    {
        MapObject closest = null;
        // Starting at long.MaxValue lets the first valid candidate win; with strict < a tie keeps
        // the one met first.
        long closestDistance = long.MaxValue;
        foreach (SimObject obj in simulator.objects.Values)
        {
            MapObject other = obj as MapObject;
            // Skips non-map objects, the dead, allies and whatever the attack module cannot hit.
            if (other == null || !other.alive || !AreEnemies(team, other.team) || !attack.CanTarget(other))
            {
                continue;
            }
            long distance = Distance(position, other.position);
            if (distance < closestDistance)
            {
                closest = other;
                closestDistance = distance;
            }
        }
        return closest;
    }
}
