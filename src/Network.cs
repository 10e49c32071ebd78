using System;
using System.Collections.Generic;
using SocketIO;
using UnityEngine;

/// <summary>
/// The game's side of the socket server: requests are emitted as events and the answers arrive as
/// events too.
/// </summary>
public class Network
{
    public enum SocialNetwork
    {
        GP,
        GC
    }

    public class Credentials
    {
        public string userid;
        public string secret;
    }

    private static readonly Dictionary<MatchController.GameType, string> MATCH_SCENES = new Dictionary<MatchController.GameType, string>
    {
        { MatchController.GameType.Versus, "game" },
        { MatchController.GameType.Coop, "coop" },
        { MatchController.GameType.Deathmatch, "deathmatch" }
    };

    public SocketIOComponent socket;
    public GFNetwork gfNetwork;
    public Dictionary<string, JSONObject> playerStates = new Dictionary<string, JSONObject>();
    // Set when the server refuses this version; the menu then shows the update popup.
    public bool updateRequired;

    private Credentials credentials;
    private MatchNetwork matchNetwork;
    private Action onLoggedIn;
    private Dictionary<string, List<Action>> playerStateCallbacks = new Dictionary<string, List<Action>>();

    public Network(SocketIOComponent socket)
    {
        this.socket = socket;

        // A new device makes its own credentials; the server registers them at the first login.
        credentials = new Credentials();
        credentials.userid = PlayerPrefs.GetString("userid");
        credentials.secret = PlayerPrefs.GetString("secret");
        if (string.IsNullOrEmpty(credentials.userid))
        {
            credentials.userid = MiscUtils.RandomString(24);
            credentials.secret = MiscUtils.RandomString(32);
            SaveCredentials();
        }

        socket.On("loggedIn", OnLoggedIn);
        socket.On("playerState", OnPlayerState);
        socket.On("playerBasicStates", OnPlayerBasicStates);
        socket.On("usersInfo", OnUsersInfo);
        socket.On("matchInfo", OnMatchInfo);
        socket.On("close", OnClose);
        socket.On("forceUpdate", OnForceUpdate);

        gfNetwork = new GFNetwork(this);
    }

    public Credentials GetCredentials()
    {
        return credentials;
    }

    public void Login(Action onLoggedIn)
    {
        this.onLoggedIn = onLoggedIn;

        var data = new JSONObject();
        data.AddField("userid", credentials.userid);
        data.AddField("secret", credentials.secret);
        data.AddField("version", MatchController.BALANCE_VERSION);
        socket.Emit("login", data);
    }

    /// <summary>
    /// Links the account to a Google Play or Game Center id; the server answers with the linked
    /// account's credentials.
    /// </summary>
    public void HandleSocialLogin(string id, string name, SocialNetwork network)
    {
        var data = new JSONObject();
        data.AddField("id", id);
        data.AddField("name", name);
        data.AddField("network", network.ToString());
        socket.Emit("socialLogin", data);
    }

    public void SetMatchNetwork(MatchNetwork matchNetwork)
    {
        this.matchNetwork = matchNetwork;
    }

    public void RequestPlayerState(string userId, Action onReceived)
    {
        List<Action> callbacks;
        if (!playerStateCallbacks.TryGetValue(userId, out callbacks))
        {
            callbacks = new List<Action>();
            playerStateCallbacks[userId] = callbacks;
        }
        callbacks.Add(onReceived);

        var data = new JSONObject();
        data.AddField("userid", userId);
        socket.Emit("getPlayerState", data);
    }

    public void RequestPlayerBasicStates(HashSet<string> userIds)
    {
        var data = new JSONObject();
        data.AddField("userids", userIds.FromEnumerable(null));
        socket.Emit("getPlayerBasicStates", data);
    }

    public void GetUsersInfo(string searchText)
    {
        var data = new JSONObject();
        data.AddField("text", searchText);
        socket.Emit("searchUsers", data);
    }

