/*
 * Keeps a fixed table of card-upgrade costs and XP rewards, looked up first by rarity and then by
 * the level being reached; nothing here computes a value. How high a card can go differs by
 * rarity: Common tops out at 10, Rare at 8, Epic at 5, Legendary at 3 and Unique at 2. For
 * example, taking a Rare card to level 4 costs 10 cards and 400 cash and gives 25 XP.
 */
using System.Collections.Generic;

public static class UpgradeUtils
{
    /// <summary>
    /// A value type, so reading an entry from the table yields a copy, and changing that copy's
    /// fields leaves the table as it was.
    /// </summary>
    public struct Upgrade
    {
        public int reqCards;
        public int reqCash;
        public int xpReward;

        /// <summary>
        /// Every table entry passes its arguments in this order: cards, then cash, then XP.
        /// </summary>
        public Upgrade(int reqCards, int reqCash, int xpReward)
        {
            this.reqCards = reqCards;
            this.reqCash = reqCash;
            this.xpReward = xpReward;
        }
    }

    /// <summary>
    /// Rarity, then the level an upgrade reaches, then its cost and reward. Cards start at level 1,
    /// so the first entry is level 2; a card whose next level has no entry is at its top level.
    /// </summary>
    public static readonly Dictionary<Rarity, Dictionary<int, Upgrade>> UpgradeTables = new Dictionary<Rarity, Dictionary<int, Upgrade>>
    {
        { Rarity.Common, new Dictionary<int, Upgrade>
            {
                { 2, new Upgrade(2, 5, 4) },
                { 3, new Upgrade(4, 20, 5) },
                { 4, new Upgrade(10, 50, 6) },
                { 5, new Upgrade(20, 150, 10) },
                { 6, new Upgrade(50, 400, 25) },
                { 7, new Upgrade(100, 1000, 50) },
                { 8, new Upgrade(200, 2000, 100) },
                { 9, new Upgrade(400, 4000, 200) },
                { 10, new Upgrade(800, 8000, 400) }
            }
        },
        { Rarity.Rare, new Dictionary<int, Upgrade>
            {
                { 2, new Upgrade(2, 50, 6) },
                { 3, new Upgrade(4, 150, 10) },
                { 4, new Upgrade(10, 400, 25) },
                { 5, new Upgrade(20, 1000, 50) },
                { 6, new Upgrade(50, 2000, 100) },
                { 7, new Upgrade(100, 4000, 200) },
                { 8, new Upgrade(200, 8000, 400) }
            }
        },
        { Rarity.Epic, new Dictionary<int, Upgrade>
            {
                { 2, new Upgrade(2, 400, 25) },
                { 3, new Upgrade(4, 2000, 100) },
                { 4, new Upgrade(10, 4000, 200) },
                { 5, new Upgrade(20, 8000, 400) }
            }
        },
        { Rarity.Legendary, new Dictionary<int, Upgrade>
            {
                { 2, new Upgrade(2, 5000, 250) },
                { 3, new Upgrade(4, 20000, 600) }
            }
        },
        { Rarity.Unique, new Dictionary<int, Upgrade>
            {
                { 2, new Upgrade(2, 20000, 600) }
            }
        }
    };
}
