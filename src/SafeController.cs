using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's safes: those won and waiting to be opened, and the skull safe.
/// </summary>
public class SafeController
{
    public List<Safe> safes = new List<Safe>();
    public Safe skullSafe;

    public Safe CreateSafe(Safe.Type type, int city, Safe.Status status)
    {
        return new Safe(type, city, status);
    }

    /// <summary>
    /// Opens the safe, drops it from the player's safes and shows its loot in the opening window.
    /// </summary>
    public void OpenSafe(Safe safe)
    {
        safes.Remove(safe);
        var loot = safe.Open();
        SafeLootPopup safeLoot = GameObject.Find("Canvas").transform.FindDeepChild("SafeOpeningWindow").GetComponent<SafeLootPopup>();
        safeLoot.Show(loot, safe.type);
    }

    /// <summary>
    /// Gives the player a locked safe of a rolled type for the current city.
    /// </summary>
    public Safe ReceiveRandomSafe()
    {
        var safe = CreateSafe(SafeUtils.GetRandomSafeType(), Singleton<GameContext>.Instance.Player.currentCity, Safe.Status.Locked);
        safes.Add(safe);
        return safe;
    }

    public JSONObject Serialize()
    {
        var json = new JSONObject(JSONObject.Type.OBJECT);
        var safesJson = new JSONObject(JSONObject.Type.ARRAY);
        foreach (var safe in safes)
        {
            safesJson.Add(safe.Serialize());
        }
        json.AddField("safes", safesJson);
        if (skullSafe != null)
        {
            json.AddField("skullSafe", skullSafe.Serialize());
        }
        return json;
    }

    public void Deserialize(JSONObject json)
    {
        safes.Clear();
        foreach (var safeJson in json["safes"].list)
        {
            // Only tutorial safes save their tutorial battle.
            safes.Add(safeJson.HasField("tutorialBattle") ? new TutorialSafe(safeJson) : new Safe(safeJson));
        }
        skullSafe = json["skullSafe"] != null ? new Safe(json["skullSafe"]) : null;
    }
}
