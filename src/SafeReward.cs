/// <summary>
/// Loot keys for the rewards of a safe that are not cards.
/// </summary>
public class SafeReward
{
    public static readonly SafeReward Chips = new SafeReward("Chips");
    // TutorialSafe stores its cash under "Gold".
    public static readonly SafeReward Cash = new SafeReward("Gold");

    public string Value { get; private set; }

    SafeReward(string value)
    {
        Value = value;
    }
}
