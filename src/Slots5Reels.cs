using System.Collections;
using UnityEngine;

/// <summary>
/// The five-reel slot machine on the menu's "Slots" object. A spin is paid in green chips; the
/// reward provider picks what the reels show and pays the winning lines.
/// </summary>
public class Slots5Reels : MonoBehaviour
{
    public GreenChipsBank greenChipsBank = new GreenChipsBank();
    /// <summary>
    /// Spins since the count was last sent to analytics.
    /// </summary>
    public int TotalNumberOfSpins;
    /// <summary>
    /// Seconds the reels run at full speed before they are stopped.
    /// </summary>
    public float spinTime = 1f;

    private SlotReel[] reels;
    private SlotsRewardProvider5Reels rewardProvider;
    private bool spinning;

    void Start()
    {
        reels = GetComponentsInChildren<SlotReel>(true);
        rewardProvider = GetComponent<SlotsRewardProvider5Reels>();
        int[] symbols = new int[System.Enum.GetValues(typeof(SlotsRewardProvider.RewardType)).Length];
        for (int i = 0; i < symbols.Length; i++)
        {
            symbols[i] = i;
        }
        foreach (SlotReel reel in reels)
        {
            reel.Init(symbols, false);
        }
    }

    /// <summary>
    /// The spin button. The tutorial's two spins are free.
    /// </summary>
    public void OnSpin()
    {
        if (spinning)
        {
            return;
        }
        Player player = Singleton<GameContext>.Instance.Player;
        FtueFlow ftue = Singleton<FtueFlow>.Instance;
        bool ftueSpin = !ftue.IsFtueFinished() && ftue.currentPart == FtueFlow.FtuePart.Slots && !ftue.ftueSlotsSpin2;
        int price = ftueSpin ? 0 : Singleton<GameContext>.Instance.Config.GetCustomInt("slots_spin_price");
        if (player.greenChips < price)
        {
            return;
        }
        player.greenChips -= price;
        player.infoStats.num5SlotSpentChips += price;
        if (ftueSpin)
        {
            ftue.ftueSlotsSpin2 = ftue.ftueSlotsSpin1;
            ftue.ftueSlotsSpin1 = true;
        }
        TotalNumberOfSpins++;
        ViceAchievements.Instance.RecordProgress(ViceAchievements.Type.SlotsSpin, new CountProgressValue(1));
        player.SaveState();
        StartCoroutine(Spin());
    }

    IEnumerator Spin()
    {
        spinning = true;
        rewardProvider.HideLines();
        foreach (SlotReel reel in reels)
        {
            reel.Spin();
        }
        yield return new WaitForSeconds(spinTime);

        int[,] rows = rewardProvider.RollSymbols(reels.Length);
        float stopTime = 0f;
        for (int i = 0; i < reels.Length; i++)
        {
            stopTime = Mathf.Max(stopTime, reels[i].Stop(rows[0, i], rows[1, i], rows[2, i]));
        }
        // The reels still bounce back after they come to rest.
        yield return new WaitForSeconds(stopTime + 1f);

        yield return StartCoroutine(rewardProvider.PayLines(reels));
        spinning = false;
    }
}
