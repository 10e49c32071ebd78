/*
 * Fires at most once per Attack call, once the accumulated time reaches cooldown. Without a
 * bullet, the damage lands at once; with one, it spawns a Bullet.
 */
using Lockstep;
using UnityEngine;

public class AttackModule : MonoBehaviour
{
    public enum TargetType
    {
        Ground,
        AirAndGround,
        Building
    }

    public TargetType targetType;
    [FixedNumber]
    public long damage;
    [FixedNumber]
    public long range;
    [FixedNumber]
    public long cooldown = FixedMath.One;
    // A ranged attacker fires this prefab; without it the hit lands at once.
    public GameObject bullet;

    long time;

    public bool CanTarget(MapObject target)
    {
        // Only Building-type attackers are restricted; Ground and AirAndGround accept any target
        // here.
        return targetType != TargetType.Building || target is Building;
    }

    public void Attack(MapObject owner, MapObject target, long delta)
    {
        time += delta;
        if (time < cooldown)
        {
            return;
        }
        // Subtracting cooldown keeps the leftover time, so the rate holds across uneven deltas.
        // For example, with cooldown 1 and steps of 0.6, time goes 0.6 → 1.2 (fire, 0.2) → 0.8 →
        // 1.4 (fire, 0.4).
        time -= cooldown;

        if (bullet == null)
        {
            target.TakeDamage(damage, owner.team);
            return;
        }
        Bullet shot = Instantiate(bullet).GetComponent<Bullet>();
        owner.simulator.CreateObject(shot);
        shot.Setup(owner, target, damage);
    }
}
