using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The godfather screen: the notification button, with a badge counting log entries not seen yet,
/// and the goons panel filled from the player's gang.
/// </summary>
public class GodfatherUI : MonoBehaviour
{
    public int numUnseenNotifications;
    public GameObject notificationsBadge;
    public Text notificationsCountText;

    /// <summary>
    /// The gang info may arrive before the menu is up; then the menu's first frame takes it.
    /// </summary>
    void Start()
    {
        if (Singleton<GameContext>.Instance.Network.gfNetwork.hasGangInfo)
        {
            OnGangInfo();
        }
    }

    /// <summary>
    /// The player's gang info arrived: badge, goons (asking for the states not cached yet), once
    /// after login a waiting cash tax, and otherwise a chip gift from the godfather's side.
    /// </summary>
    public void OnGangInfo()
    {
        UpdateUnseenNotifications();
        RefreshNotificationsButton();

        var network = Singleton<GameContext>.Instance.Network;
        var missing = new HashSet<string>(Singleton<GameContext>.Instance.Player.gf.gangIds.Where(id => !network.playerStates.ContainsKey(id)));
        if (missing.Count > 0)
        {
            network.RequestPlayerBasicStates(missing);
        }
        FillGoons();

        GodfatherUtil gf = Singleton<GameContext>.Instance.Player.gf;
        gf.CheckShowUnclaimedCashTaxOnLogin();
        if (!PopupController.main.GetFirstPopup(PopupType.UnclaimedCashTax).gameObject.activeSelf)
        {
            gf.CheckUnclaimedChipsTaxFromGodfatherGang();
        }
    }

    /// <summary>
    /// One goon for each gang member whose state is cached, with this week's tributes; the last
    /// activity is the member's newest notification.
    /// </summary>
    public void FillGoons()
    {
        GoonsPanel panel = GetComponentInChildren<GoonsPanel>();
        if (panel == null)
        {
            return;
        }
        GodfatherUtil gf = Singleton<GameContext>.Instance.Player.gf;
        var weekData = gf.GetGangWeekData();
        panel.ClearGoons();
        foreach (string id in gf.gangIds)
        {
            JSONObject state;
            if (!Singleton<GameContext>.Instance.Network.playerStates.TryGetValue(id, out state) || state == null)
            {
                continue;
            }
            GodfatherUtil.GoonWeekData week;
            weekData.TryGetValue(id, out week);
            week = week ?? new GodfatherUtil.GoonWeekData();
            var times = gf.notifications.Where(n => n["userid"].str == id).Select(n => int.Parse(n["ts"].str)).ToList();
            string lastActivity = times.Count > 0 ? times.Max().ToString() : string.Empty;
            panel.AddGoon(new GoonsPanel.Goon(id, (int)state["level"].n, state["name"].str, string.Empty, (int)state["reputation"].n, week.cash, week.chips, week.gift, lastActivity));
        }
        panel.UpdateGoons();
    }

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
