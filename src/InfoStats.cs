/*
 * Holds the player's lifetime counters for chip purchases, slot spins, safes and card purchases,
 * and converts them to and from JSON under matching key names.
 */
using System.Collections.Generic;

public class InfoStats
{
    public int numChipsGotFromInapps = 0;

    public int num3SlotSpins = 0;
    public int num5SlotSpentChips = 0;
    /// <summary>
    /// These counters are keyed by enum value; Serialize writes them with FromDictionary and
    /// Deserialize reads them back with ToEnumDictionary.
    /// </summary>
    public Dictionary<Safe.Type, int> numSafesOpened = new();
    public Dictionary<Safe.Type, int> numSafesBought = new();
    public Dictionary<Rarity, int> numCardsBought = new()
    {

    };
    public Dictionary<Rarity, int> cashSpentOnBuyingCards = new()
    {

    };
    public Dictionary<Rarity, int> chipsSpentOnBuyingCards = new();

    public Dictionary<string, int> numChipsInappsBought = new();

    public JSONObject Serialize()
    {
        var obj = new JSONObject();
        obj.AddField("numChipsGotFromInapps", numChipsGotFromInapps);
        obj.AddField("num3SlotSpins", num3SlotSpins);
        obj.AddField("num5SlotSpentChips", num5SlotSpentChips);
        obj.AddField("numSafesOpened", numSafesOpened.FromDictionary<Safe.Type>());
        obj.AddField("numSafesBought", numSafesBought.FromDictionary<Safe.Type>());
        obj.AddField("numCardsBought", numCardsBought.FromDictionary<Rarity>());
        obj.AddField("cashSpentOnBuyingCards", cashSpentOnBuyingCards.FromDictionary<Rarity>());
        obj.AddField("chipsSpentOnBuyingCards", chipsSpentOnBuyingCards.FromDictionary<Rarity>());
        return obj;
    }

    public void Deserialize(JSONObject data)
    {
        // Null data leaves every counter as it is; otherwise each counter is read from its own
        // key, so a key renamed in Serialize must be renamed here as well, or saved values will no
        // longer load into that counter.
        if (data == null) return;

        data.GetField(ref numChipsGotFromInapps, "numChipsGotFromInapps");
        data.GetField(ref num3SlotSpins, "num3SlotSpins");
        data.GetField(ref num5SlotSpentChips, "num5SlotSpentChips");
        numSafesOpened.ToEnumDictionary<Safe.Type>(data["numSafesOpened"]);
        numSafesBought.ToEnumDictionary<Safe.Type>(data["numSafesBought"]);
        numCardsBought.ToEnumDictionary<Rarity>(data["numCardsBought"]);
        cashSpentOnBuyingCards.ToEnumDictionary<Rarity>(data["cashSpentOnBuyingCards"]);
        chipsSpentOnBuyingCards.ToEnumDictionary<Rarity>(data["chipsSpentOnBuyingCards"]);
    }
}
