/*
 * Base of every simulated object: the Simulator gives it an id and owner, steps it, and flags its
 * removal.
 */
using Lockstep;
using UnityEngine;

public class SimObject : MonoBehaviour
{
    public int id;
    public Simulator simulator;
    public Vector2d position;
    public bool removed;

    public virtual void Simulate(long delta)
    {
    }

    public static long Distance(Vector2d a, Vector2d b)
    {
        return (a - b).magnitude;
    }
}
