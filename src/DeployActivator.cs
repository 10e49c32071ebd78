using System.Collections.Generic;

/// <summary>
/// Holds freshly spawned units back until the card's deploy time has passed.
/// </summary>
public class DeployActivator : SimObject
{
    long deployTime;
    long time;
    List<MapObject> units;

    public void Setup(long deployTime, List<MapObject> units, int playerId)
    {
        this.deployTime = deployTime;
        this.units = units;
    }

    public override void Simulate(long delta)
    {
        time += delta;
        if (time < deployTime)
        {
            return;
        }

        foreach (MapObject unit in units)
        {
            unit.Deploy();
        }
        simulator.RemoveObject(this);
        Destroy(gameObject);
    }
}
