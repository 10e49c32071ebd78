using System.Collections.Generic;

public class LineReward
{
    /// <summary>
    /// The line's reel symbol id.
    /// </summary>
    public int reward;
    public SlotsRewardProvider.RewardType rewardType;
    public int amount;
    public int multiplier = 1;
    /// <summary>
    /// Card id to copies, for card rewards.
    /// </summary>
    public Dictionary<string, int> cards = new Dictionary<string, int>();

    public static SlotsRewardProvider.RewardType GetRewardType(int reward)
    {
        return (SlotsRewardProvider.RewardType)reward;
    }

    public int GetTotalAmount()
    {
        return amount * multiplier;
    }

    public bool IsCardReward()
    {
        return rewardType >= SlotsRewardProvider.RewardType.CommonCard && rewardType <= SlotsRewardProvider.RewardType.UniqueCard;
    }
}
