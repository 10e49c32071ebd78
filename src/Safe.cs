using System.Collections.Generic;
using UnityEngine;

public class Safe
{
    public enum Type
    {
        Regular,
        Reinforced,
        Titanium,
        Golden,
        Skull
    }

    public enum Status
    {
        Locked,
        Unlocking,
        Unlocked
    }

    public Type type;
    public int city;
    public Status status;
    /// <summary>
    /// Game time when unlocking started; for the skull safe, when it was last opened.
    /// </summary>
    public int startTime;

    public Safe(Type type, int city, Status status)
    {
        this.type = type;
        this.city = city;
        this.status = status;
    }

    public Safe(JSONObject data)
    {
        Deserialize(data);
    }

    /// <summary>
    /// Rolls one content list of the safe's drop table, adds the cards, the cash (and for the skull
    /// safe the chips) to the player, and returns what was given: card id, or a SafeReward value,
    /// to amount.
    /// </summary>
    public virtual Dictionary<string, int> Open()
    {
        var player = Singleton<GameContext>.Instance.Player;
        var loot = new Dictionary<string, int>();

        var cityDrops = SafeUtils.DropTables[type][SafeUtils.GetCityCheck(type, city)];
        foreach (var content in SafeUtils.RollContentList(cityDrops.content).list)
        {
            var roll = SafeUtils.RollSafeContent(content, city);
            if (roll.Value > 0)
            {
                loot.Increment(roll.Key, roll.Value);
            }
        }
        foreach (var entry in loot)
        {
            player.cards[entry.Key].AddCards(entry.Value);
        }

        var goldPair = SafeUtils.GetMinMaxGoldInSafe(this);
        int gold = Random.Range(goldPair.Key, goldPair.Value + 1);
        player.AddCash(gold);
        loot[SafeReward.Cash.Value] = gold;

        if (type == Type.Skull)
        {
            int chips = SafeUtils.RollSkullChips();
            player.AddChips(chips);
            loot[SafeReward.Chips.Value] = chips;
        }

        player.infoStats.numSafesOpened.Increment(type);
        ViceAchievements.Instance.RecordProgress(ViceAchievements.Type.SafeOpening, new CountProgressValue(1));
        return loot;
    }

    /// <summary>
    /// A locked safe needs its whole unlock time; otherwise the time left from startTime, never
    /// below zero.
    /// </summary>
    public virtual int GetRemainingUnlockTime()
    {
        if (status == Status.Locked)
        {
            return SafeUtils.UnlockTimes[type];
        }
        return Mathf.Max(startTime + SafeUtils.UnlockTimes[type] - Singleton<GameContext>.Instance.Time, 0);
    }

    /// <summary>
    /// Unlocks an unlocking safe whose time has run out; true when it did.
    /// </summary>
    public bool TryUnlockByTime()
    {
        if (status == Status.Unlocking && GetRemainingUnlockTime() <= 0)
        {
            status = Status.Unlocked;
            return true;
        }
        return false;
    }

    public virtual SafeUtils.SafeContentList GetFirstContentList()
    {
        return SafeUtils.DropTables[type][SafeUtils.GetCityCheck(type, city)].content[0];
    }

    public virtual JSONObject Serialize()
    {
        var json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("type", (int)type);
        json.AddField("city", city);
        json.AddField("status", (int)status);
        json.AddField("startTime", startTime);
        return json;
    }

    public virtual void Deserialize(JSONObject data)
    {
        type = (Type)(int)data["type"].n;
        status = (Status)(int)data["status"].n;
        data.GetField(ref city, "city");
        data.GetField(ref startTime, "startTime");
    }
}
