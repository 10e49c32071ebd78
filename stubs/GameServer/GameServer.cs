// Stand-in for the game's socket server (not rebuilt): an in-process server behind SocketIOComponent.server. It keeps its
// users, gangs, notifications, match queues and saved matches, answers each request from that state on a later frame,
// and pairs users into matches that point at the UDP match server on this machine. Users other than the player are
// added by the caller through AddUser, RequestGang, Notify and GetMatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SocketIO;
using UnityEngine;

public class GameServer : ISocketServer
{
    const int DECK_SIZE = 8;

    public class User
    {
        public string userid;
        public string secret;
        public string name = "Player";
        public int level = 1;
        public int rating;
        public List<string> deck;
        public string godfather = "";
        public List<JSONObject> notifications = new List<JSONObject>();
        public string social;
        public bool bot;
    }

    public class Match
    {
        public string matchid;
        public int type;
        public List<string> players;
        public List<string> tokens;
        public string createdTs;
        // The match type the client plays a match filled with bots as; null for users only.
        public string bot;
    }

    // Settings: where the UDP match server listens (this machine), how long a user waits for others before the
    // server's bots fill the match, which match type such a match is played as (FakeOnline or Training), and the
    // lowest client version whose login is accepted (older ones hear forceUpdate).
    public string udpHost = "127.0.0.1";
    public int udpPort = 41234;
    public float botWaitSeconds = 5f;
    public string botMatchType = "FakeOnline";
    public int minVersion;

    public readonly Dictionary<string, User> users = new Dictionary<string, User>();
    public readonly Dictionary<string, Match> matches = new Dictionary<string, Match>();
    public readonly Dictionary<string, JSONObject> savedMatches = new Dictionary<string, JSONObject>();

    // Raised with each match created, before its players hear of it (the UDP match server takes it from here).
    public event Action<Match> matchCreated;

    readonly Dictionary<SocketIOComponent, string> sessions = new Dictionary<SocketIOComponent, string>();
    readonly Dictionary<int, List<string>> queues = new Dictionary<int, List<string>>();
    // Each user's latest search, so a search cancelled and asked again waits anew for others.
    readonly Dictionary<string, int> searches = new Dictionary<string, int>();
    int searchCount;
    readonly System.Random random = new System.Random();
    List<string> defaultDeck;

    public void OnClientEmit(SocketIOComponent client, string ev, JSONObject data)
    {
        if (ev == "login")
        {
            if (data["version"].n < minVersion)
            {
                Send(client, "forceUpdate", new JSONObject());
                return;
            }
            Login(client, data["userid"].str, data["secret"].str);
            return;
        }
        string me;
        if (!sessions.TryGetValue(client, out me))
        {
            Debug.Log("GameServer: " + ev + " before login, ignored");
            return;
        }
        User user = users[me];
        switch (ev)
        {
            case "socialLogin":
                SocialLogin(client, user, data["network"].str + ":" + data["id"].str, data["name"].str);
                break;
            case "getPlayerState":
                User other;
                if (users.TryGetValue(data["userid"].str, out other))
                {
                    var answer = new JSONObject();
                    answer.AddField("userid", other.userid);
                    answer.AddField("state", BasicState(other));
                    Send(client, "playerState", answer);
                }
                break;
            case "getPlayerBasicStates":
                Send(client, "playerBasicStates", UserList(data["userids"].list.Select(id => id.str).Where(users.ContainsKey).Select(id => users[id])));
                break;
            case "searchUsers":
                string text = data["text"].str;
                Send(client, "usersInfo", UserList(users.Values.Where(u => !u.bot && u != user && u.name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)));
                break;
            case "getRandomUsers":
                Send(client, "usersInfo", UserList(users.Values.Where(u => !u.bot && u != user).OrderBy(u => random.Next()).Take((int)data["count"].n)));
                break;
            case "getGangInfo":
                if (users.ContainsKey(data["userid"].str))
                {
                    Send(client, "gangInfo", GangInfo(data["userid"].str, me));
                }
                break;
            case "sendChipsGifts":
                var gift = new JSONObject();
                gift.AddField("chips", (int)data["chips"].n);
                gift.AddField("name", data["extra"].list.Count > 0 ? data["extra"][0].str : user.name);
                foreach (JSONObject recipient in data["recipients"].list)
                {
                    Notify(recipient.str, "GangTax", me, gift);
                }
                break;
            case "sendGangTax":
                var tax = new JSONObject();
                tax.AddField("cash", (int)data["cash"].n);
                Notify(data["godfather"].str, "GangTax", me, tax);
                break;
            case "dismissNotifications":
                var ids = new HashSet<string>(data["ids"].list.Select(id => id.str));
                user.notifications.RemoveAll(n => ids.Contains(n["id"].str));
                break;
            case "joinGang":
            case "rejectGang":
                AnswerGang(user, data["id"].str, ev == "joinGang");
                Send(client, "gangInfo", GangInfo(me, me));
                break;
            case "saveMatch":
                foreach (JSONObject player in data["players"].list)
                {
                    if (users.ContainsKey(player["userid"].str))
                    {
                        users[player["userid"].str].rating = (int)player["rating"].n;
                    }
                }
                savedMatches[data["matchid"].str] = data;
                break;
            case "getMatch":
                int type = (int)data["type"].n;
                GetMatch(me, type);
                if (queues[type].Contains(me))
                {
                    client.StartCoroutine(FillWithBots(me, type, searches[me]));
                }
                break;
            case "cancelMatch":
                CancelMatch(me);
                break;
        }
    }

