using Lockstep;
using UnityEngine;

/// <summary>
/// A player's copy of a card: the shared table data plus its level, count and unlock state.
/// </summary>
[System.Serializable]
public class Card
{
    /// <summary>
    /// Spread of a multi-unit card around the drop point, in unit radii. Unit i takes offsets[i].
    /// </summary>
    public static readonly Vector2d[] offsets = new Vector2d[]
    {
        new Vector2d(-FixedMath.One, 0),
        new Vector2d(FixedMath.One, 0),
        new Vector2d(0, FixedMath.One),
        new Vector2d(0, -FixedMath.One),
        new Vector2d(-FixedMath.One, FixedMath.One),
        new Vector2d(FixedMath.One, -FixedMath.One)
    };

    public string id;
    public int level = 1;
    public int count;
    public bool unlocked;
    public bool enabled;
    /// <summary>
    /// Set by the AddCards call that unlocked the card, so the safe opening can show it as new.
    /// </summary>
    public bool justUnclocked;
    public CardType type;
    public CardData data;

    /// <summary>
    /// state holds the player's level and count for the card (both optional); what the card is
    /// comes from the card table.
    /// </summary>
    public Card(string id, JSONObject state, bool unlocked)
    {
        this.id = id;
        this.unlocked = unlocked;
        data = CardData.Table[id];
        type = data.type;
        enabled = data.enabled;
        state.GetField(ref level, "level");
        state.GetField(ref count, "count");
    }

    public JSONObject Serialize()
    {
        var json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("id", id);
        json.AddField("level", level);
        json.AddField("count", count);
        json.AddField("unlocked", unlocked);
        return json;
    }

    public string GetName()
    {
        return data.title;
    }

    public Sprite GetIcon()
    {
        return data.icon;
    }

    public void AddCards(int amount)
    {
        count += amount;
        UI ui = Singleton<GameContext>.Instance.ui;
        if (ui)
        {
            ui.SetDirty();
        }
        justUnclocked = !unlocked;
        if (!unlocked)
        {
            unlocked = true;
            ViceAchievements.Instance.RecordProgress(ViceAchievements.Type.CardCollection, new CardCollectionProgressValue(this));
        }
    }

    /// <summary>
    /// Cards needed for the next level; 0 once the card is at its top level.
    /// </summary>
    public int GetUpgCount()
    {
        if (IsMaxLevel())
        {
            return 0;
        }
        return UpgradeUtils.UpgradeTables[data.rarity][level + 1].reqCards;
    }

    public bool IsMaxLevel()
    {
        return !UpgradeUtils.UpgradeTables[data.rarity].ContainsKey(level + 1);
    }

    public long GetSummonCost()
    {
        return data.summonCost;
    }

    public int GetNumUnitsToSpawn()
    {
        return data.units;
    }

    public long GetDeployTime()
    {
        return data.deployTime;
    }

    public GameObject GetPrefab(int variation)
    {
        return GSResources.Load<GameObject>("Prefabs/Units/" + data.variations[variation]);
    }

    public GameObject CreateUnit(int i)
    {
        return Create(i % data.variations.Length);
    }

    public GameObject CreateBuilding()
    {
        return Create(0);
    }

    public GameObject CreateSpell()
    {
        return Create(0);
    }

    /// <summary>
    /// Prefab stats are level 1; the copy gets this card's level.
    /// </summary>
    GameObject Create(int variation)
    {
        GameObject obj = Object.Instantiate(GetPrefab(variation));
        MapObject mapObject = obj.GetComponent<MapObject>();
        if (mapObject != null)
        {
            mapObject.maxHealth = MapObject.BoostByLevel(mapObject.maxHealth, level);
        }
        AttackModule attack = obj.GetComponent<AttackModule>();
        if (attack != null)
        {
            attack.damage = MapObject.BoostByLevel(attack.damage, level);
        }
        Spell spell = obj.GetComponent<Spell>();
        if (spell != null)
        {
            spell.damage = MapObject.BoostByLevel(spell.damage, level);
        }
        return obj;
    }
}
