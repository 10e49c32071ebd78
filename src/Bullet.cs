/*
 * AttackModule creates a Bullet for a ranged attack. Setup places it at the owner, turns it to
 * face the target, and hands it to a child BulletAnimator if one exists. Each Simulate moves it
 * speed × delta toward the target's current position. When it is within one step, or the target is
 * no longer alive, it deals its damage, leaves the simulator and destroys its object.
 */
using Lockstep;
using UnityEngine;

public class Bullet : SimObject
{
    [FixedNumber]
    public long speed = FixedMath.Create(10);

    MapObject target;
    long damage;
    int team;

    public void Setup(MapObject owner, MapObject target, long damage)
    {
        position = owner.position;
        this.target = target;
        this.damage = damage;
        // The team is copied here so the damage is credited without reading the owner again.
        team = owner.team;

        Vector2d direction = target.position - position;
        transform.position = position.ToVector3();
        transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y.ToFloat(), direction.x.ToFloat()) * Mathf.Rad2Deg - 90f);

        BulletAnimator animator = GetComponentInChildren<BulletAnimator>();
        if (animator != null)
        {
            animator.Setup(this);
        }
    }

    public override void Simulate(long delta)
    {
        long step = speed.Mul(delta);
        long distance = Distance(position, target.position);
        if (!target.alive || distance <= step)
        {
            target.TakeDamage(damage, team);
            simulator.RemoveObject(this);
            Destroy(gameObject);
            return;
        }
        Vector2d direction = target.position - position;
        // Moves step along the unit direction. For example, with direction (3,4), distance 5 and
        // step 1, it moves (0.6, 0.8). The check above guarantees distance > step, so distance is
        // never zero here.
        position = new Vector2d(position.x + direction.x * step / distance, position.y + direction.y * step / distance);
        transform.position = position.ToVector3();
    }
}
