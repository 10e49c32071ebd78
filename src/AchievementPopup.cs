/*
 * When the popup is disabled, grants its chips and experience reward to the player, refreshes any
 * UI, then destroys itself.
 */
using UnityEngine;

public class AchievementPopup : MonoBehaviour 
{
    public string achievementId;
    public int chipsReward;
    public int experienceReward;

    void OnDisable()
    {
        GameContext.Instance.Player.GiveAchievementReward(achievementId, chipsReward, experienceReward);
        if (GameContext.Instance.ui != null)
            GameContext.Instance.ui.Refresh(UI.RefreshTypes.Default);
        Destroy(gameObject);
    }
}
