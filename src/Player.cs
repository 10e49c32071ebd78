using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The local player's profile, currencies, cards and safes. The state is kept in PlayerPrefs as
/// JSON.
/// </summary>
public class Player
{
    const string STATE_KEY = "player";
    const int NUM_DECKS = 3;
    const int DECK_SIZE = 8;
    const int TUTORIAL_CARD_SLOT = 2;
    const int FAKE_MATCHES_KEPT = 10;
    const int RATING_K_FACTOR = 32;
    const int SECONDS_PER_DAY = 86400;

    /// <summary>
    /// Experience needed to go from level i + 1 to i + 2; the last level has no entry.
    /// </summary>
    static readonly int[] LevelXp = { 20, 50, 100, 200, 400, 1000, 2000, 4000, 8000, 20000, 50000, 100000 };

    public string name = "Player";
    public int level = 1;
    public int xp;
    public int reputation;
    public int skulls;
    /// <summary>
    /// Skulls already counted in skulls that the menu has not yet shown arriving.
    /// </summary>
    public int delayedSkulls;
    public int greenChips;
    public int currentCity;
    public string[,] decks = new string[NUM_DECKS, DECK_SIZE];
    public int activeDeck;
    public Dictionary<string, Card> cards = new Dictionary<string, Card>();
    public ShopHelper shopHelper = new ShopHelper();
    public SafeController safeController = new SafeController();
    public InfoStats infoStats = new InfoStats();
    public GodfatherUtil gf = new GodfatherUtil();
    public string activeMatchId = string.Empty;
    public MatchController.GameType activeGameType = MatchController.GameType.None;
    public bool coopUnlocked;
    public bool deathmatchUnlocked;
    public int numVictoryCash;
    public int lastVictoryCashCollection;

    int cash = 100;
    int chips = 20;
    bool initialized;
    List<bool> fakeMatches = new List<bool>();
    Dictionary<string, int> cardUsage = new Dictionary<string, int>();
    HashSet<string> rewardedAchievements = new HashSet<string>();
    /// <summary>
    /// Invited friend id to whether the reward for their joining was given.
    /// </summary>
    Dictionary<string, bool> friendInvites = new Dictionary<string, bool>();
    Dictionary<string, int> featuredCardPurchases = new Dictionary<string, int>();

    /// <summary>
    /// A new player owns every card of the first city and plays them all in each deck.
    /// </summary>
    public Player()
    {
        foreach (var entry in CardData.Table)
        {
            cards[entry.Key] = new Card(entry.Key, new JSONObject(JSONObject.Type.OBJECT), entry.Value.city == 0);
        }
        var starters = cards.Values.Where(c => c.unlocked).Take(DECK_SIZE).ToList();
        // The card-upgrade tutorial points at the third deck slot (BattleCrewSlot3).
        starters.Remove(cards["ConnyAndHyde"]);
        starters.Insert(TUTORIAL_CARD_SLOT, cards["ConnyAndHyde"]);
        for (int d = 0; d < NUM_DECKS; d++)
        {
            for (int i = 0; i < starters.Count; i++)
            {
                decks[d, i] = starters[i].id;
            }
        }
    }

    public bool IsInitialized()
    {
        return initialized;
    }

    /// <summary>
    /// Reads the saved state, if any. Achievement progress is read only when the achievements are
    /// already loaded.
    /// </summary>
    public void LoadState()
    {
        string saved = PlayerPrefs.GetString(STATE_KEY, string.Empty);
        if (!string.IsNullOrEmpty(saved))
        {
            Deserialize(new JSONObject(saved));
        }
    }

    /// <summary>
    /// The player is in once the server has logged it in.
    /// </summary>
    public void SetInitialized()
    {
        initialized = true;
    }

    public void SaveState()
    {
        PlayerPrefs.SetString(STATE_KEY, Serialize().ToString());
        PlayerPrefs.Save();
    }

    public int GetCash()
    {
        return cash;
    }

    public void AddCash(int amount)
    {
        cash += amount;
    }

    public void DeductCash(int amount)
    {
        cash -= amount;
    }

    /// <summary>
    /// When the cash is short and showPopup is set, the resource purchase popup offers the cash
    /// shop's smallest pack that covers the shortfall (or its biggest).
    /// </summary>
    public bool HaveCash(int price, bool showPopup = true)
    {
        if (cash >= price)
        {
            return true;
        }
        if (showPopup)
        {
            var packs = Singleton<GameContext>.Instance.ui.GetComponentInChildren<CashShop>(true).content;
            var pack = packs.FirstOrDefault(p => p.value >= price - cash) ?? packs.Last();
            PopupController.main.GetFirstPopup(PopupType.ResourcePurchase).GetComponent<ResourceConfirmationPopup>().Init(pack);
            PopupController.main.Show(PopupType.ResourcePurchase);
        }
        return false;
    }

