/// <summary>
/// What a game event reports to an achievement; each progress type casts it to the value it reads.
/// </summary>
public interface IAchievementProgressValue
{
}
