using System.Collections.Generic;

/// <summary>
/// Reward provider of the five-reel machine. Safe rewards wait in a queue while a win is rushed.
/// </summary>
public class SlotsRewardProvider5Reels : SlotsRewardProvider
{
    public bool isRushing;
    public Queue<LineReward> safesQueue = new Queue<LineReward>();

    public void ProcessSafesQueue()
    {
        var winSummary = GetComponentInChildren<WinSummary>(true);
        while (safesQueue.Count > 0)
        {
            winSummary.AddReward(safesQueue.Dequeue());
        }
    }
}