    public void GetRandomUsers(int count)
    {
        var data = new JSONObject();
        data.AddField("count", count);
        socket.Emit("getRandomUsers", data);
    }

    private void SaveCredentials()
    {
        PlayerPrefs.SetString("userid", credentials.userid);
        PlayerPrefs.SetString("secret", credentials.secret);
        PlayerPrefs.Save();
    }

    private void OnLoggedIn(SocketIOEvent e)
    {
        e.data.GetField(ref credentials.userid, "userid");
        e.data.GetField(ref credentials.secret, "secret");
        SaveCredentials();
        Singleton<GameContext>.Instance.Player.SetInitialized();

        gfNetwork.GetGangInfo(null);

        if (onLoggedIn != null)
        {
            Action callback = onLoggedIn;
            onLoggedIn = null;
            callback();
        }
    }

    /// <summary>
    /// The connection to the server dropped: while the menu is up, its relogin popup logs in again.
    /// </summary>
    private void OnClose(SocketIOEvent e)
    {
        UI ui = Singleton<GameContext>.Instance.ui;
        if (ui)
        {
            ui.transform.FindDeepChild("ForceReloginPopup").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The server refuses a login from a version older than it serves: the menu loads under the
    /// update popup, which leads to the store.
    /// </summary>
    private void OnForceUpdate(SocketIOEvent e)
    {
        updateRequired = true;
        GoonSquadSceneManager.active.LoadScene("menu");
    }

    private void OnPlayerState(SocketIOEvent e)
    {
        string userId = e.data["userid"].str;
        playerStates[userId] = e.data["state"];

        List<Action> callbacks;
        if (playerStateCallbacks.TryGetValue(userId, out callbacks))
        {
            playerStateCallbacks.Remove(userId);
            foreach (Action callback in callbacks)
            {
                callback();
            }
        }
    }

    private void OnPlayerBasicStates(SocketIOEvent e)
    {
        foreach (JSONObject state in e.data["list"].list)
        {
            playerStates[state["userid"].str] = state;
        }

        if (Singleton<GameContext>.Instance.ui != null)
        {
            Singleton<GameContext>.Instance.ui.godfatherUI.FillGoons();
        }
        GodfatherLogPopup logPopup = UnityEngine.Object.FindObjectOfType<GodfatherLogPopup>();
        if (logPopup)
        {
            logPopup.OnPlayerStatesUpdated();
        }
    }

    private void OnUsersInfo(SocketIOEvent e)
    {
        SearchUserPopup searchPopup = UnityEngine.Object.FindObjectOfType<SearchUserPopup>();
        if (searchPopup)
        {
            searchPopup.OnResult(e.data);
        }
    }

    /// <summary>
    /// The server found a match: the match descriptor is the server's match info plus this
    /// player's place in it, and the match scene of its game type is loaded.
    /// </summary>
    private void OnMatchInfo(SocketIOEvent e)
    {
        var context = Singleton<GameContext>.Instance;
        JSONObject info = e.data;
        string matchId = info["matchid"].str;

        JSONObject match = info.Copy();
        match.AddField("matchId", matchId);
        match.AddField("host", info["udp"].str);
        match.AddField("playerId", info["players"].list.FindIndex(player => player.str == credentials.userid));
        // The match saved as active is one this player left unfinished.
        match.AddField("isReconnecting", context.Player.activeMatchId == matchId);

        context.Match = match;
        // A match the server filled with its bots is played against the AI, as the server says.
        context.matchType = info["bot"] ? (MatchController.MatchType)Enum.Parse(typeof(MatchController.MatchType), info["bot"].str) : MatchController.MatchType.Online;

        var gameType = (MatchController.GameType)(int)info["type"].n;
        context.Player.activeMatchId = matchId;
        context.Player.activeGameType = gameType;
        context.Player.SaveState();

        context.GameLoader.LoadMatchScene(MATCH_SCENES[gameType]);
    }
}
