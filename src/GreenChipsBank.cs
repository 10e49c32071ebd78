/*
 * Converts chips, safes and spare cards into green chips at fixed rates, adds them to the current
 * player's greenChips and saves the player state after each exchange. The rate is the chip
 * constant, or the table entry for the safe's type or the card's rarity.
 */
using System.Collections.Generic;

/// <summary>
/// Turns chips, safes and spare cards into green chips, the slots currency.
/// </summary>
public class GreenChipsBank
{
    const int GREEN_CHIPS_PER_CHIP = 10;

    static readonly Dictionary<Safe.Type, int> SafeRates = new Dictionary<Safe.Type, int>
    {
        { Safe.Type.Regular, 20 },
        { Safe.Type.Reinforced, 40 },
        { Safe.Type.Titanium, 80 },
        { Safe.Type.Golden, 400 },
        { Safe.Type.Skull, 60 }
    };

    static readonly Dictionary<Rarity, int> CardRates = new Dictionary<Rarity, int>
    {
        { Rarity.Common, 1 },
        { Rarity.Rare, 5 },
        { Rarity.Epic, 25 },
        { Rarity.Legendary, 250 },
        { Rarity.Unique, 500 }
    };

    public void ExchangeChips(int chips)
    {
        var player = Singleton<GameContext>.Instance.Player;
        // Nothing happens without enough chips; 5 chips become 50 green chips.
        if (player.HaveChips(chips))
        {
            player.PayChips(chips);
            player.greenChips += chips * GREEN_CHIPS_PER_CHIP;
            player.SaveState();
        }
    }

    public void ExchangeSafe(Safe safe, int amount)
    {
        var player = Singleton<GameContext>.Instance.Player;
        player.safeController.safes.Remove(safe);
        // The gain is the type's rate times amount: a Golden safe with amount 2 gives 800.
        player.greenChips += GetSafeExchangeRate(safe) * amount;
        player.SaveState();
    }

    public void ExchangeCard(Card card, int numCards)
    {
        var player = Singleton<GameContext>.Instance.Player;
        // Asking for more copies than the card holds changes nothing at all.
        if (card.count < numCards)
        {
            return;
        }
        card.count -= numCards;
        // Three Epic copies give 3 × 25 = 75 green chips.
        player.greenChips += GetCardExchangeRate(card) * numCards;
        player.SaveState();
        Singleton<GameContext>.Instance.ui.SetDirty();
    }

    public int GetSafeExchangeRate(Safe safe)
    {
        // A type absent from the table throws KeyNotFoundException.
        return SafeRates[safe.type];
    }

    public int GetCardExchangeRate(Card card)
    {
        return CardRates[card.data.rarity];
    }
}
