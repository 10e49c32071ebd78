/*
 * Supplies Google Play leaderboard and achievement ids through the IViceSocialIds interface as
 * fixed strings.
 */
using System; 

public class ViceSocialGooglePlayIds : IViceSocialIds
{
  #region LEADERBOARDS

  /// <summary>
  /// Each leaderboard property returns the same constant on every read.
  /// </summary>
  public string winsLeaderboard
  {
    get { return "YOUR_WINS_LEADERBOARD_ID"; }
  }

  public string spinsLeaderboard
  {
    get { return "YOUR_SPINS_LEADERBOARD_ID"; }
  }

  public string highestRatingLeaderboard
  {
    get { return "YOUR_HIGHEST_RATING_LEADERBOARD_ID"; }
  }

  #endregion

  #region ACHIEVEMENTS

  public string GetAchievementId (ViceAchievements.Type type)
  {
    // Any achievement type without a case below returns the empty string.
    string id = string.Empty;
    // Each of the six listed achievement types maps to its own fixed id string.
    switch (type)
    {
    case ViceAchievements.Type.MatchWin:
      id = "YOUR_MATCH_WIN_ACHIEVEMENT_ID";
      break;
    case ViceAchievements.Type.SlotsSpin:
      id = "YOUR_SLOTS_SPIN_ACHIEVEMENT_ID";
      break;
    case ViceAchievements.Type.CardUpgrade:
      id = "YOUR_CARD_UPGRADE_ACHIEVEMENT_ID";
      break;
    case ViceAchievements.Type.WinStreak:
      id = "YOUR_WIN_STREAK_ACHIEVEMENT_ID";
      break;
    case ViceAchievements.Type.CardCollection:
      id = "YOUR_CARD_COLLECTION_ACHIEVEMENT_ID";
      break;
    case ViceAchievements.Type.SafeOpening:
      id = "YOUR_SAFE_OPENING_ACHIEVEMENT_ID";
      break;
    }

    return id;
  }

  #endregion
}
