using UnityEngine;

/// <summary>
/// Base of the slot machines' reward providers.
/// </summary>
public class SlotsRewardProvider : MonoBehaviour
{
    /// <summary>
    /// Values are the reel symbol ids, so a line's symbol is its reward type.
    /// </summary>
    public enum RewardType
    {
        Cash,
        Chips,
        GoldenChips,
        CommonCard,
        RareCard,
        EpicCard,
        LegendaryCard,
        UniqueCard,
        RegularSafe,
        ReinforcedSafe,
        TitaniumSafe,
        GoldenSafe
    }
}
