/*
 * Shows headquarters and side tower stats for a level. Awake loads the two building prefabs and
 * maps each HqStat to its Text under the two stat grids. UpdateInfo fills every stat through
 * GetStatString, which formats GetBoostedStat; the level and stat event handlers rewrite single
 * texts using the player's current level instead. Values are the prefab's base health or damage
 * boosted by MapObject.BoostByLevel, and the to-add stats are the difference between a level and
 * the next.
 */
using Lockstep;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopup : MonoBehaviour
{
    public static readonly string pathToPrefabs = "Prefabs/Units/";
    private static string pathToHqStats = "MainTowerPanel/StatsGrid/";

    private int level;
    private CrownBuilding hqBuilding;
    private CrownBuilding towerBuilding;

    private Dictionary<HqStat, Text> hqStats = new Dictionary<HqStat, Text>();
    private Dictionary<HqStat, Text> towerStats = new Dictionary<HqStat, Text>();

    private Text levelText;
    private const string pathToTowerStats = "TowerPanel/StatsGrid/";

    private void Awake()
    {
        // The prefabs are only loaded, not instantiated; stats are read from the loaded prefab's
        // components.
        hqBuilding = GSResources.Load<GameObject>(pathToPrefabs + "CrownBuilding").GetComponent<CrownBuilding>();
        towerBuilding = GSResources.Load<GameObject>(pathToPrefabs + "SideCrownBuilding").GetComponent<CrownBuilding>();

        hqStats[HqStat.Hp] = transform.FindChild(pathToHqStats + "StatsPanelHitpoints/ValueText").GetComponent<Text>();
        hqStats[HqStat.HpToAdd] = transform.FindChild(pathToHqStats + "StatsPanelHitpoints/ValueAddText").GetComponent<Text>();
        hqStats[HqStat.Damage] = transform.FindChild(pathToHqStats + "StatsPanelDamage/ValueText").GetComponent<Text>();
        hqStats[HqStat.DamageToAdd] = transform.FindChild(pathToHqStats + "StatsPanelDamage/ValueAddText").GetComponent<Text>();

        towerStats[HqStat.Hp] = transform.FindChild(pathToTowerStats + "StatsPanelHitpoints/ValueText").GetComponent<Text>();
        towerStats[HqStat.HpToAdd] = transform.FindChild(pathToTowerStats + "StatsPanelHitpoints/ValueAddText").GetComponent<Text>();
        towerStats[HqStat.Damage] = transform.FindChild(pathToTowerStats + "StatsPanelDamage/ValueText").GetComponent<Text>();
        towerStats[HqStat.DamageToAdd] = transform.FindChild(pathToTowerStats + "StatsPanelDamage/ValueAddText").GetComponent<Text>();

        levelText = transform.FindDeepChild("LevelText").GetComponent<Text>();
    }

    private void OnEnable()
    {
    }

    public void UpdateInfo(int level)
    {
        // Shows the level before the one passed in, e.g. UpdateInfo(5) shows level 4 with its
        // stats and the + values toward level 5.
        this.level = level - 1;

        levelText.text = this.level.ToString();

        UpdateBuilding(hqBuilding, this.level, hqStats);
        UpdateBuilding(towerBuilding, this.level, towerStats);
    }

    /// <summary>
    /// Shows the player's current level, whereas UpdateInfo shows the given level minus one.
    /// </summary>
    public void OnLevelEvent()
    {
        levelText.text = Singleton<GameContext>.Instance.Player.level.ToString();
    }

    /// <summary>
    /// Recomputes one headquarters stat at the player's current level and plays the stats sound.
    /// </summary>
    public void OnHqEvent(HqStat stat)
    {
        AudioManager.Instance.PlaySound(AudioManager.SoundClip.Stats);
        hqStats[stat].text = GetStatString(stat, hqBuilding, Singleton<GameContext>.Instance.Player.level);
    }

    public void OnTowerEvent(HqStat stat)
    {
        AudioManager.Instance.PlaySound(AudioManager.SoundClip.Stats);
        towerStats[stat].text = GetStatString(stat, towerBuilding, Singleton<GameContext>.Instance.Player.level);
    }

    /// <summary>
    /// Only the Text values change, not the dictionary, so writing while enumerating it is allowed.
    /// </summary>
    private void UpdateBuilding(CrownBuilding building, int currentLevel, Dictionary<HqStat, Text> stats)
    {
        foreach (KeyValuePair<HqStat, Text> stat in stats)
        {
            stats[stat.Key].text = GetStatString(stat.Key, building, currentLevel);
        }
    }

    private string GetStatString(HqStat stat, CrownBuilding building, int level)
    {
        string retVal = string.Empty;

        // Only the difference stats get a leading plus, so an unchanged stat shows "+0".
        if (stat == HqStat.DamageToAdd || stat == HqStat.HpToAdd)
        {
            retVal += "+";
        }

        // The long stat value goes through FixedMath.ToInt before it is shown.
        return retVal + FixedMath.ToInt(GetBoostedStat(stat, building, level));
    }

    /// <summary>
    /// Base stats are boosted by BoostByLevel at the end; the to-add cases return early with the
    /// boosted value at level + 1 minus the boosted value at level, so they are not boosted again.
    /// </summary>
    private long GetBoostedStat(HqStat stat, CrownBuilding building, int level)
    {
        long value;

        switch (stat)
        {
            case HqStat.Hp:
                value = building.GetMaxHealth();
                break;
            case HqStat.HpToAdd:
                return GetBoostedStat(HqStat.Hp, building, level + 1) - GetBoostedStat(HqStat.Hp, building, level);
            case HqStat.Damage:
                value = building.GetComponent<AttackModule>().damage;
                break;
            case HqStat.DamageToAdd:
                return GetBoostedStat(HqStat.Damage, building, level + 1) - GetBoostedStat(HqStat.Damage, building, level);
            // Any other HqStat falls back to max health.
            default:
                value = building.GetMaxHealth();
                break;
        }

        return MapObject.BoostByLevel(value, level);
    }
}
