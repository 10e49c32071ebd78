/// <summary>
/// Ids of the wins, spins and highest-rating leaderboards and of each achievement type.
/// </summary>
public interface IViceSocialIds
{
    string winsLeaderboard { get; }
    string spinsLeaderboard { get; }
    string highestRatingLeaderboard { get; }
    string GetAchievementId(ViceAchievements.Type type);
}
