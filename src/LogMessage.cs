/*
 * One row of the gang notification log. It holds the notification's type, id, sender id and
 * timestamp, shows the message, and shows yes/no buttons for gang invites and requests. Yes or No
 * sends a join or reject for the notification id, hides the buttons and records the id as claimed.
 * Name and level come from the cached player states, through SetUserId and later
 * OnPlayerStatesUpdated.
 */
using UnityEngine;
using UnityEngine.UI;


public class LogMessage : MonoBehaviour
{
    public GFNetwork.Notifications type;

    public Text nameText;
    public Text level;
    public Text message;

    public Button buttonNo;
    public Button buttonYes;
    public RectTransform buttons;

    /// <summary>
    /// Set once name and level have been shown, so later refreshes leave them as they are.
    /// </summary>
    private bool havePlayerState;
    private string notificationId;
    private string userId;
    private int timestamp;

    /// <summary>
    /// A cached state that lacks either field is ignored and tried again on the next refresh.
    /// </summary>
    private static readonly string[] REQUIRED_PLAYER_STATE_FIELDS = { "name", "level" };

    private void Awake()
    {
        nameText = transform.FindDeepChild("Name").GetComponent<Text>();
        level = transform.FindDeepChild("LevelText").GetComponent<Text>();
        message = transform.FindDeepChild("Message").GetComponent<Text>();
        buttonNo = transform.FindDeepChild("No").GetComponent<Button>();
        buttonYes = transform.FindDeepChild("Yes").GetComponent<Button>();
        buttons = transform.FindDeepChild("Buttons") as RectTransform;
    }

    /// <summary>
    /// Buttons are only ever switched on here; for other types they keep the prefab's state.
    /// </summary>
    public void Setup(GFNetwork.Notifications type, string message)
    {
        this.type = type;
        this.message.text = message;

        if (type == GFNetwork.Notifications.GangInvite)
        {
            buttons.gameObject.SetActive(true);
        }
        else if (type == GFNetwork.Notifications.GangRequest)
        {
            buttons.gameObject.SetActive(true);
        }
    }

    public void SetNotificationId(string id)
    {
        notificationId = id;
    }

    public void SetUserId(string id)
    {
        userId = id;
        SetDataFromUserId();
    }

    public void SetTimestamp(int ts)
    {
        timestamp = ts;
    }

    public int GetTimestamp()
    {
        return timestamp;
    }

    /// <summary>
    /// Invites and requests both answer with JoinGang on the notification id; any other type sends
    /// nothing but still hides the buttons and marks the id claimed.
    /// </summary>
    public void OnYes()
    {
        if (type == GFNetwork.Notifications.GangInvite)
        {
            Singleton<GameContext>.Instance.Network.gfNetwork.JoinGang(notificationId);
        }
        else if (type == GFNetwork.Notifications.GangRequest)
        {
            Singleton<GameContext>.Instance.Network.gfNetwork.JoinGang(notificationId);
        }
        buttons.gameObject.SetActive(false);

        // GodfatherLogPopup.AddNotification skips claimed ids, so this row is not rebuilt on the
        // next Setup.
        Singleton<GameContext>.Instance.Player.gf.claimedNotifications.Add(notificationId);
    }

    public void OnNo()
    {
        if (type == GFNetwork.Notifications.GangInvite)
        {
            Singleton<GameContext>.Instance.Network.gfNetwork.RejectGang(notificationId);
        }
        else if (type == GFNetwork.Notifications.GangRequest)
        {
            Singleton<GameContext>.Instance.Network.gfNetwork.RejectGang(notificationId);
        }
        buttons.gameObject.SetActive(false);

        Singleton<GameContext>.Instance.Player.gf.claimedNotifications.Add(notificationId);
    }

    public void OnProfileButton()
    {
        // Sets the user id on the profile popup first; the state request's callback then reads
        // that user's state from the cache and fills the profile.
        PlayerProfile profile = PopupController.main.GetFirstPopup(PopupType.Profile).GetComponent<PlayerProfile>().SetUserId(userId);

        Singleton<GameContext>.Instance.Network.RequestPlayerState(userId, () => { profile.SetProfile(Singleton<GameContext>.Instance.Network.playerStates[userId]); });

        PopupController.main.Show(PopupType.Profile);
    }

    public void OnPlayerStatesUpdated()
    {
        SetDataFromUserId();
    }

    private void SetDataFromUserId()
    {
        if (!havePlayerState && Singleton<GameContext>.Instance.Network.playerStates.ContainsKey(userId))
        {
            JSONObject state = Singleton<GameContext>.Instance.Network.playerStates[userId];
            if (state.HasFields(REQUIRED_PLAYER_STATE_FIELDS))
            {
                havePlayerState = true;
                nameText.text = state["name"].str;
                // The level is a JSON number cast to int, so any fraction is dropped.
                level.text = ((int)state["level"].n).ToString();
            }
        }
    }
}
