using UnityEngine;

/// <summary>
/// Collects a spin's line rewards and gives each one to the player. Every reward type has a slot
/// child named after it, where its popup flies to.
/// </summary>
public class WinSummary : MonoBehaviour
{
    public void AddReward(LineReward reward)
    {
        var player = Singleton<GameContext>.Instance.Player;
        int amount = reward.GetTotalAmount();
        switch (reward.rewardType)
        {
            case SlotsRewardProvider.RewardType.Cash:
                player.AddCash(amount);
                break;
            case SlotsRewardProvider.RewardType.Chips:
                player.AddChips(amount);
                break;
            case SlotsRewardProvider.RewardType.GoldenChips:
                player.greenChips += amount;
                break;
            case SlotsRewardProvider.RewardType.RegularSafe:
            case SlotsRewardProvider.RewardType.ReinforcedSafe:
            case SlotsRewardProvider.RewardType.TitaniumSafe:
            case SlotsRewardProvider.RewardType.GoldenSafe:
                var type = (Safe.Type)(reward.rewardType - SlotsRewardProvider.RewardType.RegularSafe);
                for (int i = 0; i < amount; i++)
                {
                    player.safeController.safes.Add(player.safeController.CreateSafe(type, player.currentCity, Safe.Status.Locked));
                }
                break;
            default:
                foreach (var card in reward.cards)
                {
                    player.cards[card.Key].AddCards(card.Value * reward.multiplier);
                }
                break;
        }
        player.SaveState();
    }

    public Vector3 GetRewardPosition(LineReward reward)
    {
        return transform.FindDeepChild(reward.rewardType.ToString()).position;
    }

    /// <summary>
    /// A card already in the summary has its own slot; a new one goes to its reward type's slot.
    /// </summary>
    public Vector3 GetCardRewardPosition(SlotsRewardProvider.RewardType rewardType, string cardId)
    {
        Transform slot = transform.FindDeepChild(cardId);
        if (slot == null)
        {
            slot = transform.FindDeepChild(rewardType.ToString());
        }
        return slot.position;
    }
}
