public interface IViceSocialIds
{
    string GetAchievementId(ViceAchievements.Type type);
}
