using System.Collections.Generic;
using System.Linq;
using LocalizedString;

/// <summary>
/// The card shop's daily offer: a few of the player's cards, each sold a limited number of times a
/// day, every copy dearer than the one before.
/// </summary>
public class ShopHelper
{
    public enum CardAmount
    {
        One,
        All
    }

    const int SECONDS_PER_DAY = 86400;
    const int CARDS_PER_DAY = 6;

    static readonly Dictionary<Rarity, int> MaxPurchasesPerDay = new Dictionary<Rarity, int>
    {
        { Rarity.Common, 10 },
        { Rarity.Rare, 5 },
        { Rarity.Epic, 2 },
        { Rarity.Legendary, 1 },
        { Rarity.Unique, 1 }
    };

    /// <summary>
    /// Price of the first copy of the day; the n-th copy costs n times as much.
    /// </summary>
    static readonly Dictionary<Rarity, int> BasePrices = new Dictionary<Rarity, int>
    {
        { Rarity.Common, 2 },
        { Rarity.Rare, 20 },
        { Rarity.Epic, 200 },
        { Rarity.Legendary, 2000 },
        { Rarity.Unique, 4000 }
    };

    /// <summary>
    /// Start of the day (UTC) the offer was made for.
    /// </summary>
    public int unixTime;
    /// <summary>
    /// Card id of each offered card to the copies bought today.
    /// </summary>
    public Dictionary<string, int> cardPurchases = new Dictionary<string, int>();

    public string GetCardPriceString(string cardId, CardAmount amount)
    {
        if (!CanBuy(cardId))
        {
            return "Sold out".T("CARD_SOLD_OUT");
        }
        return (amount == CardAmount.One ? GetCardCost(cardId) : GetBuyAllCost(cardId)).ToString();
    }

    public int GetTimeTillNextDay()
    {
        return unixTime + SECONDS_PER_DAY - Singleton<GameContext>.Instance.Time;
    }

    public void GenerateDailyPurchases()
    {
        int now = Singleton<GameContext>.Instance.Time;
        unixTime = now - now % SECONDS_PER_DAY;

        var offered = Singleton<GameContext>.Instance.Player.cards.Values.Where(c => c.unlocked && c.enabled).ToList();
        cardPurchases = new Dictionary<string, int>();
        while (cardPurchases.Count < CARDS_PER_DAY && offered.Count > 0)
        {
            var card = offered.Random();
            offered.Remove(card);
            cardPurchases[card.id] = 0;
        }
    }

    /// <summary>
    /// Records one bought copy and returns how many cards the buyer gets.
    /// </summary>
    public int PurchaseCard(string cardId)
    {
        cardPurchases[cardId]++;
        return 1;
    }

    public int PurchaseAll(string cardId)
    {
        int cards = GetRemainingCardsCount(cardId);
        cardPurchases[cardId] += cards;
        return cards;
    }

    public int GetCardCost(string cardId)
    {
        return GetCopyCost(cardId, cardPurchases[cardId]);
    }

    public int GetBuyAllCost(string cardId)
    {
        int cost = 0;
        for (int bought = cardPurchases[cardId]; bought < GetMaxPurchases(cardId); bought++)
        {
            cost += GetCopyCost(cardId, bought);
        }
        return cost;
    }

    public int GetRemainingCardsCount(string cardId)
    {
        return GetMaxPurchases(cardId) - cardPurchases[cardId];
    }

    public bool CanBuy(string cardId)
    {
        return cardPurchases.ContainsKey(cardId) && GetRemainingCardsCount(cardId) > 0;
    }

    public JSONObject Serialize()
    {
        var json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("unixTime", unixTime);
        var purchases = new JSONObject(JSONObject.Type.OBJECT);
        foreach (var entry in cardPurchases)
        {
            purchases.AddField(entry.Key, entry.Value);
        }
        json.AddField("cardPurchases", purchases);
        return json;
    }

    public void Deserialize(JSONObject json)
    {
        json.GetField(ref unixTime, "unixTime");
        cardPurchases = new Dictionary<string, int>();
        JSONObject purchases = json["cardPurchases"];
        for (int i = 0; i < purchases.keys.Count; i++)
        {
            cardPurchases[purchases.keys[i]] = (int)purchases.list[i].n;
        }
    }

    int GetMaxPurchases(string cardId)
    {
        return MaxPurchasesPerDay[Singleton<GameContext>.Instance.Player.cards[cardId].data.rarity];
    }

    int GetCopyCost(string cardId, int alreadyBought)
    {
        return BasePrices[Singleton<GameContext>.Instance.Player.cards[cardId].data.rarity] * (alreadyBought + 1);
    }
}
