/*
 * Builds the log of gang notifications held in the player's gf data. Setup turns each notification
 * into a LogMessage row under Viewport/Content, skipping gang tax entries and already claimed
 * ones, and then orders the rows newest first. It then requests the senders' player states, and
 * OnPlayerStatesUpdated forwards a refresh to every row so they can fill in name and level once
 * those states are cached. Close destroys the rows, requests gang info, zeroes the unseen count
 * and saves the player.
 */
using LocalizedString;
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Linq;

public class GodfatherLogPopup : MonoBehaviour
{
    public GameObject logMessagePrefab;

    private Text amountText;
    private Text descriptionText;
    private Image currencyImage;
    private Text expireText;

    private Transform content;
    private GameObject noMessagesText;

    private void Awake()
    {
        content = transform.FindDeepChild("Viewport/Content");
        noMessagesText = transform.FindDeepChild("Viewport/NoMessageText").gameObject;
    }

    public void Setup()
    {
        List<LogMessage> logMessages = new List<LogMessage>();

        foreach (JSONObject notification in Singleton<GameContext>.Instance.Player.gf.notifications)
        {
            LogMessage logMessage = AddNotification(notification);
            if (logMessage)
            {
                logMessages.Add(logMessage);
            }
        }

        // The empty-log label shows only when no row was created, including when every
        // notification was skipped.
        noMessagesText.SetActive(logMessages.Count < 1);

        // Sorts ascending by timestamp; the loop below gives the oldest the last sibling index, so
        // the newest ends up on top. Example: timestamps 10, 30, 20 sort to 10, 20, 30, which get
        // sibling indices 2, 1, 0.
        logMessages.Sort(delegate (LogMessage x, LogMessage y)
        {
            return x.GetTimestamp().CompareTo(y.GetTimestamp());
        });

        for (int i = 0; i < logMessages.Count; i++)
        {
            logMessages[i].transform.SetSiblingIndex(logMessages.Count - 1 - i);
        }

        // Rows whose sender state was already cached got name and level in SetUserId; the others
        // wait for OnPlayerStatesUpdated.
        Singleton<GameContext>.Instance.Player.gf.RequestNotificationsPlayerStates();

        // Runs after every AddNotification of this pass has added its id to seenNotifications.
        Singleton<GameContext>.Instance.ui.godfatherUI.UpdateUnseenNotifications();
        Singleton<GameContext>.Instance.ui.godfatherUI.RefreshNotificationsButton();
    }

