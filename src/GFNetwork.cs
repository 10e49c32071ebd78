/*
 * Sends godfather and gang requests as socket emits and handles the gangInfo answer bound in the
 * constructor. OnGangInfo decides by the answer's userid. The local player's own answer sets the
 * godfather id, gang and notifications, sets hasGangInfo and refreshes the godfather UI when a UI
 * exists. The current godfather's answer sets the godfather's gang and retries a waiting chips
 * gift. Answers for any other user are ignored.
 */
using System.Collections.Generic;
using SocketIO;

/// <summary>
/// The godfather and gang requests of the socket server. The gang info answers fill the player's
/// GodfatherUtil.
/// </summary>
public class GFNetwork
{
    public const string GANG_TAX_TYPE = "GangTax";

    public enum Notifications
    {
        GangTax,
        GangInvite,
        GangRequest,
        GangRequestAccepted,
        GangRequestCanceled,
        GangInviteCanceled,
        GangMemberJoined,
        GangMemberLeft,
        GangJoined,
        GangNotJoined,
        GangMemberNotJoined,
        GangInviteUnable,
        GangRequestUnable,
        GangLeft
    }

    /// <summary>
    /// Set once the player's own gang info has arrived after login.
    /// </summary>
    public bool hasGangInfo;

    private Network network;

    public GFNetwork(Network network)
    {
        this.network = network;
        network.socket.On("gangInfo", OnGangInfo);
    }

    /// <summary>
    /// A null id asks for the player's own gang.
    /// </summary>
    public void GetGangInfo(string userId)
    {
        var data = new JSONObject();
        data.AddField("userid", userId ?? network.GetCredentials().userid);
        network.socket.Emit("getGangInfo", data);
    }

    public void SendChipsGifts(int chips, List<string> recipients, int type, List<string> extra)
    {
        var data = new JSONObject();
        data.AddField("chips", chips);
        data.AddField("recipients", recipients.FromEnumerable(null));
        data.AddField("type", type);
        data.AddField("extra", extra.FromEnumerable(null));
        network.socket.Emit("sendChipsGifts", data);
    }

    public void DismissNotifications(List<string> notificationIds)
    {
        var data = new JSONObject();
        data.AddField("ids", notificationIds.FromEnumerable(null));
        network.socket.Emit("dismissNotifications", data);
    }

    public void JoinGang(string notificationId)
    {
        var data = new JSONObject();
        data.AddField("id", notificationId);
        network.socket.Emit("joinGang", data);
    }

    public void RejectGang(string notificationId)
    {
        var data = new JSONObject();
        data.AddField("id", notificationId);
        network.socket.Emit("rejectGang", data);
    }

    public void SendGangTax(int cash)
    {
        var gf = Singleton<GameContext>.Instance.Player.gf;

        var data = new JSONObject();
        data.AddField("cash", cash);
        data.AddField("godfather", gf.GetGodfatherId());
        network.socket.Emit("sendGangTax", data);

        // The sent tax is recorded locally right after the emit, without waiting for any server
        // reply.
        gf.AddSentCashTaxEntry(cash);
    }

    private void OnGangInfo(SocketIOEvent e)
    {
        var gf = Singleton<GameContext>.Instance.Player.gf;
        // The userid field tells whose gang this answer describes.
        string userId = e.data["userid"].str;
        var gang = new List<string>();
        gang.ToCollection(e.data["gang"]);

        // The own-player check comes first, so if the godfather id equals the player's own id,
        // this branch handles the answer.
        if (userId == network.GetCredentials().userid)
        {
            gf.SetGodfatherId(e.data["godfather"].str);
            gf.gangIds = gang;
            // The notifications are replaced before old ones are dismissed, so the dismissal works
            // on the list just received.
            gf.notifications = e.data["notifications"].list;
            gf.MarkDirty();
            gf.DismissOldNotifications();
            hasGangInfo = true;
            // The UI may not exist yet; the gang info is still stored and hasGangInfo is still
            // set.
            if (Singleton<GameContext>.Instance.ui != null)
            {
                Singleton<GameContext>.Instance.ui.godfatherUI.OnGangInfo();
            }
        }
        else if (userId == gf.GetGodfatherId())
        {
            // Gifts wait for this answer (GodfatherUtil.SetUnsentChipsGift).
            gf.godfathersGangIds = gang;
            gf.CheckUnsentChipsGift();
        }
    }
}
