using System;
using System.Collections.Generic;
using Lockstep;
using UnityEngine;
using LocalizedString;

/// <summary>
/// One entry of the card table (Resources/Data/cards): what a card is, the same for every player.
/// </summary>
[System.Serializable]
public class CardData
{
    public string title;
    public string description;
    public Rarity rarity;
    /// <summary>
    /// Index of the first arena where the card drops and can be unlocked.
    /// </summary>
    public int city;
    public Sprite icon;
    [FixedNumber]
    public long summonCost;
    [FixedNumber]
    public long deployTime;
    public AudioManager.SoundClip spawnSound;
    public CardType type;
    public DisplayType displayType;
    /// <summary>
    /// Unit prefab names under Prefabs/Units/; a card spawning several units cycles through them.
    /// </summary>
    public string[] variations;
    public int units = 1;
    public bool enabled = true;

    static Dictionary<string, CardData> table;

    /// <summary>
    /// Card id to data, in the table's order. Loaded on first use.
    /// </summary>
    public static Dictionary<string, CardData> Table
    {
        get
        {
            if (table == null)
            {
                LoadTable();
            }
            return table;
        }
    }

    static void LoadTable()
    {
        table = new Dictionary<string, CardData>();
        var json = new JSONObject(SafeUtils.LoadResourceTextfile("Data/cards"))["cards"];
        var spritesheet = new Spritesheet(Spritesheet.Name.Cards);
        for (int i = 0; i < json.keys.Count; i++)
        {
            string id = json.keys[i];
            JSONObject entry = json.list[i];
            var data = new CardData();
            data.title = entry["title"].str.T("CARD_TITLE_" + id.ToUpper());
            data.description = entry["description"].str.T("CARD_DESCRIPTION_" + id.ToUpper());
            data.rarity = (Rarity)Enum.Parse(typeof(Rarity), entry["rarity"].str);
            entry.GetField(ref data.city, "city");
            data.icon = spritesheet.GetSprite(entry["icon"].str);
            data.summonCost = FixedMath.Create(entry["summonCost"].n);
            data.deployTime = FixedMath.Create(entry["deployTime"].n);
            data.spawnSound = (AudioManager.SoundClip)Enum.Parse(typeof(AudioManager.SoundClip), entry["spawnSound"].str);
            data.type = (CardType)Enum.Parse(typeof(CardType), entry["type"].str);
            data.displayType = (DisplayType)Enum.Parse(typeof(DisplayType), entry["displayType"].str);
            var variations = entry["variations"].list;
            data.variations = new string[variations.Count];
            for (int v = 0; v < variations.Count; v++)
            {
                data.variations[v] = variations[v].str;
            }
            entry.GetField(ref data.units, "units");
            entry.GetField(ref data.enabled, "enabled");
            table[id] = data;
        }
    }
}