    public void AddChips(int amount)
    {
        chips += amount;
    }

    public void PayChips(int amount)
    {
        chips -= amount;
    }

    /// <summary>
    /// When the chips are short and showPopup is set, the menu turns to the shop page, where chips
    /// are sold.
    /// </summary>
    public bool HaveChips(int price, bool showPopup = true)
    {
        if (chips >= price)
        {
            return true;
        }
        if (showPopup)
        {
            UnityEngine.Object.FindObjectOfType<MenuButtons>().ChangePage((int)MenuButtons.MenuPages.Shop);
        }
        return false;
    }

    /// <summary>
    /// Experience left over after a level up counts toward the next one. A level up shows its popup
    /// when the menu is up.
    /// </summary>
    public void AddXp(int amount)
    {
        int before = level;
        xp += amount;
        while (level <= LevelXp.Length && xp >= LevelXp[level - 1])
        {
            xp -= LevelXp[level - 1];
            level++;
        }
        if (level > before && PopupController.main != null && PopupController.main.GetFirstPopup(PopupType.LevelUp) != null)
        {
            PopupController.main.Show(PopupType.LevelUp).GetComponent<LevelUpPopup>().UpdateInfo(level);
        }
    }

    /// <summary>
    /// Skulls stop at the number that unlocks the skull safe.
    /// </summary>
    public void AddSkulls(int amount)
    {
        int before = skulls;
        skulls = Mathf.Min(skulls + amount, SafeUtils.GetNumSkullsToUnlock());
        delayedSkulls += skulls - before;
    }

    public void AddReputation(int amount)
    {
        reputation = Mathf.Max(reputation + amount, 0);
        currentCity = GetCityFromReputation(reputation);
    }

    public void SetName(string name)
    {
        this.name = name;
    }

    /// <summary>
    /// The highest arena whose reputation the given reputation reaches.
    /// </summary>
    public int GetCityFromReputation(int rep)
    {
        int city = 0;
        for (int i = 0; i < ArenaUtil.Arenas.Count; i++)
        {
            if (ArenaUtil.Arenas[i].reputation <= rep)
            {
                city = i;
            }
        }
        return city;
    }

    public int GetCurrentCity()
    {
        return currentCity;
    }

    /// <summary>
    /// Draws win nobody; otherwise the player's bit in the result marks a winner.
    /// </summary>
    public bool HasWonMatch(MatchController.GameResult result, int playerId)
    {
        if (result == MatchController.GameResult.Draw1v1 || result == MatchController.GameResult.Draw2v2)
        {
            return false;
        }
        var playerBit = (MatchController.GameResult)(1 << playerId);
        return (result & playerBit) == playerBit;
    }

    /// <summary>
    /// Elo rating change. outcome is 1 for a win, 0 for a loss and 2 for a draw.
    /// </summary>
    public static int CalculateRating(int rating, int opponentRating, int outcome)
    {
        float expected = 1f / (1f + (float)Math.Pow(10, (opponentRating - rating) / 400f));
        float score = outcome == 1 ? 1f : outcome == 2 ? 0.5f : 0f;
        return Mathf.RoundToInt(RATING_K_FACTOR * (score - expected));
    }

    public void AddFakeMatch(bool won)
    {
        fakeMatches.Add(won);
        if (fakeMatches.Count > FAKE_MATCHES_KEPT)
        {
            fakeMatches.RemoveAt(0);
        }
    }

    /// <summary>
    /// Share of the recent matches against the AI that the player won.
    /// </summary>
    public float GetFakeMatchWinRatio()
    {
        if (fakeMatches.Count == 0)
        {
            return 0;
        }
        return (float)fakeMatches.Count(won => won) / fakeMatches.Count;
    }