    public LogMessage AddNotification(JSONObject notif)
    {
        // The type name is matched case-insensitively; Enum.Parse throws on a name that is not in
        // GFNetwork.Notifications, which ends Setup at that notification.
        GFNetwork.Notifications type = (GFNetwork.Notifications)System.Enum.Parse(typeof(GFNetwork.Notifications), notif["type"].str, true);

        string id = null;
        if (notif.HasField("id"))
            id = notif["id"].str;

        // Claimed ids are added by LogMessage when the player answers yes or no, so answered
        // invites and requests don't reappear; a notification without an id can't be matched here.
        if (type == GFNetwork.Notifications.GangTax || (id != null && Singleton<GameContext>.Instance.Player.gf.claimedNotifications.Contains(id)))
        {
            return null;
        }

        string userId = notif["userid"].str;

        // The row is created before the type switch, so an unhandled type still gets a row, with
        // no message text set, after the error is logged.
        LogMessage msg = Instantiate(logMessagePrefab, content, false).GetComponent<LogMessage>();
        switch (type)
        {
            case GFNetwork.Notifications.GangInvite:                msg.Setup(type, "Asks if you want certain protection... :)))".T("LOG_MESSAGE_GANG_INVITE_TEXT"));                                 break;
            case GFNetwork.Notifications.GangRequest:               msg.Setup(type, "Wants your protection... >:o".T("LOG_MESSAGE_GANG_REQUEST_TEXT"));                                          break;
            case GFNetwork.Notifications.GangRequestAccepted:       msg.Setup(type, "Accepted your gang join request".T("LOG_MESSAGE_GANG_REQUEST_ACCEPTED_TEXT"));                             break;
            case GFNetwork.Notifications.GangRequestCanceled:       msg.Setup(type, "Denied your gang join request".T("LOG_MESSAGE_GANG_REQUEST_CANCELED_TEXT"));                              break;
            case GFNetwork.Notifications.GangInviteCanceled:        msg.Setup(type, "Denied your gang invite request".T("LOG_MESSAGE_GANG_INVITE_CANCELED_TEXT"));                              break;
            case GFNetwork.Notifications.GangMemberJoined:          msg.Setup(type, "Joined your gang!".T("LOG_MESSAGE_GANG_MEMBER_JOINED_TEXT"));                                              break;
            case GFNetwork.Notifications.GangMemberLeft:            msg.Setup(type, "Left your gang.".T("LOG_MESSAGE_GANG_MEMBER_LEFT_TEXT"));                                                  break;
            case GFNetwork.Notifications.GangJoined:                msg.Setup(type, "You joined a new gang!".T("LOG_MESSAGE_GANG_JOINED_TEXT"));                                                break;
            case GFNetwork.Notifications.GangNotJoined:             msg.Setup(type, "Couldn't join gang as it's full.".T("LOG_MESSAGE_GANG_NOT_JOINED_TEXT"));                                 break;
            case GFNetwork.Notifications.GangMemberNotJoined:       msg.Setup(type, "Couldn't join your gang because it's full.".T("LOG_MESSAGE_GANG_MEMBER_NOT_JOINED_TEXT"));               break;
            case GFNetwork.Notifications.GangInviteUnable:          msg.Setup(type, "Couldn't join your gang because it's full.".T("LOG_MESSAGE_GANG_INVITE_UNABLE_TEXT"));                    break;
            case GFNetwork.Notifications.GangRequestUnable:         msg.Setup(type, "Couldn't join gang as it's full.".T("LOG_MESSAGE_GANG_REQUEST_UNABLE_TEXT"));                             break;
            case GFNetwork.Notifications.GangLeft:                  msg.Setup(type, "You are no longer protected.".T("LOG_MESSAGE_GANG_LEFT_TEXT"));                                            break;
            default: Debug.LogError("Notification log message not handled for type: " + type); break;
        }

        if (notif.HasField("id"))
        {
            msg.SetNotificationId(notif["id"].str);
        }
        msg.SetUserId(userId);
        // ts arrives as a string and is parsed as an int; this is the value Setup sorts on.
        msg.SetTimestamp(int.Parse(notif["ts"].str));

        // Records the notification as seen; skipped gang tax and claimed notifications returned
        // earlier are not added.
        Singleton<GameContext>.Instance.Player.gf.seenNotifications.Add(id);

        // Puts the newest added row first; Setup reorders all rows by timestamp afterwards, so
        // this matters only when AddNotification is called on its own.
        msg.transform.SetAsFirstSibling();
        return msg;
    }

    /// <summary>
    /// Forwards the refresh to each row under content; children without a LogMessage are skipped.
    /// </summary>
    public void OnPlayerStatesUpdated()
    {
        foreach (Transform child in content)
        {
            LogMessage logMessage = child.GetComponent<LogMessage>();
            if (logMessage)
            {
                logMessage.OnPlayerStatesUpdated();
            }
        }
    }

    public void Close()
    {
        // Destroy takes effect at the end of the frame, so the rows are still children while this
        // loop runs.
        foreach (Transform child in content)
        {
            Destroy(child.gameObject);
        }

        Singleton<GameContext>.Instance.Network.gfNetwork.GetGangInfo(null);
        // The unseen count is set to zero directly before the button is refreshed.
        Singleton<GameContext>.Instance.ui.godfatherUI.numUnseenNotifications = 0;
        Singleton<GameContext>.Instance.ui.godfatherUI.RefreshNotificationsButton();
        Singleton<GameContext>.Instance.Player.SaveState();

        // Closes through the Popup component on the same object.
        GetComponent<Popup>().Pop();
    }
}
