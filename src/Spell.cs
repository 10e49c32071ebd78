/*
 * A delayed area effect in the lockstep simulation: it counts simulated time and, once delay is
 * reached, damages live enemy MapObjects within its radius plus theirs, then removes itself.
 */
using Lockstep;

/// <summary>
/// Lands after its delay and damages every enemy within its radius.
/// </summary>
public class Spell : SimObject
{
    [FixedNumber]
    public long damage;
    [FixedNumber]
    public long radius = FixedMath.One * 2;
    [FixedNumber]
    public long delay;

    int team;
    long time;

    public void Setup(Vector2d position, Map map, int team)
    {
        this.position = position;
        this.team = team;
        transform.position = position.ToVector3();
    }

    public override void Simulate(long delta)
    {
        time += delta;
        // With delay 0 it hits on its first step. With a delay of 0.3 s and 0.125 s steps, 0.25 is
        // still short, so it hits on the third step at 0.375.
        if (time < delay)
        {
            return;
        }

        foreach (SimObject obj in simulator.objects.Values)
        {
            MapObject target = obj as MapObject;
            if (target != null && target.alive && MapObject.AreEnemies(team, target.team) &&
                Distance(position, target.position) <= radius + target.radius)
            {
                target.TakeDamage(damage, team);
            }
        }
        simulator.RemoveObject(this);
        Destroy(gameObject);
    }
}
