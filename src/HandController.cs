using UnityEngine;

/// <summary>
/// A player's hand panel: the cards that can be played now and the next one to come.
/// </summary>
public class HandController : MonoBehaviour
{
    public MatchProcessor player;
    public int playerId;
    public Card nextCard;
    public bool playerDestroyed;

    HandCard[] hand;

    public void Init(MatchProcessor player, int playerId)
    {
        this.player = player;
        this.playerId = playerId;

        hand = new HandCard[player.hand.Length];
        for (int i = 0; i < hand.Length; i++)
        {
            hand[i] = new HandCard(this, i);
            hand[i].card = player.GetCardFromHand(i);
        }

        Mana mana = GetComponentInChildren<Mana>(true);
        if (mana != null)
        {
            mana.Init(playerId);
        }
    }

    public HandCard[] GetHand()
    {
        return hand;
    }

    // The mana bar reads the energy every frame, so a gain or a spend needs nothing more here.
    public void OnEnergyGained(long energy)
    {
    }

    public void OnEnergyUsed(long energy)
    {
    }

    public void OnPlayerDestroyed()
    {
        playerDestroyed = true;
    }

    /// <summary>
    /// The card in the slot was played: the slot shows its new card and frees the energy held for it.
    /// </summary>
    public void UpdateHand(int handId)
    {
        HandCard handCard = hand[handId];
        handCard.card = player.GetCardFromHand(handId);
        player.ClearReserve(handCard.reservedEnergy);
        handCard.reservedEnergy = 0;
    }

    public void Next(Card card)
    {
        nextCard = card;
    }
}
