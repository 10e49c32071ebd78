using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The godfather screen's notification button, with a badge counting log entries not seen yet.
/// </summary>
public class GodfatherUI : MonoBehaviour
{
    public int numUnseenNotifications;
    public GameObject notificationsBadge;
    public Text notificationsCountText;

    /// <summary>
    /// Counts what the log would list (no gang tax, nothing answered) that it has not listed yet.
    /// </summary>
    public void UpdateUnseenNotifications()
    {
        GodfatherUtil gf = Singleton<GameContext>.Instance.Player.gf;
        numUnseenNotifications = 0;
        foreach (JSONObject notification in gf.notifications)
        {
            string id = notification.HasField("id") ? notification["id"].str : null;
            if (notification["type"].str != GFNetwork.GANG_TAX_TYPE && !gf.claimedNotifications.Contains(id) && !gf.seenNotifications.Contains(id))
            {
                numUnseenNotifications++;
            }
        }
    }

    public void RefreshNotificationsButton()
    {
        notificationsBadge.SetActive(numUnseenNotifications > 0);
        notificationsCountText.text = numUnseenNotifications.ToString();
    }
}
