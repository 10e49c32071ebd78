/// <summary>
/// Counts distinct cards at or above the goal level, starting from an empty list because the base
/// parameterless constructor skips seeding from the player's cards.
/// </summary>
public class CardUpgradeProgress : CardCollectionProgress
{
    int level;

    public CardUpgradeProgress(int cardLevel, int cardsCount)
    {
        level = cardLevel;
        targetCount = cardsCount;
    }

    public override void RecordProgress(IAchievementProgressValue value)
    {
        var card = (value as CardCollectionProgressValue).card;

        if (card.level >= level && !cards.Contains(card.id))
        {
            cards.Add(card.id);
        }
    }
}
