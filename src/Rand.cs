/// <summary>
/// The simulation's deterministic random numbers (xorshift32): clients seeded alike draw alike.
/// </summary>
public static class Rand
{
    const uint DefaultState = 2463534242;

    static uint state = DefaultState;

    public static void Seed(uint seed)
    {
        // xorshift stays at zero forever from a zero state.
        state = seed != 0 ? seed : DefaultState;
    }

    public static int Range(int max)
    {
        return Range(0, max);
    }

    /// <summary>
    /// A number from min to max - 1; min when the range is empty.
    /// </summary>
    public static int Range(int min, int max)
    {
        if (max <= min)
            return min;
        return min + (int)(Next() % (uint)(max - min));
    }

    static uint Next()
    {
        state ^= state << 13;
        state ^= state >> 17;
        state ^= state << 5;
        return state;
    }
}
