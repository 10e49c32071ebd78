/*
 * Tracks the player's godfather and gang ties, and turns gang tax notifications into per-goon
 * weekly totals, claim popups and currency grants. ParseDataFromNotifications rebuilds
 * gangWeekData and the godfather gift figures from notifications, but only after MarkDirty,
 * AddSentCashTaxEntry or a chips claim sets the dirty flag, so callers that change notifications
 * or gangIds must mark the data dirty first. Each Check* method scans the same notifications for
 * unclaimed taxes, stores the matching ids and total in shared fields, and shows a popup. The
 * matching OnClaim* method then adds the currency, records those ids as claimed and saves.
 * Serialize and Deserialize keep only the claimed and seen ids and the sent cash tax history.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lockstep;
using UnityEngine;

public class GodfatherUtil
{
    private string godfatherId;
    public string GetGodfatherId() => godfatherId;
    public void SetGodfatherId(string id) => godfatherId = id;
    /// <summary>
    /// Null and empty both count as having no godfather.
    /// </summary>
    public bool HasGodfather() => godfatherId != null && godfatherId.Length > 0;

    /// <summary>
    /// While false, ParseDataFromNotifications returns at once, so readers get the figures from the
    /// last rebuild.
    /// </summary>
    private bool dirty = false;

    /// <summary>
    /// Senders listed here count as goons when notifications are parsed; chips from any other
    /// sender count as a godfather gift.
    /// </summary>
    public List<string> gangIds = new();
    /// <summary>
    /// CheckUnsentChipsGift edits this list in place, removing the player's own id before it sends.
    /// </summary>
    public List<string> godfathersGangIds = new();
    public class GoonWeekData
    {
        public int cash = 0;
        public int chips = 0;
        public bool gift = false;
    }
    /// <summary>
    /// Rebuilt from scratch on each parse with one entry per gangIds entry, so a sender who leaves
    /// the gang drops out of the totals.
    /// </summary>
    private Dictionary<string, GoonWeekData> gangWeekData = new();

    public List<JSONObject> notifications = new();
    /// <summary>
    /// Ids of notifications already paid out; every Check* scan consults it and Serialize stores
    /// it.
    /// </summary>
    public List<string> claimedNotifications = new();
    public HashSet<string> seenNotifications = new();

    public struct TimeAmountPair
    {
        public int time;
        public int amount;

        public TimeAmountPair(int time, int amount)
        {
            this.time = time;
            this.amount = amount;
        }
    }
    /// <summary>
    /// One entry per cash tax sent, stamped with GameContext time; DismissOldNotifications drops
    /// entries older than OLD_NOTIFICATIONS_TIME and the parse sums the rest.
    /// </summary>
    public List<TimeAmountPair> sentCashTaxes = new();
    private int sentCashTaxesToGodfather = 0;
    private int chipsGiftsFromGodfather = 0;
    private bool haveGiftFromGodfather = false;
    public const long INITIAL_BATTLE_BONUS = 0x10A3D; // 68157
    public const long BATTLE_BONUS_PER_LEVEL = 0x7ae; // 1966

    public const int OLD_NOTIFICATIONS_TIME = 604800; // 7 days
    public const int CHIPS_TAX_EXPIRE_TIME = 28800; // 8 hours

    public void ParseDataFromNotifications()
    {
        if (dirty == false) return;

        dirty = false;
        // Clearing and reseeding makes each rebuild start from zero, so amounts are never added
        // onto the previous run's totals.
        gangWeekData.Clear();
        chipsGiftsFromGodfather = 0;
        haveGiftFromGodfather = false;

        // Dictionary.Add throws if gangIds holds the same id twice.
        foreach (string gangId in gangIds)
            gangWeekData.Add(gangId, new GoonWeekData());

        foreach (JSONObject notification in notifications)
        {
            string type = notification["type"].str;
            string userId = notification["userid"].str;

            if (type == GFNetwork.GANG_TAX_TYPE)
            {
                var payload = JSONObject.Create(NetworkUtils.DecodeBase64(notification["payload"].str));
                // Membership in the seeded keys decides the sender's role: a goon's cash and chips
                // go to that goon's entry, chips from anyone else add to chipsGiftsFromGodfather,
                // and cash from anyone else is ignored.
                bool isFromGoon = gangWeekData.ContainsKey(userId);

                if (payload.HasField("cash"))
                {
                    if (isFromGoon) gangWeekData[userId].cash += (int)payload["cash"].n;
                }
                if (payload.HasField("chips"))
                {
                    if (isFromGoon)
                    {
                        gangWeekData[userId].chips += (int)payload["chips"].n;
                    }
                    else
                    {
                        chipsGiftsFromGodfather += (int)payload["chips"].n;
                    }

                    // The gift flag is raised only inside the expiry window and only if the
                    // notification is unclaimed: a ts of 1000 stays open through time 29800 (1000
                    // + 28800) and closes at 29801. The chips amount above is counted whether or
                    // not it has expired. int.Parse throws if ts is not an integer string.
                    if (int.Parse(notification["ts"].str) + CHIPS_TAX_EXPIRE_TIME >= Singleton<GameContext>.Instance.Time)
                    {
                        if (claimedNotifications.Contains(notification["id"].str) == false)
                        {
                            if (isFromGoon) gangWeekData[userId].gift = true;
                            else haveGiftFromGodfather = true;
                        }
                    }
                }
            }
            else
            {
                // Runs once for each notification that is not a gang tax.
                RequestNotificationsPlayerStates();
            }
        }

        // Reset before summing so the total matches exactly the entries still in sentCashTaxes;
        // entries of 100 and 250 give 350.
        sentCashTaxesToGodfather = 0;
        foreach (var tax in sentCashTaxes)
            sentCashTaxesToGodfather += tax.amount;
    }

    /// <summary>
    /// Parses first so the result is current when dirty is set; the caller receives the live
    /// dictionary, which the next rebuild clears and refills.
    /// </summary>
    public Dictionary<string, GoonWeekData> GetGangWeekData()
    {
        ParseDataFromNotifications();
        return gangWeekData;
    }

    private List<string> unclaimedTaxNotificationIds = new();
    private int unclaimedTaxAmount = 0;

    /// <summary>
    /// Totals the cash from every unclaimed gang tax notification, from any sender and with no
    /// expiry check, and shows the popup only when the sum is above zero. The HasField guards skip
    /// notifications that lack a type, id or payload.
    /// </summary>
    public void CheckUnclaimedCashTax()
    {
        unclaimedTaxNotificationIds.Clear();

        int amount = 0;
        foreach (var noti in notifications)
        {
            if (noti.HasField("type") &&noti["type"].str == GFNetwork.GANG_TAX_TYPE && noti.HasField("id") && claimedNotifications.Contains(noti["id"].str) == false && noti.HasField("payload"))
            {
                var payload = JSONObject.Create(NetworkUtils.DecodeBase64(noti["payload"].str));
                if (payload.HasField("cash"))
                {
                    unclaimedTaxNotificationIds.Add(noti["id"].str);
                    amount += (int)payload["cash"].n;
                }
            }
        }
        if (amount > 0)
        {
            unclaimedTaxAmount = amount;
            var popup = PopupController.main.Show(PopupType.UnclaimedCashTax);
            popup.GetComponent<UnclaimedCashTaxPopup>().SetupCash(unclaimedTaxAmount);
        }

        // Clearing this keeps a later OnClaimChipsTax from chaining into another godfather gang
        // check.
        claimingGodfatherChipsGift = false;
    }
    /// <summary>
    /// Pays out what the last check stored: the ids become claimed, the cash is added and the state
    /// is saved. The pending fields are then reset, so a repeated call adds nothing.
    /// </summary>
    public void OnClaimCashTax()
    {
        claimedNotifications.AddRange(unclaimedTaxNotificationIds);

        Singleton<GameContext>.Instance.Player.AddCash(unclaimedTaxAmount);

        if (Singleton<GameContext>.Instance.ui != null)
        {
            Singleton<GameContext>.Instance.ui.Refresh();
        }

        Singleton<GameContext>.Instance.Player.SaveState();

        unclaimedTaxNotificationIds.Clear();
        unclaimedTaxAmount = 0;
    }

    private bool showedLoginUnclaimedCashTax = false;
    /// <summary>
    /// Runs the cash check only on this instance's first call; later calls do nothing.
    /// </summary>
    public void CheckShowUnclaimedCashTaxOnLogin()
    {
        if (showedLoginUnclaimedCashTax == false)
        {
            showedLoginUnclaimedCashTax = true;
            CheckUnclaimedCashTax();
        }
    }

    /// <summary>
    /// Gathers the unexpired, unclaimed chips tax notifications sent by playerId and shows one
    /// popup for their total. Returns true when a popup is shown or pending and false when nothing
    /// is owed.
    /// </summary>
    public bool CheckUnclaimedChipsTaxFromPlayer(string playerId)
    {
        unclaimedTaxNotificationIds.Clear();

        int amount = 0;
        string playerName = string.Empty;
        var playerStates = Singleton<GameContext>.Instance.Network.playerStates;
        // A name from the cached player state takes priority; the payload's name fills in only
        // when no name was found there.
        if (playerStates.ContainsKey(playerId) && playerStates[playerId] != null)
        {
            playerName = playerStates[playerId]["name"].str;
        }
        foreach (var noti in notifications)
        {
            if (noti["type"].str == GFNetwork.GANG_TAX_TYPE &&
                noti["userid"].str == playerId &&
                int.Parse(noti["ts"].str) + CHIPS_TAX_EXPIRE_TIME >= Singleton<GameContext>.Instance.Time &&
                claimedNotifications.Contains(noti["id"].str) == false)
            {
                var payload = JSONObject.Create(NetworkUtils.DecodeBase64(noti["payload"].str));
                if (payload.HasField("chips"))
                {
                    unclaimedTaxNotificationIds.Add(noti["id"].str);
                    amount += (int)payload["chips"].n;
                    if (playerName.Length == 0 && payload.HasField("name"))
                    {
                        playerName = payload["name"].str;
                    }
                }
            }
        }

        claimingGodfatherChipsGift = false;

        if (amount > 0)
        {
            // The sender's name comes with its state: the popup waits until the state has arrived.
            if (!playerStates.ContainsKey(playerId))
            {
                // The callback reruns the whole scan, so claims made while the state is loading
                // are reflected when it arrives.
                Singleton<GameContext>.Instance.Network.RequestPlayerState(playerId, () => CheckUnclaimedChipsTaxFromPlayer(playerId));
                return true;
            }
            unclaimedTaxAmount = amount;
            var popup = PopupController.main.Show(PopupType.UnclaimedCashTax);
            popup.GetComponent<UnclaimedCashTaxPopup>().SetupChips(unclaimedTaxAmount, playerName);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows a popup for unclaimed, unexpired chips from senders outside gangIds, one sender at a
    /// time. The first qualifying chips notification fixes playerId, and after that only that
    /// sender matches. Example: A sends 50 and 30 and B sends 20, so this call totals 80 for A;
    /// after the claim reruns it, B's 20 is shown; the next rerun finds nothing and returns false.
    /// </summary>
    public bool CheckUnclaimedChipsTaxFromGodfatherGang()
    {
        unclaimedTaxNotificationIds.Clear();

        int amount = 0;
        string playerName = string.Empty;
        string playerId = null;
        foreach (var noti in notifications)
        {
            if (noti["type"].str == GFNetwork.GANG_TAX_TYPE &&
                int.Parse(noti["ts"].str) + CHIPS_TAX_EXPIRE_TIME >= Singleton<GameContext>.Instance.Time)
            {
                string id = noti["id"].str;
                if (!claimedNotifications.Contains(id))
                {
                    string userId = noti["userid"].str;
                    if (playerId != null && playerId == userId || (playerId == null && !gangIds.Contains(userId)))
                    {
                        var payload = JSONObject.Create(NetworkUtils.DecodeBase64(noti["payload"].str));
                        if (payload.HasField("chips"))
                        {
                            unclaimedTaxNotificationIds.Add(id);
                            amount += (int)payload["chips"].n;
                            if (playerName.Length == 0 && payload.HasField("name"))
                            {
                                playerName = payload["name"].str;
                            }
                            playerId = userId;
                        }
                    }
                }
            }
        }

        if (amount > 0)
        {
            unclaimedTaxAmount = amount;
            // Makes OnClaimChipsTax call this method again after paying out, so the next sender's
            // popup follows.
            claimingGodfatherChipsGift = true;
            var popup = PopupController.main.Show(PopupType.UnclaimedCashTax);
            popup.GetComponent<UnclaimedCashTaxPopup>().SetupChips(unclaimedTaxAmount, playerName);
            return true;
        }
        return false;
    }

    private bool claimingGodfatherChipsGift = false;
    /// <summary>
    /// Sets dirty because the parsed gift flags depend on claimedNotifications. The pending fields
    /// are cleared before any chained check, and that check would clear and refill them anyway.
    /// </summary>
    public void OnClaimChipsTax()
    {
        claimedNotifications.AddRange(unclaimedTaxNotificationIds);
        dirty = true;

        Singleton<GameContext>.Instance.Player.AddChips(unclaimedTaxAmount);
        Singleton<GameContext>.Instance.Player.SaveState();

        unclaimedTaxNotificationIds.Clear();
        unclaimedTaxAmount = 0;

        if (claimingGodfatherChipsGift)
        {
            // Reset before the call, so it becomes true again only if the chained check finds
            // another sender; otherwise the chain stops.
            claimingGodfatherChipsGift = false;
            CheckUnclaimedChipsTaxFromGodfatherGang();
        }

        if (Singleton<GameContext>.Instance.ui != null)
        {
            Singleton<GameContext>.Instance.ui.Refresh();
        }
    }

    /// <summary>
    /// SetUnsentChipsGift adds to this; CheckUnsentChipsGift sends the whole amount and then zeroes
    /// it.
    /// </summary>
    private int unsentChipsGift = 0;

    /// <summary>
    /// Sends the pending chips with the player's name, using a separate notification type for each
    /// group. With a godfather, the godfather's gang minus the player gets YourGodfathersGoon and
    /// the godfather gets YourGoon. Then the player's own gang, minus anyone also in the
    /// godfather's gang and minus the player, gets YourGodfather. Nothing is sent when no chips are
    /// pending.
    /// </summary>
    public void CheckUnsentChipsGift()
    {
        if (unsentChipsGift > 0)
        {
            // A copy, so the removals below leave gangIds intact.
            var playerGangIds = new List<string>(gangIds);

            if (HasGodfather())
            {
                if (godfathersGangIds.Count > 0)
                {
                    godfathersGangIds.Remove(Singleton<GameContext>.Instance.Network.GetCredentials().userid);
                    Singleton<GameContext>.Instance.Network.gfNetwork.SendChipsGifts(unsentChipsGift, godfathersGangIds, (int)RemoteNotificationType.YourGodfathersGoon, new List<string>{Singleton<GameContext>.Instance.Player.name});
                }

                Singleton<GameContext>.Instance.Network.gfNetwork.SendChipsGifts(unsentChipsGift, new List<string>{godfatherId}, (int)RemoteNotificationType.YourGoon, new List<string>{Singleton<GameContext>.Instance.Player.name});
            }

            playerGangIds.RemoveAll(id => godfathersGangIds.Contains(id));
            if (playerGangIds.Count > 0)
            {
                playerGangIds.Remove(Singleton<GameContext>.Instance.Network.GetCredentials().userid);
                Singleton<GameContext>.Instance.Network.gfNetwork.SendChipsGifts(unsentChipsGift, playerGangIds, (int)RemoteNotificationType.YourGodfather, new List<string>{Singleton<GameContext>.Instance.Player.name});
            }

            unsentChipsGift = 0;
        }
    }

    public int GetSentCashTaxesToGodfather() => sentCashTaxesToGodfather;
    public bool DoHaveGiftFromGodfather() => haveGiftFromGodfather;
    public int GetChipsGiftsFromGodfather() => chipsGiftsFromGodfather;

    /// <summary>
    /// Adds to the pending amount instead of replacing it. With a godfather, this only requests the
    /// godfather's gang info, and the chips stay pending until CheckUnsentChipsGift runs; without
    /// one, they are sent at once.
    /// </summary>
    public void SetUnsentChipsGift(int chips)
    {
        unsentChipsGift += chips;

        if (Singleton<GameContext>.Instance.Player.gf.HasGodfather())
        {
            Singleton<GameContext>.Instance.Network.gfNetwork.GetGangInfo(Singleton<GameContext>.Instance.Player.gf.GetGodfatherId());
        }
        else
        {
            CheckUnsentChipsGift();
        }
    }

    /// <summary>
    /// Passed to SendChipsGifts as an int, so the network call receives the numbers, not the names.
    /// </summary>
    public enum RemoteNotificationType
    {
        None = 0,
        YourGoon = 3,
        YourGodfather = 4,
        YourGodfathersGoon = 5
    }

    /// <summary>
    /// Stamps the entry with the current GameContext time and marks the data dirty so the next
    /// parse sums it in.
    /// </summary>
    public void AddSentCashTaxEntry(int cash)
    {
        sentCashTaxes.Add(new TimeAmountPair(Singleton<GameContext>.Instance.Time, cash));
        MarkDirty();
    }

    /// <summary>
    /// Drops notifications and sent tax entries older than OLD_NOTIFICATIONS_TIME, passes the old
    /// notification ids to DismissNotifications, and removes those ids from claimedNotifications
    /// too. A notification with ts 0 becomes old once time passes 604800; at exactly 604800 it
    /// stays.
    /// </summary>
    public void DismissOldNotifications()
    {
        var oldNotifs = new List<string>();
        int time = Singleton<GameContext>.Instance.Time;
        foreach (var noti in notifications)
        {
            int notiTime = int.Parse(noti["ts"].str);
            if (notiTime + OLD_NOTIFICATIONS_TIME < time)
            {
                oldNotifs.Add(noti["id"].str);
            }
        }

        if (oldNotifs.Count > 0)
        {
            Singleton<GameContext>.Instance.Network.gfNetwork.DismissNotifications(oldNotifs);
        }

        notifications.RemoveAll(n => oldNotifs.Contains(n["id"].str));
        claimedNotifications.RemoveAll(id => oldNotifs.Contains(id));
        // Walks backwards so that RemoveAt never shifts an entry that has not been checked yet.
        for (int i = sentCashTaxes.Count - 1; i >= 0; i--)
        {
            if (sentCashTaxes[i].time + OLD_NOTIFICATIONS_TIME < time)
            {
                sentCashTaxes.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Collects each distinct notification sender that has no cached player state and requests them
    /// all in one batch; the HashSet removes duplicate senders, and no request is made when every
    /// sender is cached.
    /// </summary>
    public void RequestNotificationsPlayerStates()
    {
        HashSet<string> toRequest = new();
        foreach (var noti in notifications)
        {
            string userId = noti["userid"].str;
            if (!claimedNotifications.Contains(userId))
            {
                if (!Singleton<GameContext>.Instance.Network.playerStates.ContainsKey(userId))
                {
                    toRequest.Add(userId);
                }
            }
        }
        if (toRequest.Count > 0)
        {
            Singleton<GameContext>.Instance.Network.RequestPlayerBasicStates(toRequest);
        }
    }

    public void MarkDirty()
    {
        dirty = true;
    }

    /// <summary>
    /// Writes only the claimed and seen ids and the sent tax history; notifications, gang lists and
    /// the godfather id are not part of this object.
    /// </summary>
    public JSONObject Serialize()
    {
        var obj = new JSONObject();

        obj.AddField("claimedNotifications", claimedNotifications.FromEnumerable(null));
        obj.AddField("seenNotifications", seenNotifications.FromEnumerable(null));

        var sentCashTaxesJSON = new JSONObject(JSONObject.Type.ARRAY);
        foreach (var pair in sentCashTaxes)
        {
            var jsonObj = new JSONObject();
            jsonObj.AddField("time", pair.time);
            jsonObj.AddField("amount", pair.amount);
            sentCashTaxesJSON.list.Add(jsonObj);
        }
        obj.AddField("sentCashTaxes", sentCashTaxesJSON);

        return obj;
    }

    /// <summary>
    /// Replaces each stored collection with the saved contents; null data leaves the current state
    /// untouched. The keys must match those written by Serialize.
    /// </summary>
    public void Deserialize(JSONObject data)
    {
        if (data == null) return;

        claimedNotifications.Clear();
        claimedNotifications.ToCollection(data["claimedNotifications"]);
        seenNotifications.Clear();
        seenNotifications.ToCollection(data["seenNotifications"]);
        sentCashTaxes.Clear();
        var sentCashTaxesJSONList = data["sentCashTaxes"].list;
        foreach (var entry in sentCashTaxesJSONList)
            sentCashTaxes.Add(new TimeAmountPair((int)entry["time"].n, (int)entry["amount"].n));
    }

    /// <summary>
    /// Returns amount times the godfather_protection_cash_cost config fraction, rounded up, or 0
    /// before the config is initialized; 15 with 0.1 gives 1.5, which rounds up to 2. Parsing with
    /// the invariant culture reads a dot as the decimal separator in any device locale.
    /// </summary>
    public static int GetGodfatherCut(int amount)
    {
        if (Singleton<GameContext>.Instance.Config.isInitialized == false)
        {
            return 0;
        }

        float percentCut = float.Parse(Singleton<GameContext>.Instance.Config.GetCustom("godfather_protection_cash_cost"), CultureInfo.InvariantCulture);
        return Mathf.CeilToInt(amount * percentCut);
    }

    /// <summary>
    /// Grows linearly with the city index derived from rep: city 0 gives INITIAL_BATTLE_BONUS, and
    /// each further city adds BATTLE_BONUS_PER_LEVEL.
    /// </summary>
    public static long GetBattlePowerMultiplierFromRep(int rep)
    {
        int city = Singleton<GameContext>.Instance.Player.GetCityFromReputation(rep);

        return INITIAL_BATTLE_BONUS + BATTLE_BONUS_PER_LEVEL * city;
    }

    /// <summary>
    /// Uses the same linear form with both terms read from config, and returns 1 before the config
    /// is initialized. With an initial bonus of 1.1, 0.05 per level and city 2, the result is 1.1 +
    /// 0.05 × 2 = 1.2.
    /// </summary>
    public static float GetCashMultiplierFromRep(int rep)
    {
        if (Singleton<GameContext>.Instance.Config.isInitialized == false)
        {
            return 1;
        }

        int city = Singleton<GameContext>.Instance.Player.GetCityFromReputation(rep);

        float initialCashBonus = float.Parse(Singleton<GameContext>.Instance.Config.GetCustom("godfather_initial_cash_bonus"), CultureInfo.InvariantCulture);
        float cashBonusPerLevel = float.Parse(Singleton<GameContext>.Instance.Config.GetCustom("godfather_cash_bonus_per_level"), CultureInfo.InvariantCulture);

        return initialCashBonus + cashBonusPerLevel * city;
    }

    /// <summary>
    /// Turns the multiplier into a bonus percent: the ToFloat value times 100, rounded, minus 100,
    /// so a factor of 1.25 yields 25.
    /// </summary>
    public static string GetBattlePowerMultiplierPercentFromRep(int rep)
    {
        long boost = GetBattlePowerMultiplierFromRep(rep);
        int percentProtection = Mathf.RoundToInt(boost.ToFloat() * 100);
        int percentBonus = percentProtection - 100;
        return percentBonus.ToString();
    }

    public static string GetCashMultiplierPercentFromRep(int rep)
    {
        float boost = GetCashMultiplierFromRep(rep);
        // The int cast truncates toward zero, where the battle version rounds; a multiplier of 1.2
        // gives 120 − 100 = 20.
        int percentBonus = (int)(boost * 100) - 100;
        return percentBonus.ToString();
    }

    /// <summary>
    /// Applies the same conversion as GetBattlePowerMultiplierPercentFromRep to a boost passed in
    /// directly, and appends a percent sign.
    /// </summary>
    public static string GetBoostString(long boost)
    {
        int percentProtection = Mathf.RoundToInt(boost.ToFloat() * 100);
        int percentBonus = percentProtection - 100;
        return string.Format("{0}%", percentBonus);
    }
}
