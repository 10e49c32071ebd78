/// <summary>
/// Hands the newly unlocked card from Card.AddCards to CardCollection achievement progress.
/// </summary>
public class CardCollectionProgressValue : IAchievementProgressValue
{
    public Card card;

    public CardCollectionProgressValue(Card card)
    {
        this.card = card;
    }
}
