using UnityEngine;

/// <summary>
/// Plays a win's line rewards one after another.
/// </summary>
public class SlotsWinAnimation : MonoBehaviour
{
    /// <summary>
    /// Skips the rest of the win: the queued rewards are handed over at once.
    /// </summary>
    public void Rush()
    {
        var provider = GetComponentInParent<SlotsRewardProvider5Reels>();
        if (provider == null)
        {
            return;
        }
        provider.isRushing = true;
        provider.ProcessSafesQueue();
        provider.isRushing = false;
    }
}