    public string AddUser(string name, int level = 1, int rating = 0)
    {
        var user = new User { userid = NewId(), secret = NewId(), name = name, level = level, rating = rating, deck = DefaultDeck() };
        users[user.userid] = user;
        return user.userid;
    }

    // Drops a user's connection: its client hears "close", as from a socket, and is a stranger until it logs in again.
    public void DropConnection(string userid)
    {
        foreach (KeyValuePair<SocketIOComponent, string> session in sessions.Where(s => s.Value == userid).ToList())
        {
            sessions.Remove(session.Key);
            Send(session.Key, "close", new JSONObject());
        }
    }

    public void RequestGang(string userId, string godfatherId)
    {
        Notify(godfatherId, "GangRequest", userId, null);
    }

    // A notification of a GFNetwork.Notifications type for a user, from another; the payload travels as base64 JSON.
    public void Notify(string to, string type, string from, JSONObject payload)
    {
        User user;
        if (!users.TryGetValue(to, out user))
        {
            return;
        }
        var notification = new JSONObject();
        notification.AddField("id", NewId());
        notification.AddField("type", type);
        notification.AddField("userid", from);
        notification.AddField("ts", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
        if (payload != null)
        {
            notification.AddField("payload", Convert.ToBase64String(Encoding.UTF8.GetBytes(payload.ToString())));
        }
        user.notifications.Add(notification);
    }

    // Queues a user for a match of the type (1 Versus, 2 Coop, 3 Deathmatch); a full queue becomes a match.
    public void GetMatch(string userid, int type)
    {
        CancelMatch(userid);
        if (!queues.ContainsKey(type))
        {
            queues[type] = new List<string>();
        }
        List<string> queue = queues[type];
        queue.Add(userid);
        searches[userid] = ++searchCount;
        int size = type == 1 ? 2 : 4;
        if (queue.Count >= size)
        {
            List<string> players = queue.Take(size).ToList();
            queue.RemoveRange(0, size);
            CreateMatch(type, players, null);
        }
    }

    public void CancelMatch(string userid)
    {
        foreach (List<string> queue in queues.Values)
        {
            queue.Remove(userid);
        }
    }

    void Login(SocketIOComponent client, string userid, string secret)
    {
        User user;
        if (!users.TryGetValue(userid, out user))
        {
            user = new User { userid = userid, secret = secret, deck = DefaultDeck() };
            users[userid] = user;
        }
        else if (user.secret != secret)
        {
            Debug.Log("GameServer: wrong secret for " + userid + ", login refused");
            return;
        }
        sessions[client] = userid;
        SendCredentials(client, user);
        // A user back while a match of its runs, unsaved and within the match server's timeout, hears of it again.
        Match active = matches.Values.LastOrDefault(m => m.bot == null && m.players.Contains(userid) && !savedMatches.ContainsKey(m.matchid)
            && DateTimeOffset.UtcNow.ToUnixTimeSeconds() - long.Parse(m.createdTs) < 300);
        if (active != null)
        {
            Send(client, "matchInfo", MatchInfo(active, active.players.IndexOf(userid)));
        }
    }

    // The social id is linked to the account that first logs in with it; later it logs in to that account.
    void SocialLogin(SocketIOComponent client, User user, string social, string name)
    {
        User linked = users.Values.FirstOrDefault(u => u.social == social);
        if (linked == null)
        {
            linked = user;
            linked.social = social;
            linked.name = name;
        }
        sessions[client] = linked.userid;
        SendCredentials(client, linked);
    }

    void SendCredentials(SocketIOComponent client, User user)
    {
        var answer = new JSONObject();
        answer.AddField("userid", user.userid);
        answer.AddField("secret", user.secret);
        Send(client, "loggedIn", answer);
    }

    void AnswerGang(User user, string notificationId, bool accept)
    {
        JSONObject notification = user.notifications.FirstOrDefault(n => n["id"].str == notificationId);
        if (notification == null)
        {
            return;
        }
        user.notifications.Remove(notification);
        string other = notification["userid"].str;
        bool invite = notification["type"].str == "GangInvite";
        if (!accept)
        {
            Notify(other, invite ? "GangInviteCanceled" : "GangRequestCanceled", user.userid, null);
            return;
        }
        User goon = invite ? user : users[other];
        string godfather = invite ? other : user.userid;
        if (goon.godfather != "" && goon.godfather != godfather)
        {
            Notify(goon.godfather, "GangMemberLeft", goon.userid, null);
        }
        goon.godfather = godfather;
        if (invite)
        {
            Notify(godfather, "GangMemberJoined", goon.userid, null);
        }
        else
        {
            Notify(goon.userid, "GangRequestAccepted", godfather, null);
        }
    }

    JSONObject GangInfo(string userid, string asker)
    {
        User user = users[userid];
        var info = new JSONObject();
        info.AddField("userid", userid);
        info.AddField("godfather", user.godfather);
        var gang = new JSONObject(JSONObject.Type.ARRAY);
        foreach (User goon in users.Values.Where(u => u.godfather == userid))
        {
            gang.Add(goon.userid);
        }
        info.AddField("gang", gang);
        // Only a user's own gang info carries its notifications.
        var notifications = new JSONObject(JSONObject.Type.ARRAY);
        if (userid == asker)
        {
            user.notifications.ForEach(n => notifications.Add(n.Copy()));
        }
        info.AddField("notifications", notifications);
        return info;
    }

    IEnumerator FillWithBots(string userid, int type, int search)
    {
        yield return new WaitForSeconds(botWaitSeconds);
        if (!queues[type].Contains(userid) || searches[userid] != search)
        {
            yield break;
        }
        queues[type].Remove(userid);
        User user = users[userid];
        var players = new List<string> { userid };
        for (int i = type == 1 ? 1 : 3; i > 0; i--)
        {
            string bot = AddUser("Goon" + random.Next(1000, 10000), user.level, user.rating);
            users[bot].bot = true;
            players.Add(bot);
        }
        CreateMatch(type, players, botMatchType);
    }

    void CreateMatch(int type, List<string> players, string bot)
    {
        var match = new Match
        {
            matchid = NewId(),
            type = type,
            players = players,
            tokens = players.Select(p => NewId()).ToList(),
            createdTs = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
            bot = bot
        };
        matches[match.matchid] = match;
        if (matchCreated != null)
        {
            matchCreated(match);
        }
        foreach (KeyValuePair<SocketIOComponent, string> session in sessions.ToArray())
        {
            int index = players.IndexOf(session.Value);
            if (index >= 0)
            {
                Send(session.Key, "matchInfo", MatchInfo(match, index));
            }
        }
    }

    JSONObject MatchInfo(Match match, int index)
    {
        var info = new JSONObject();
        info.AddField("matchid", match.matchid);
        info.AddField("type", match.type);
        var players = new JSONObject(JSONObject.Type.ARRAY);
        var initdata = new JSONObject();
        foreach (string userid in match.players)
        {
            User user = users[userid];
            players.Add(userid);
            JSONObject state = BasicState(user);
            state.AddField("rating", user.rating);
            if (users.ContainsKey(user.godfather))
            {
                state.AddField("godfather", BasicState(users[user.godfather]));
            }
            var cards = new JSONObject(JSONObject.Type.ARRAY);
            foreach (string card in user.deck)
            {
                var entry = new JSONObject();
                entry.AddField("id", card);
                entry.AddField("level", 1);
                entry.AddField("count", 1);
                cards.Add(entry);
            }
            state.AddField("cards", cards);
            initdata.AddField(userid, state);
        }
        info.AddField("players", players);
        info.AddField("udp", udpHost);
        info.AddField("port", udpPort);
        info.AddField("token", match.tokens[index]);
        info.AddField("created_ts", match.createdTs);
        info.AddField("initdata", initdata);
        if (match.bot != null)
        {
            info.AddField("bot", match.bot);
        }
        return info;
    }

    static JSONObject BasicState(User user)
    {
        var state = new JSONObject();
        state.AddField("userid", user.userid);
        state.AddField("name", user.name);
        state.AddField("level", user.level);
        state.AddField("reputation", user.rating);
        return state;
    }

    static JSONObject UserList(IEnumerable<User> found)
    {
        var list = new JSONObject(JSONObject.Type.ARRAY);
        foreach (User user in found)
        {
            list.Add(BasicState(user));
        }
        var answer = new JSONObject();
        answer.AddField("list", list);
        return answer;
    }

    // A user the server knows only from its login plays the first eight cards of the first city, as a new player does.
    List<string> DefaultDeck()
    {
        if (defaultDeck == null)
        {
            JSONObject cards = new JSONObject(Resources.Load<TextAsset>("Data/cards").text)["cards"];
            defaultDeck = cards.keys.Where(id => !cards[id]["city"] || cards[id]["city"].n == 0).Take(DECK_SIZE).ToList();
        }
        return defaultDeck;
    }

    string NewId()
    {
        return Guid.NewGuid().ToString("N");
    }

    // A network answer arrives on a later frame, never inside the emit.
    void Send(SocketIOComponent client, string ev, JSONObject data)
    {
        client.StartCoroutine(Deliver(client, new SocketIOEvent(ev, data)));
    }

    static IEnumerator Deliver(SocketIOComponent client, SocketIOEvent ev)
    {
        yield return null;
        client.EmitEvent(ev);
    }
}
