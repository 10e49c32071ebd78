using Lockstep;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the card info panels: lists a card's stats, read from its unit prefab, into the stats
/// grid. A stat that grows with the level also gets the gain of the next level.
/// </summary>
public class CardStatsHandler : MonoBehaviour
{
    public enum Stats
    {
        Health,
        Damage,
        Radius,
        HQDamage,
        DeployTime,
        Speed,
        Units,
        AtkSpeed,
        AtkRange,
        SummonLevel,
        SummonSpeed,
        Targets,
        Dps,
        Duration,
        Debuff,
        Boost,
        SummonedUnits,
        DeathDamage,
        TokenGen
    }

    [HideInInspector]
    public Card card;
    public GameObject stats;
    public GameObject statPrefab;

    public void UpdateStats(int level)
    {
        foreach (Transform child in stats.transform)
        {
            Destroy(child.gameObject);
        }
        // Destroy waits for the end of the frame; the new rows must not sit beside the old ones.
        stats.transform.DetachChildren();

        bool upgradable = UpgradeUtils.UpgradeTables[card.data.rarity].ContainsKey(level + 1);
        GameObject prefab = card.GetPrefab(0);

        MapObject mapObject = prefab.GetComponent<MapObject>();
        if (mapObject != null)
        {
            AddLevelStat(Stats.Health, mapObject.maxHealth, level, upgradable);
        }

        AttackModule attack = prefab.GetComponent<AttackModule>();
        if (attack != null)
        {
            AddLevelStat(Stats.Damage, attack.damage, level, upgradable);
            AddStat(Stats.AtkSpeed, FormatSeconds(attack.cooldown));
            AddStat(Stats.AtkRange, attack.range.ToFloat().ToString("0.#"));
            AddStat(Stats.Targets, CardDisplayUtil.GetTargetTypeName(attack.targetType));
        }

        Unit unit = prefab.GetComponent<Unit>();
        if (unit != null)
        {
            AddStat(Stats.Speed, unit.speed.ToFloat().ToString("0.#"));
        }

        Spell spell = prefab.GetComponent<Spell>();
        if (spell != null)
        {
            AddLevelStat(Stats.Damage, spell.damage, level, upgradable);
            AddStat(Stats.Radius, spell.radius.ToFloat().ToString("0.#"));
        }

        if (card.type != CardType.Spell)
        {
            AddStat(Stats.DeployTime, FormatSeconds(card.GetDeployTime()));
        }
        if (card.GetNumUnitsToSpawn() > 1)
        {
            AddStat(Stats.Units, "x" + card.GetNumUnitsToSpawn());
        }
    }

    /// <summary>
    /// A row of the stats grid with its name, value, icon and, when given, the gain of the next
    /// level.
    /// </summary>
    protected virtual void AddStat(string name, string value, Sprite image = null, string upgradedValue = "", bool additive = true)
    {
        GameObject stat = Instantiate(statPrefab, stats.transform, false);
        stat.transform.FindDeepChild("NameText").GetComponent<Text>().text = name;
        stat.transform.FindDeepChild("ValueText").GetComponent<Text>().text = value;
        stat.transform.FindDeepChild("ValueAddText").GetComponent<Text>().text = upgradedValue == string.Empty ? string.Empty : (additive ? "+" : "-") + upgradedValue;
        stat.transform.FindDeepChild("Icon").GetComponent<Image>().sprite = image;
    }

    void AddStat(Stats stat, string value, string upgradedValue = "")
    {
        AddStat(CardDisplayUtil.GetStatName(stat), value, new Spritesheet(Spritesheet.Name.UI).GetSprite("stat_" + stat.ToString().ToLower()), upgradedValue);
    }

    /// <summary>
    /// Prefab values are level 1; the value shown is boosted to the level.
    /// </summary>
    void AddLevelStat(Stats stat, long baseValue, int level, bool upgradable)
    {
        long value = MapObject.BoostByLevel(baseValue, level);
        string upgradedValue = string.Empty;
        if (upgradable)
        {
            upgradedValue = (MapObject.BoostByLevel(baseValue, level + 1) - value).ToInt().ToString();
        }
        AddStat(stat, value.ToInt().ToString(), upgradedValue);
    }

    static string FormatSeconds(long seconds)
    {
        return seconds.ToFloat().ToString("0.#") + "s";
    }
}
