/*
 * Static helpers that turn card data into display colours, text and sprite names: rarity colours
 * and names, paper background sprite names, type, target, sort and stat labels, upgrade progress
 * strings looked up in UpgradeUtils tables, and a random card pick. Each text helper passes
 * English text and a localization key to LocalizedString.StringExtension.T. Unmatched values fall
 * back to the Common, Troop, Air & Ground or name-sort text, and unlisted stats yield an empty
 * string.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CardDisplayUtil
{
    /// <summary>
    /// RGB channels are given over 255; the three-argument Color constructor sets alpha to 1.
    /// </summary>
    private static Dictionary<Rarity, Color> RarityColors = new Dictionary<Rarity, Color>()
    {
        { Rarity.Unique, new Color(248f / 255f, 60f / 255f, 35f / 255f) },
        { Rarity.Legendary, new Color(255f / 255f, 216f / 255f, 0f) },
        { Rarity.Epic, new Color(196f / 255f, 20f / 255f, 234f / 255f) },
        { Rarity.Rare, new Color(23f / 255f, 176f / 255f, 1f) },
        { Rarity.Common, new Color(242f / 255f, 222f / 255f, 181f / 255f) },
    };

    public static Color GetRarityColor(Rarity r)
    {
        // Indexes the table directly, so a rarity not listed there throws KeyNotFoundException
        // instead of falling back.
        return RarityColors[r];
    }

    public static string GetRarityName(Rarity r)
    {
        // Any rarity not matched below, including Common itself, gets the Common label.
        if (r == Rarity.Rare)
            return LocalizedString.StringExtension.T("Rare", "CARD_RARITY_RARE");
        if (r == Rarity.Epic)
            return LocalizedString.StringExtension.T("Epic", "CARD_RARITY_EPIC");
        if (r == Rarity.Legendary)
            return LocalizedString.StringExtension.T("Legendary", "CARD_RARITY_LEGENDARY");
        if (r == Rarity.Unique)
            return LocalizedString.StringExtension.T("Unique", "CARD_RARITY_UNIQUE");

        return LocalizedString.StringExtension.T("Common", "CARD_RARITY_COMMON");
    }

    public static string GetPaperBackground(Rarity r)
    {
        // Sprite names are this prefix plus the rarity in lower case, so Epic gives
        // crew_card_bg_epic; unmatched rarities use the common background.
        string spritePath = "crew_card_bg_";
        if (r == Rarity.Rare)
            return spritePath + "rare";
        if (r == Rarity.Epic)
            return spritePath + "epic";
        if (r == Rarity.Legendary)
            return spritePath + "legendary";
        if (r == Rarity.Unique)
            return spritePath + "unique";

        return spritePath + "common";
    }

    public static Rarity GetRarityFromString(string rarity)
    {
        // Matching ignores case through ToLower, so "EPIC" maps to Epic; any unknown text maps to
        // Common, while a null argument throws.
        rarity = rarity.ToLower();
        if (rarity == "common")
            return Rarity.Common;
        if (rarity == "rare")
            return Rarity.Rare;
        if (rarity == "epic")
            return Rarity.Epic;
        if (rarity == "legendary")
            return Rarity.Legendary;
        if (rarity == "unique")
            return Rarity.Unique;

        return Rarity.Common;
    }

    public static string GetUnitTypeName(CardType t)
    {
        if (t == CardType.Spell)
            return LocalizedString.StringExtension.T("Spell", "CARD_TYPE_SPELL");
        if (t == CardType.Building)
            return LocalizedString.StringExtension.T("Building", "CARD_TYPE_BUILDING");

        // Only Spell and Building have their own labels; every other card type is shown as a
        // troop.
        return LocalizedString.StringExtension.T("Troop", "CARD_TYPE_TROOP");
    }

    public static string GetUnitDisplayTypeName(DisplayType t)
    {
        if (t == DisplayType.Weapon)
            return LocalizedString.StringExtension.T("Weapon", "CARD_TYPE_WEAPON");
        if (t == DisplayType.Booster)
            return LocalizedString.StringExtension.T("Booster", "CARD_TYPE_BOOSTER");
        if (t == DisplayType.Building)
            return LocalizedString.StringExtension.T("Building", "CARD_TYPE_BUILDING");

        // Weapon, Booster and Building are named directly; any other display type reads as a
        // troop.
        return LocalizedString.StringExtension.T("Troop", "CARD_TYPE_TROOP");
    }

    public static string GetTargetTypeName(AttackModule.TargetType t)
    {
        if (t == AttackModule.TargetType.Ground)
            return LocalizedString.StringExtension.T("Ground", "CARD_TARGET_TYPE_GROUND");
        if (t == AttackModule.TargetType.Building)
            return LocalizedString.StringExtension.T("Building", "CARD_TARGET_TYPE_BUILDING");

        // Ground and Building targets are named directly; any other target type reads Air &
        // Ground.
        return LocalizedString.StringExtension.T("Air & Ground", "CARD_TARGET_TYPE_AIR_GROUND");
    }

    public static string GetSortByText(CrewPanel.Sort sortBy)
    {
        switch (sortBy)
        {
            case CrewPanel.Sort.Name:
                return LocalizedString.StringExtension.T("Sorted by name", "CREW_SORT_BY_NAME");
            case CrewPanel.Sort.Rarity:
                return LocalizedString.StringExtension.T("Sorted by rarity", "CREW_SORT_BY_RARITY");
            case CrewPanel.Sort.Cost:
                return LocalizedString.StringExtension.T("Sorted by cost", "CREW_SORT_BY_COST");
            default:
                // Unlisted sort modes show the name-sort text.
                return LocalizedString.StringExtension.T("Sorted by name", "CREW_SORT_BY_NAME");
        }
    }

    public static string GetStatName(CardStatsHandler.Stats stat)
    {
        switch (stat)
        {
            case CardStatsHandler.Stats.Health:
                return LocalizedString.StringExtension.T("Health", "UNIT_HEALTH");
            case CardStatsHandler.Stats.Damage:
                return LocalizedString.StringExtension.T("Damage", "UNIT_DAMAGE");
            case CardStatsHandler.Stats.Radius:
                return LocalizedString.StringExtension.T("Radius", "UNIT_RADIUS");
            case CardStatsHandler.Stats.HQDamage:
                return LocalizedString.StringExtension.T("HQ Damage", "UNIT_HQ_DAMAGE");
            case CardStatsHandler.Stats.DeployTime:
                return LocalizedString.StringExtension.T("Deploy time", "UNIT_DEPLOY_TIME");
            case CardStatsHandler.Stats.Speed:
                return LocalizedString.StringExtension.T("Speed", "UNIT_SPEED");
            case CardStatsHandler.Stats.Units:
                return LocalizedString.StringExtension.T("Units", "UNIT_UNITS");
            case CardStatsHandler.Stats.AtkSpeed:
                return LocalizedString.StringExtension.T("Atk. speed", "UNIT_ATK_SPEED");
            case CardStatsHandler.Stats.AtkRange:
                return LocalizedString.StringExtension.T("Atk. range", "UNIT_RANGE");
            case CardStatsHandler.Stats.SummonLevel:
                return LocalizedString.StringExtension.T("Summon level", "UNIT_SUMMON_LVL");
            case CardStatsHandler.Stats.SummonSpeed:
                return LocalizedString.StringExtension.T("Spawn speed", "UNIT_SPAWN_SPEED");
            case CardStatsHandler.Stats.Targets:
                return LocalizedString.StringExtension.T("Targets", "UNIT_TARGETS");
            case CardStatsHandler.Stats.Dps:
                return LocalizedString.StringExtension.T("Dps", "UNIT_DPS");
            case CardStatsHandler.Stats.Duration:
                return LocalizedString.StringExtension.T("Duration", "UNIT_DURATION");
            case CardStatsHandler.Stats.Debuff:
                return LocalizedString.StringExtension.T("Debuff", "UNIT_DEBUFF");
            case CardStatsHandler.Stats.Boost:
                return LocalizedString.StringExtension.T("Boost", "UNIT_BOOST");
            case CardStatsHandler.Stats.SummonedUnits:
                return LocalizedString.StringExtension.T("Troops", "UNIT_TROOPS");
            case CardStatsHandler.Stats.DeathDamage:
                return LocalizedString.StringExtension.T("Death Dmg", "UNIT_DEATH_DAMAGE");
            case CardStatsHandler.Stats.TokenGen:
                return LocalizedString.StringExtension.T("Income interval", "UNIT_TOKENS_GEN");
            default:
                // Stats without a label return an empty string.
                return string.Empty;
        }
    }

    /// <summary>
    /// Finds the upgrade entry for this rarity at the given level and shows held cards over
    /// required cards, for example 7/10; with no entry for that level the text stays Max. A rarity
    /// missing from UpgradeTables throws.
    /// </summary>
    public static string GetCardCountString(Rarity rarity, int currentCount, int level)
    {
        string txt = LocalizedString.StringExtension.T("Max", "COUNT_MAX");
        if (UpgradeUtils.UpgradeTables[rarity].ContainsKey(level))
        {
            UpgradeUtils.Upgrade upg = UpgradeUtils.UpgradeTables[rarity][level];
            txt = currentCount + "/" + upg.reqCards;
        }
        return txt;
    }

    /// <summary>
    /// Same lookup as the card count, returning the required cash or Max when the level has no
    /// entry.
    /// </summary>
    public static string GetCashCountString(Rarity rarity, int level)
    {
        if (UpgradeUtils.UpgradeTables[rarity].ContainsKey(level))
        {
            UpgradeUtils.Upgrade upg = UpgradeUtils.UpgradeTables[rarity][level];
            return upg.reqCash.ToString();
        }
        return LocalizedString.StringExtension.T("Max", "COUNT_MAX");
    }

    /// <summary>
    /// Same lookup again, returning the XP reward or Max when the level has no entry.
    /// </summary>
    public static string GetXPCount(Rarity rarity, int level)
    {
        if (UpgradeUtils.UpgradeTables[rarity].ContainsKey(level))
        {
            UpgradeUtils.Upgrade upg = UpgradeUtils.UpgradeTables[rarity][level];
            return upg.xpReward.ToString();
        }
        return LocalizedString.StringExtension.T("Max", "COUNT_MAX");
    }

    public static Card GetRandomCard(Player player, Rarity rarity)
    {
        // Collects the player's cards of this rarity that are both unlocked and enabled, then
        // picks one with equal chance.
        List<Card> list = new List<Card>();

        foreach (KeyValuePair<string, Card> c in player.cards)
        {
            if ( c.Value.data.rarity == rarity && c.Value.unlocked && c.Value.enabled )
                list.Add(c.Value);
        }

        if (list.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so idx lies in 0 to Count - 1;
            // with no matching card the method returns null.
            int idx = Random.Range(0, list.Count);
            return list[idx];
        }
        return null;
    }
}
