/*
 * Builds the static Arenas list describing each city's arena: name, reputation, prefab path, icon
 * and victory cash. ParseArenaTable() reads the arenas config from GameContext and falls back to
 * the bundled Data/arenas.json when that config is missing or empty. Both paths skip cities above
 * the optional city_limit custom value, but only the JSON path sorts the result. GetCoopArena and
 * GetDMArena return new fixed arenas that are not added to the list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ArenaUtil
{
    public static List<Arena> Arenas = new List<Arena>();

	public static Arena GetCoopArena()
    {
        Arena arena = new Arena();
        arena.name = "Graveyard";
        arena.reputation = 0;
        arena.prefabPath = "<IMPLEMENTATION=GetDMCoopArena()> NOT ASSIGNED.";
        arena.icon = "arena_illustration_graveyard";
        arena.victoryCash = 20;

        return arena;
    }

    public static Arena GetDMArena()
    {
        Arena arena = new Arena();
        arena.name = "Junkyard";
        arena.reputation = 0;
        arena.prefabPath = "<IMPLEMENTATION=GetDMCoopArena()> NOT ASSIGNED.";
        arena.icon = "arena_illustration_junkyard";
        arena.victoryCash = 20;

        return arena;
    } 

    public class Arena
    {
        public string name;
        public int reputation;
        public int cityNr;
        public string prefabPath;
        public string icon;
        public int victoryCash;
    }

    public static void ParseArenaTable()
    {
        // The list is replaced rather than appended to, so a repeated parse drops earlier entries.
        Arenas = new List<Arena>();

        JSONObject configTable = GameContext.Instance.Config.GetArenasConfig();

        // A null config, one without a list, or an empty list all use the bundled JSON file
        // instead.
        if(configTable == null || configTable.list == null || configTable.list.Count == 0)
        {
            ParseArenaTable(new JSONObject(SafeUtils.LoadResourceTextfile("Data/arenas.json")));
        }
        else
        {
            foreach (var table in configTable.list)
            {
                int maxAllowedCity = int.MaxValue;
                // Without the city_limit key every city passes; with city_limit 3, a city 4 entry
                // is skipped.
                if(GameContext.Instance.Config.ContainsCustomKey("city_limit"))
                {
                    maxAllowedCity = GameContext.Instance.Config.GetCustomInt("city_limit");
                }

                // City, reputation and cash are held as strings in this table and parsed here; a
                // malformed value throws.
                int cityNr = int.Parse(table["city"].str);

                if(cityNr > maxAllowedCity)
                    continue;
                
                ArenaUtil.Arena arena = new ArenaUtil.Arena();
                // The name is localized under the key ARENA_NAME_ followed by the city number,
                // with the table's name passed as the text.
                arena.name = LocalizedString.StringExtension.T(table["name"].str, "ARENA_NAME_" + cityNr);
                arena.prefabPath = table["prefab"].str;
                arena.reputation = int.Parse(table["reputation"].str);
                arena.icon = table["icon"].str;
                arena.victoryCash = int.Parse(table["cash"].str);
                arena.cityNr = cityNr;

                ArenaUtil.Arenas.Add(arena);
            }
        }
    }

    public static void ParseArenaTable(JSONObject table)
    {
        int maxAllowedCity = int.MaxValue;

        if(GameContext.Instance.Config.ContainsCustomKey("city_limit"))
        {
            maxAllowedCity = GameContext.Instance.Config.GetCustomInt("city_limit");
        }

        // Each key under "cities" is the city number as text, and its object supplies the fields
        // by name.
        foreach (string cityNrStr in table["cities"].keys)
        {
            int cityNr = int.Parse(cityNrStr);

            if(cityNr > maxAllowedCity)
                continue;
            
            ArenaUtil.Arena arena = new ArenaUtil.Arena();
            table["cities"][cityNrStr].GetField(ref arena.name, "Name");
            table["cities"][cityNrStr].GetField(ref arena.reputation, "Reputation");
            table["cities"][cityNrStr].GetField(ref arena.prefabPath, "PrefabPath");
            table["cities"][cityNrStr].GetField(ref arena.icon, "Icon");
            table["cities"][cityNrStr].GetField(ref arena.victoryCash, "VictoryCash");
            arena.cityNr = cityNr;

            Arenas.Add(arena);
        }

        // Object keys are not visited in numeric order, so the list is sorted by city number; keys
        // "10" and "2" end up as cities 2 then 10.
        Arenas.Sort((ArenaUtil.Arena a, ArenaUtil.Arena b) =>
        { 
            return (a.cityNr).CompareTo(b.cityNr);
        });
    }
}
