using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reward provider of the five-reel machine. It picks the three visible rows of each reel, then
/// pays every pay line whose symbol repeats from the first reel on at least three times. A win's
/// rewards wait in the queue and are shown one by one; a rushed win hands the rest over at once.
/// </summary>
public class SlotsRewardProvider5Reels : SlotsRewardProvider
{
    const int MIN_LINE_LENGTH = 3;

    public bool isRushing;
    public Queue<LineReward> safesQueue = new Queue<LineReward>();
    /// <summary>
    /// Chance that one pay line is set to win.
    /// </summary>
    public float winChance = 0.3f;

    /// <summary>
    /// What a line of three pays, by reward type: cash, chips and green chips amounts, card
    /// copies, safes.
    /// </summary>
    static readonly int[] Amounts = { 100, 2, 20, 10, 4, 1, 1, 1, 1, 1, 1, 1 };

    private SlotLine[] lines;
    private WinningLineMark[] marks;
    private RewardPopup rewardPopup;
    private float rowDistance;

    void Awake()
    {
        lines = GetComponentsInChildren<SlotLine>(true);
        marks = GetComponentsInChildren<WinningLineMark>(true);
        rewardPopup = GetComponentInChildren<RewardPopup>(true);
        rowDistance = GetComponentInChildren<SlotReel>(true).itemDistance;
    }

    public void HideLines()
    {
        foreach (SlotLine line in lines)
        {
            line.Hide();
        }
        foreach (WinningLineMark mark in marks)
        {
            mark.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rows 0 to 2 of the result are the top, middle and bottom symbols of each reel.
    /// </summary>
    public int[,] RollSymbols(int numReels)
    {
        int numSymbols = Amounts.Length;
        int[,] rows = new int[3, numReels];
        for (int i = 0; i < numReels; i++)
        {
            for (int r = 0; r < 3; r++)
            {
                rows[r, i] = Random.Range(0, numSymbols);
            }
        }
        if (lines.Length > 0 && Random.value < winChance)
        {
            int row = GetRow(lines[Random.Range(0, lines.Length)]) - 1;
            int symbol = Random.Range(0, numSymbols);
            int length = Random.Range(MIN_LINE_LENGTH, numReels + 1);
            for (int i = 0; i < length; i++)
            {
                rows[row, i] = symbol;
            }
        }
        return rows;
    }

    /// <summary>
    /// Marks the winning lines, then shows their rewards one after another.
    /// </summary>
    public IEnumerator PayLines(SlotReel[] reels)
    {
        int numWins = 0;
        foreach (SlotLine line in lines)
        {
            int row = GetRow(line);
            int symbol = 0;
            while (!reels[0].IsItem(symbol, row))
            {
                symbol++;
            }
            int length = 1;
            while (length < reels.Length && reels[length].IsItem(symbol, row))
            {
                length++;
            }
            LineReward reward = length >= MIN_LINE_LENGTH ? CreateReward(symbol, length - MIN_LINE_LENGTH + 1) : null;
            if (reward == null)
            {
                continue;
            }
            line.Show();
            if (numWins < marks.Length)
            {
                WinningLineMark mark = marks[numWins];
                RectTransform rect = mark.GetComponent<RectTransform>();
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, line.GetVerticalPosition());
                mark.SetAmount(reward.GetTotalAmount());
                mark.SetMultiplier(reward.multiplier);
                mark.gameObject.SetActive(true);
            }
            numWins++;
            safesQueue.Enqueue(reward);
        }

        while (safesQueue.Count > 0)
        {
            LineReward reward = safesQueue.Dequeue();
            rewardPopup.Reset();
            rewardPopup.reward = reward;
            rewardPopup.cards = reward.cards;
            rewardPopup.gameObject.SetActive(true);
            while (rewardPopup.gameObject.activeSelf)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// A line is straight across the reels: its height gives the row, 1 to 3 from the top.
    /// </summary>
    int GetRow(SlotLine line)
    {
        return 2 - Mathf.RoundToInt(line.GetVerticalPosition() / rowDistance);
    }

    /// <summary>
    /// A card line pays copies of one card of its rarity from the cities reached; with none, the
    /// line pays nothing.
    /// </summary>
    LineReward CreateReward(int symbol, int multiplier)
    {
        LineReward reward = new LineReward();
        reward.reward = symbol;
        reward.rewardType = LineReward.GetRewardType(symbol);
        reward.amount = Amounts[symbol];
        reward.multiplier = multiplier;
        if (reward.IsCardReward())
        {
            Player player = Singleton<GameContext>.Instance.Player;
            Rarity rarity = (Rarity)(reward.rewardType - RewardType.CommonCard);
            if (!player.cards.Values.Any(c => c.data.rarity == rarity && c.data.city <= player.currentCity && c.enabled))
            {
                return null;
            }
            reward.cards[SafeUtils.GetRandomCardTypeFromRarity(rarity, player.currentCity)] = reward.amount;
            reward.amount = reward.cards.Count;
        }
        return reward;
    }

    public void ProcessSafesQueue()
    {
        var winSummary = GetComponentInChildren<WinSummary>(true);
        while (safesQueue.Count > 0)
        {
            winSummary.AddReward(safesQueue.Dequeue());
        }
    }
}