    /// <summary>
    /// The local user's index in the match's player list; offline every entry is the local user.
    /// </summary>
    public int GetPlayerIdFromMatch(JSONObject matchState)
    {
        string userid = Singleton<GameContext>.Instance.Network.GetCredentials().userid;
        var players = matchState["players"].list;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].str == userid)
            {
                return i;
            }
        }
        return MatchController.OFFLINE_PLAYER_ID;
    }

    /// <summary>
    /// Grants what an online match gives besides cash: skulls, reputation, achievement progress
    /// and, for a win, a safe. Returns the safe, or null.
    /// </summary>
    public Safe ReceiveRewardsFromMatch(JSONObject data)
    {
        var matchState = JSONObject.Create(NetworkUtils.Decompress(data["data"].str));
        int playerId = GetPlayerIdFromMatch(matchState);
        var result = (MatchController.GameResult)(int)matchState["result"].n;
        bool won = HasWonMatch(result, playerId);

        AddSkulls((int)matchState["skulls"].list[playerId].n);
        if (matchState["playersResult"])
        {
            string userid = Singleton<GameContext>.Instance.Network.GetCredentials().userid;
            foreach (var playerResult in matchState["playersResult"].list)
            {
                if (playerResult["userid"].str == userid)
                {
                    AddReputation((int)playerResult["receivedRating"].n);
                }
            }
        }

        if (won)
        {
            ViceAchievements.Instance.RecordProgress(ViceAchievements.Type.MatchWin, new CountProgressValue(1));
        }
        ViceAchievements.Instance.RecordProgress(ViceAchievements.Type.WinStreak, new CountProgressValue(won ? 1 : 0));

        activeMatchId = string.Empty;
        activeGameType = MatchController.GameType.None;

        return won ? safeController.ReceiveRandomSafe() : null;
    }

    /// <summary>
    /// Victory cash collected today; the count starts again each day.
    /// </summary>
    public int GetNumVictoryCash()
    {
        if (lastVictoryCashCollection / SECONDS_PER_DAY != Singleton<GameContext>.Instance.Time / SECONDS_PER_DAY)
        {
            return 0;
        }
        return numVictoryCash;
    }

    public void AddCardUsage(Dictionary<string, int> usage)
    {
        foreach (var entry in usage)
        {
            cardUsage.Increment(entry.Key, entry.Value);
        }
    }

    public bool IsAchievementRewarded(string achievementId)
    {
        return rewardedAchievements.Contains(achievementId);
    }

    /// <summary>
    /// Each achievement tier pays once, whether from its popup or from the silent reward.
    /// </summary>
    public void GiveAchievementReward(string achievementId, int chipsReward, int experienceReward)
    {
        if (IsAchievementRewarded(achievementId))
        {
            return;
        }
        rewardedAchievements.Add(achievementId);
        AddChips(chipsReward);
        AddXp(experienceReward);
        SaveState();
    }

    public int GetNumNewFriendInvites(IEnumerable<string> friends)
    {
        return friends.Distinct().Count(id => !friendInvites.ContainsKey(id));
    }

    public void AppendNewFriendInvites(IEnumerable<string> friends)
    {
        foreach (var id in friends)
        {
            if (!friendInvites.ContainsKey(id))
            {
                friendInvites[id] = false;
            }
        }
    }

    public bool IsPendingFriendInvite(string friendId)
    {
        return friendInvites.ContainsKey(friendId) && !friendInvites[friendId];
    }

    public void SetFriendInviteRewarded(string friendId)
    {
        friendInvites[friendId] = true;
    }

    public int GetNumFeaturedCardPurchases(int promoId)
    {
        int purchases;
        featuredCardPurchases.TryGetValue(promoId.ToString(), out purchases);
        return purchases;
    }

    public void OnFeaturedCardPurchased(int promoId)
    {
        featuredCardPurchases.Increment(promoId.ToString());
    }

    JSONObject Serialize()
    {
        var json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("name", name);
        json.AddField("level", level);
        json.AddField("xp", xp);
        json.AddField("reputation", reputation);
        json.AddField("cash", cash);
        json.AddField("chips", chips);
        json.AddField("greenChips", greenChips);
        json.AddField("skulls", skulls);
        json.AddField("delayedSkulls", delayedSkulls);
        json.AddField("currentCity", currentCity);
        json.AddField("activeDeck", activeDeck);
        json.AddField("activeMatchId", activeMatchId);
        json.AddField("activeGameType", (int)activeGameType);
        json.AddField("coopUnlocked", coopUnlocked);
        json.AddField("deathmatchUnlocked", deathmatchUnlocked);
        json.AddField("numVictoryCash", numVictoryCash);
        json.AddField("lastVictoryCashCollection", lastVictoryCashCollection);

        var decksJson = new JSONObject(JSONObject.Type.ARRAY);
        for (int d = 0; d < decks.GetLength(0); d++)
        {
            var deck = new JSONObject(JSONObject.Type.ARRAY);
            for (int i = 0; i < decks.GetLength(1); i++)
            {
                deck.Add(decks[d, i] ?? string.Empty);
            }
            decksJson.Add(deck);
        }
        json.AddField("decks", decksJson);

        json.AddField("cards", cards.Values.FromEnumerable(card => card.Serialize()));
        json.AddField("shop", shopHelper.Serialize());
        json.AddField("safes", safeController.Serialize());
        json.AddField("infoStats", infoStats.Serialize());
        json.AddField("gf", gf.Serialize());
        json.AddField("achievements", ViceAchievements.Instance.Serialize());

        json.AddField("fakeMatches", fakeMatches.FromEnumerable(won => new JSONObject(won ? 1 : 0)));
        json.AddField("cardUsage", FromCounts(cardUsage));
        json.AddField("rewardedAchievements", rewardedAchievements.FromEnumerable(null));
        var invites = new JSONObject(JSONObject.Type.OBJECT);
        foreach (var entry in friendInvites)
        {
            invites.AddField(entry.Key, entry.Value);
        }
        json.AddField("friendInvites", invites);
        json.AddField("featuredCardPurchases", FromCounts(featuredCardPurchases));
        var ftue = Singleton<FtueFlow>.Instance;
        var ftueJson = new JSONObject(JSONObject.Type.OBJECT);
        ftueJson.AddField("currentPart", (int)ftue.currentPart);
        ftueJson.AddField("isGoonCashCollected", ftue.isGoonCashCollected);
        ftueJson.AddField("ftueSlotsSpin1", ftue.ftueSlotsSpin1);
        ftueJson.AddField("ftueSlotsSpin2", ftue.ftueSlotsSpin2);
        json.AddField("ftue", ftueJson);
        return json;
    }

    void Deserialize(JSONObject json)
    {
        json.GetField(ref name, "name");
        json.GetField(ref level, "level");
        json.GetField(ref xp, "xp");
        json.GetField(ref reputation, "reputation");
        json.GetField(ref cash, "cash");
        json.GetField(ref chips, "chips");
        json.GetField(ref greenChips, "greenChips");
        json.GetField(ref skulls, "skulls");
        json.GetField(ref delayedSkulls, "delayedSkulls");
        json.GetField(ref currentCity, "currentCity");
        json.GetField(ref activeDeck, "activeDeck");
        json.GetField(ref activeMatchId, "activeMatchId");
        activeGameType = (MatchController.GameType)(int)json["activeGameType"].n;
        json.GetField(ref coopUnlocked, "coopUnlocked");
        json.GetField(ref deathmatchUnlocked, "deathmatchUnlocked");
        json.GetField(ref numVictoryCash, "numVictoryCash");
        json.GetField(ref lastVictoryCashCollection, "lastVictoryCashCollection");

        var decksJson = json["decks"].list;
        for (int d = 0; d < decksJson.Count; d++)
        {
            for (int i = 0; i < decksJson[d].list.Count; i++)
            {
                decks[d, i] = decksJson[d].list[i].str;
            }
        }

        // Cards missing from the card table are dropped; table cards missing from the save keep
        // their new-player state.
        foreach (var cardJson in json["cards"].list)
        {
            string id = cardJson["id"].str;
            if (CardData.Table.ContainsKey(id))
            {
                cards[id] = new Card(id, cardJson, cardJson["unlocked"].b);
            }
        }
        shopHelper.Deserialize(json["shop"]);
        safeController.Deserialize(json["safes"]);
        infoStats.Deserialize(json["infoStats"]);
        gf.Deserialize(json["gf"]);
        if (ViceAchievements.Instance.isLoaded && json["achievements"] != null)
        {
            ViceAchievements.Instance.Deserialize(json["achievements"]);
        }

        fakeMatches = json["fakeMatches"].list.Select(won => won.n > 0).ToList();
        cardUsage = ToCounts(json["cardUsage"]);
        rewardedAchievements.Clear();
        rewardedAchievements.ToCollection(json["rewardedAchievements"]);
        friendInvites.Clear();
        JSONObject invites = json["friendInvites"];
        for (int i = 0; i < invites.keys.Count; i++)
        {
            friendInvites[invites.keys[i]] = invites.list[i].b;
        }
        featuredCardPurchases = ToCounts(json["featuredCardPurchases"]);
        var ftue = Singleton<FtueFlow>.Instance;
        JSONObject ftueJson = json["ftue"];
        ftue.currentPart = (FtueFlow.FtuePart)(int)ftueJson["currentPart"].n;
        ftueJson.GetField(ref ftue.isGoonCashCollected, "isGoonCashCollected");
        ftueJson.GetField(ref ftue.ftueSlotsSpin1, "ftueSlotsSpin1");
        ftueJson.GetField(ref ftue.ftueSlotsSpin2, "ftueSlotsSpin2");
    }

    static JSONObject FromCounts(Dictionary<string, int> counts)
    {
        var json = new JSONObject(JSONObject.Type.OBJECT);
        foreach (var entry in counts)
        {
            json.AddField(entry.Key, entry.Value);
        }
        return json;
    }

    static Dictionary<string, int> ToCounts(JSONObject json)
    {
        var counts = new Dictionary<string, int>();
        for (int i = 0; i < json.keys.Count; i++)
        {
            counts[json.keys[i]] = (int)json.list[i].n;
        }
        return counts;
    }
}
