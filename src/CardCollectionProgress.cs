/*
 * Completes once enough distinct card ids are held, keeping the ids in a list that skips
 * duplicates. The counting constructor seeds the list from the player's unlocked cards, so a tier
 * can start complete; saved data then replaces the list through Deserialize.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardCollectionProgress : IAchievementProgress
{
    protected int targetCount;
    protected List<string> cards = new List<string>();

    /// <summary>
    /// Leaves the list empty and targetCount at zero; subclasses set the target themselves.
    /// </summary>
    public CardCollectionProgress() { }

    public CardCollectionProgress(int cardsCount)
    {        
        targetCount = cardsCount;
        var player = GameContext.Instance.Player;
        foreach (var card in player.cards)
        {
            if (card.Value.unlocked)
            {
                cards.Add(card.Value.id);
            }
        }
    }

    public virtual void RecordProgress(IAchievementProgressValue value)
    {
        // Expects a CardCollectionProgressValue, and counts the card only once it is unlocked.
        var card = (value as CardCollectionProgressValue).card;

        if (card.unlocked && !cards.Contains(card.id))
        {
            cards.Add(card.id);
        }
    }

    public float GetProgress()
    {
        if(targetCount == 0)
        {
            return 1;
        }
        // Capped at 1, e.g. 12 cards for a target of 10 gives 1, not 1.2.
        return Mathf.Min((float)cards.Count / targetCount, 1);
    }

    public string GetProgressText()
    {
        int count = cards.Count;
        if (count > targetCount)
        {
            count = targetCount;
        }
        return string.Format("{0}/{1}", count, targetCount);
    }

    public bool IsCompleted()
    {
        return cards.Count >= targetCount;
    }

    /// <summary>
    /// Only the ids are saved; the target comes from config at load.
    /// </summary>
    public JSONObject Serialize()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        JSONObject cardsArray = new JSONObject(JSONObject.Type.ARRAY);
        for (int i = 0; i < cards.Count; i++)
        {
            cardsArray.list.Add(JSONObject.CreateStringObject(cards[i]));
        }
        json.AddField("cards", cardsArray);
        return json;
    }

    public void Deserialize(JSONObject json)
    {
        // A missing or non-array cards field leaves the list empty.
        cards.Clear();

        JSONObject cardArray = json["cards"];
        if (cardArray != null && cardArray.IsArray)
        {
            for (int i = 0; i < cardArray.list.Count; i++)
            {
                cards.Add(cardArray.list[i].str);
            }
        }
    }
}
