/// <summary>
/// Team ids as the map colours them.
/// </summary>
public static class Team
{
    public const int RED = 0;
}
