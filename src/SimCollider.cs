using Lockstep;

/// <summary>
/// A fixed obstacle of the map that units walk around.
/// </summary>
public class SimCollider : SimObject
{
    [FixedNumber]
    public long radius = FixedMath.One;

    public void Setup(Vector2d position, Map map)
    {
        this.position = position;
    }
}
