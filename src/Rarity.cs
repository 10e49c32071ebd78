/// <summary>
/// Declared from lowest to highest; SafeUtils.GetMinimumCards relies on that order.
/// </summary>
public enum Rarity
{
    Common,
    Rare,
    Epic,
    Legendary,
    Unique
}
