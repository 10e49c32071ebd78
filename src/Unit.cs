using Lockstep;
using UnityEngine;

public class Unit : MapObject
{
    [FixedNumber]
    public long speed = FixedMath.One;
    // Left where the unit dies; its GhostContent's animation event removes it.
    public GameObject ghost;

    protected override void Die(int attackerTeam)
    {
        if (ghost != null)
        {
            Instantiate(ghost).transform.position = transform.position;
        }
        base.Die(attackerTeam);
    }

    protected override void Move(Vector2d direction, long distance, long delta)
    {
        // The last step may end a little inside the reach; stopping exactly on it would round short.
        long step = speed.Mul(delta);
        position = new Vector2d(position.x + direction.x * step / distance, position.y + direction.y * step / distance);

        // Step out of any obstacle the unit walked into.
        foreach (SimObject obj in simulator.objects.Values)
        {
            SimCollider collider = obj as SimCollider;
            if (collider == null)
            {
                continue;
            }
            long minDistance = collider.radius + radius;
            long current = Distance(position, collider.position);
            if (current > 0 && current < minDistance)
            {
                Vector2d away = position - collider.position;
                position = new Vector2d(collider.position.x + away.x * minDistance / current, collider.position.y + away.y * minDistance / current);
            }
        }

        transform.position = position.ToVector3();
    }
}
