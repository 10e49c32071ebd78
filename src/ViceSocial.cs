using UnityEngine;

/// <summary>
/// Reports achievement progress to the platform's game service. No service is rebuilt, so the
/// report is logged.
/// </summary>
public class ViceSocial : Singleton<ViceSocial>
{
    IViceSocialIds ids = new ViceSocialGooglePlayIds();

    public void RecordProgress(ViceAchievements.Type type, float progress)
    {
        Debug.Log(string.Format("[ViceSocial] {0} ({1}): {2:P0}", type, ids.GetAchievementId(type), progress));
    }
}
