/*
 * Holds static tables and helpers for safes: per-type gold rates, drop odds, unlock values and
 * string-to-type maps, per-city prices, and drop tables that say which card lists a safe of a
 * given type and city yields. FillPrices and ParseDropTable load the price and drop tables from
 * the game config, and the drop tables fall back to a bundled JSON resource. Both replace or
 * extend the shared static collections that the other methods read. Drop tables must be parsed
 * before the gold, card-count and roll helpers run, since those index DropTables directly. The
 * rollers use UnityEngine.Random, and the time formatters turn second counts into localized
 * strings.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using LocalizedString;

public static class SafeUtils
{
	/// <summary>
	/// Gold per card for each type; GetMinMaxGoldInSafe spreads it by 0.5 either way and multiplies
	/// by the safe's card count.
	/// </summary>
	public static readonly Dictionary<Safe.Type, float> GoldPerCard = new Dictionary<Safe.Type, float>()
	{
		{Safe.Type.Skull		,	7.4f	},
		{Safe.Type.Regular		,	4.5f	},
		{Safe.Type.Reinforced	,	5.5f	},
		{Safe.Type.Titanium		,	5.5f	},
		{Safe.Type.Golden		,	5.5f	}
	};

	/// <summary>
	/// Odds checked one type at a time by GetRandomSafeType in DropOrder; Skull has no entry here
	/// and is never rolled there.
	/// </summary>
	public static readonly Dictionary<Safe.Type, float> DropProbabilities = new Dictionary<Safe.Type, float>()
	{
		{Safe.Type.Regular		,	0.75f		},
		{Safe.Type.Reinforced	,	0.22f		},
		{Safe.Type.Titanium		,	0.029f		},
		{Safe.Type.Golden		,	0.001f		}
	};

	public static readonly Dictionary<Safe.Type, int> UnlockTimes = new Dictionary<Safe.Type, int>
	{
		{Safe.Type.Regular,7200},
		{Safe.Type.Reinforced,14400},
		{Safe.Type.Titanium,28800},
		{Safe.Type.Golden,57600},
		{Safe.Type.Skull, 21600}
	};

	public static readonly Dictionary<string, Safe.Type> IdMap = new Dictionary<string, Safe.Type>
	{
		{ "safe_regular"	,	Safe.Type.Regular		},
		{ "safe_reinforced"	,	Safe.Type.Reinforced	},
		{ "safe_titanium"	,	Safe.Type.Titanium		},
		{ "safe_golden"		,	Safe.Type.Golden		}
	};
	
	/// <summary>
	/// Maps the type codes in server config rows to types; FillPrices and the config path of
	/// ParseDropTable index it directly, so an unknown code throws.
	/// </summary>
	public static readonly Dictionary<string, Safe.Type> ServerIdMap = new Dictionary<string, Safe.Type>
	{
		{"skull", Safe.Type.Skull},
		{"rsafe", Safe.Type.Regular },
		{"rfsafe", Safe.Type.Reinforced },
		{"tsafe", Safe.Type.Titanium },
		{"gsafe", Safe.Type.Golden }
	};

	//	safe prices per city
	public static List<Dictionary<Safe.Type, int>> Prices = new List<Dictionary<Safe.Type, int>>
	{
		new Dictionary<Safe.Type, int> {{Safe.Type.Reinforced,	42},{Safe.Type.Titanium,	64},{Safe.Type.Golden,	384}},
		new Dictionary<Safe.Type, int> {{Safe.Type.Reinforced,	42},{Safe.Type.Titanium,	64},{Safe.Type.Golden,	384}},
		new Dictionary<Safe.Type, int> {{Safe.Type.Reinforced,	50},{Safe.Type.Titanium,	76},{Safe.Type.Golden,	480}},
		new Dictionary<Safe.Type, int> {{Safe.Type.Reinforced,	60},{Safe.Type.Titanium,	92},{Safe.Type.Golden,	570}},
		new Dictionary<Safe.Type, int> {{Safe.Type.Reinforced,	72},{Safe.Type.Titanium,	110},{Safe.Type.Golden,	690}},
		new Dictionary<Safe.Type, int> {{Safe.Type.Reinforced,	86},{Safe.Type.Titanium,	132},{Safe.Type.Golden,	830}}
	};

	/// <summary>
	/// Clamps city into the list's range, so -1 reads row 0 and 99 reads the last row. Only types
	/// present in that row can be looked up, and the default rows hold Reinforced, Titanium and
	/// Golden.
	/// </summary>
	public static int GetSafePrice(Safe.Type type, int city)
	{
		city = Math.Max(0, Math.Min(city, Prices.Count - 1));
		return Prices[city][type];
	}

	/// <summary>
	/// Overwrites entries of Prices from config rows of city, type code and price; when there is no
	/// config the default rows stay as they are.
	/// </summary>
	public static void FillPrices()
	{
		var config = Singleton<GameContext>.Instance.Config.GetSafePricesConfig();
		if (config == null || config.list == null || config.list.Count == 0)
		{
			return;
		}
		foreach (JSONObject row in config.list)
		{
			int city = int.Parse(row.GetField("city").str);
			var type = ServerIdMap[row.GetField("type").str];
			int price = int.Parse(row.GetField("price").str);
			// Pads with empty rows until the city index exists: with 6 rows and city 7, rows 6 and
			// 7 are added, and row 6 stays empty unless another config row fills it.
			while (Prices.Count <= city)
			{
				Prices.Add(new Dictionary<Safe.Type, int>());
			}
			Prices[city][type] = price;
		}
	}

	/// <summary>
	/// Holds every candidate content list for one safe type and city; RollContentList picks one of
	/// them for each opening.
	/// </summary>
	public class CityDrops
	{
		public List<SafeContentList> content = new List<SafeContentList>();
	}

	public class SafeContentList
	{
		public List<SafeContent> list = new List<SafeContent>();
		/// <summary>
		/// After parsing, this holds a cumulative threshold rather than the list's own share; see
		/// RecalculateChances.
		/// </summary>
		public float chance = 1.0f;
	}

	public struct SafeContent
	{
		public int amount;
		public Rarity rarity;
		/// <summary>
		/// Per-entry odds, compared against a fresh roll in RollSafeContent; 1.0 means the entry
		/// always drops.
		/// </summary>
		public float chance;

		public SafeContent(int amount, Rarity rarity, float chance)
		{
			this.amount = amount;
			this.rarity = rarity;
			this.chance = chance;
		}

		public override string ToString()
		{
			return string.Format("[SafeContent] [{0}x] {1}, Chance: {2}", amount, rarity.ToString(), chance);
		}
	}

	/// <summary>
	/// Keyed by type, then by city number; each parse replaces the whole dictionary.
	/// </summary>
	public static Dictionary<Safe.Type, Dictionary<int, CityDrops>> DropTables = new Dictionary<Safe.Type, Dictionary<int, CityDrops>>();
	

	/// <summary>
	/// Rarest first, so GetRandomSafeType checks Golden before the more common types.
	/// </summary>
	private static readonly List<Safe.Type> DropOrder = new List<Safe.Type>{Safe.Type.Golden, Safe.Type.Titanium, Safe.Type.Reinforced, Safe.Type.Regular};

	private static readonly int HARD_CODED_SKULL_NUM = 10;

	public static int GetNumSkullsToUnlock()
	{
		return HARD_CODED_SKULL_NUM;
	}

	/// <summary>
	/// Picks one of the player's enabled cards of the given rarity whose city is at most maxCity,
	/// and returns its id.
	/// </summary>
	public static string GetRandomCardTypeFromRarity(Rarity rarity, int maxCity)
	{
		return Singleton<GameContext>.Instance.Player.cards.Values.Where(c => (c.data.rarity == rarity && c.data.city <= maxCity && c.enabled)).Random().id;
	}
	
	/// <summary>
	/// Returns an empty id and amount 0 when the roll misses; a chance of 1.0 always hits, since
	/// Random.value never exceeds 1.
	/// </summary>
	public static KeyValuePair<string, int> RollSafeContent(SafeContent content, int maxCity)
	{
		if (UnityEngine.Random.value <= content.chance)
		{
			return new KeyValuePair<string, int>(GetRandomCardTypeFromRarity(content.rarity, maxCity), content.amount);
		}
		return new KeyValuePair<string, int>(string.Empty, 0);
	}

	/// <summary>
	/// Scans from the last list toward the first and takes the first whose cumulative chance covers
	/// the roll. Own chances 0.7, 0.2 and 0.1 are stored as 1.0, 0.3 and 0.1, so a roll of 0.25
	/// passes index 2 and stops at index 1, and any roll above 0.3 reaches index 0. List 0 is also
	/// returned when no threshold covers the roll.
	/// </summary>
	public static SafeContentList RollContentList(List<SafeContentList> contentList)
	{
		float val = UnityEngine.Random.value;
		for (int i = contentList.Count - 1; i >= 0; i--)
		{
			if (val <= contentList[i].chance)
			{
				return contentList[i];
			}
		}
		return contentList[0];
	}

	/// <summary>
	/// Rolls below 0.05 give 6 (5%), below 0.2 give 5 (15%), and the remaining 80% give 4.
	/// </summary>
	public static int RollSkullChips()
	{
		float val = UnityEngine.Random.value;
		if (val < 0.05f)
		{
			return 6;
		}
		if (val < 0.2f)
		{
			return 5;
		}
		return 4;
	}

	/// <summary>
	/// Each type gets its own roll, so the misses before a type shrink its real odds: Titanium hits
	/// with 0.999 × 0.029. When every check misses, Regular is returned.
	/// </summary>
	public static Safe.Type GetRandomSafeType()
	{
		foreach(var type in DropOrder)
		{
			if (UnityEngine.Random.value <= DropProbabilities[type])
			{
				return type;
			}
		}
		return Safe.Type.Regular;
	}

	/// <summary>
	/// Clamps against the number of cities in the type's table, so the result is a valid key only
	/// when the city keys run from 0 without gaps.
	/// </summary>
	public static int GetCityCheck(Safe.Type type, int city)
	{
		return Math.Max(0, Math.Min(DropTables[type].Count - 1, city));
	}

	/// <summary>
	/// Config path: each row has a type code, a city, a chance, and a list string of bracketed
	/// groups, each holding an amount, a rarity and an optional chance. Rows for the same type and
	/// city become separate content lists. When there is no config, the other overload parses the
	/// bundled resource instead.
	/// </summary>
	public static void ParseDropTable()
	{
		var config = Singleton<GameContext>.Instance.Config.GetSafeContentConfig();
		if (config == null || config.list == null || config.list.Count == 0)
		{
			ParseDropTable(new JSONObject(LoadResourceTextfile("Data/drop_table.json")));
			return;
		}
		DropTables = new Dictionary<Safe.Type, Dictionary<int, CityDrops>>();
		foreach (JSONObject row in config.list)
		{
			var type = ServerIdMap[row["type"].str];
			if (!DropTables.ContainsKey(type))
			{
				DropTables[type] = new Dictionary<int, CityDrops>();
			}
			var city = int.Parse(row["city"].str);
			if (!DropTables[type].ContainsKey(city))
			{
				DropTables[type][city] = new CityDrops();
			}
			var safeContentList = new SafeContentList();
			safeContentList.chance = float.Parse(row["chance"].str, CultureInfo.InvariantCulture);
			string listText = row["list"].str;
			// Non-greedy, so a text with two bracketed groups yields two matches instead of one
			// match spanning both.
			string groupPattern = "\\[(.*?)\\]";
			var matches = Regex.Matches(listText, groupPattern);
			foreach (Match m in matches)
			{
				SafeContent safeContent = new SafeContent();
				string entryText = m.Groups[1].Value.Trim();
				var fields = entryText.Split(',');
				safeContent.amount = int.Parse(fields[0].Trim());
				safeContent.rarity = CardDisplayUtil.GetRarityFromString(fields[1].Trim());
				// A group without a third field gets chance 1.0; invariant culture makes "0.5"
				// parse the same under any device locale.
				safeContent.chance = fields.Length <= 2 ? 1.0f : float.Parse(fields[2].Trim(), CultureInfo.InvariantCulture);
				safeContentList.list.Add(safeContent);
			}
			DropTables[type][city].content.Add(safeContentList);
		}
		// Turns the list chances into the cumulative thresholds that RollContentList expects.
		RecalculateChances();
	}

	/// <summary>
	/// Resource path: each key is a type's enum name and holds a "cities" object keyed by city
	/// number. Each city holds an array of lists, and each list has an optional chance and entries
	/// of the form amount, rarity name, optional chance.
	/// </summary>
	public static void ParseDropTable(JSONObject table)
	{
		DropTables = new Dictionary<Safe.Type, Dictionary<int, CityDrops>>();
		foreach (string key in table.keys)
		{
			Safe.Type type = (Safe.Type)Enum.Parse(typeof(Safe.Type), key);
			DropTables[type] = new Dictionary<int, CityDrops>();
			var cityTables = DropTables[type];
			foreach (string cityKey in table[key]["cities"].keys)
			{
				int city = int.Parse(cityKey);

				var drops = new CityDrops();
				cityTables[city] = drops;

				foreach (var listJson in table[key]["cities"][cityKey].list)
				{
					var safeContentList = new SafeContentList();
					listJson.GetField(ref safeContentList.chance, "chance");
					drops.content.Add(safeContentList);
					foreach (var entryJson in listJson["list"].list)
					{
						int amount = (int)entryJson[0].n;
						Rarity rarity = (Rarity)Enum.Parse(typeof(Rarity), entryJson[1].str);
						// A missing or JSON-null third element gives chance 1.
						float chance = entryJson[2] && !entryJson[2].IsNull ? entryJson[2].n : 1;
						safeContentList.list.Add(new SafeContent(amount, rarity, chance));
					}
				}
				
				// Runs the same cumulative pass as RecalculateChances, but in file order and
				// without sorting by chance first.
				for (int i = drops.content.Count - 1; i >= 0; i--)
				{
					if (i + 1 < drops.content.Count)
					{
						drops.content[i].chance += drops.content[i + 1].chance;
					}
				}
			}
		}
	}

	/// <summary>
	/// TimeSpan.Hours is only the hours component (0–23), so whole days are not shown. With the
	/// default patterns, 3725 seconds gives 01:02:05 and 125 gives 02:05.
	/// </summary>
	public static string GetPrettyTime(int seconds)
	{
		TimeSpan timeSpan = TimeSpan.FromSeconds(seconds);
		if (timeSpan.Hours > 0)
		{
			return string.Format("{0}:{1}:{2}".T("TIME_FORMATED_H_M_S"), timeSpan.Hours.ToString("D2"), timeSpan.Minutes.ToString("D2"), timeSpan.Seconds.ToString("D2"));
		}
		return string.Format("{0}:{1}".T("TIME_FORMATED_M_S"), timeSpan.Minutes.ToString("D2"), timeSpan.Seconds.ToString("D2"));
	}

	/// <summary>
	/// Shows only the largest unit: 90000 gives 1d, 5400 gives 1h, 125 gives 2m and 45 gives 45s.
	/// Hours is the total hour count, but days are checked first.
	/// </summary>
	public static string GetHighestFormattedTime(int secondsRemaining)
	{
		int days    = secondsRemaining / 86400;
        int hours   = secondsRemaining / 3600;
        int mins    = (secondsRemaining % 3600) / 60;
        // The Max stops a negative input's remainder from showing as negative seconds.
        int secs    = Mathf.Max(secondsRemaining % 60, 0);

		if (days > 0)
		{
			return string.Format("{0}d".T("TIME_DAYS"), days);
		}
		if (hours > 0)
		{
			return string.Format("{0}h".T("TIME_HOURS"), hours);
		}
		if (mins > 0)
		{
			return string.Format("{0}m".T("TIME_MINUTES"), mins);
		}
		return string.Format("{0}s".T("TIME_SECONDS"), secs);
	}

	/// <summary>
	/// Hours are not capped at a day: 90000 gives 25h 00m 00s and 3725 gives 1h 02m 05s.
	/// </summary>
	public static string GetFormattedTime(int secondsRemaining)
	{
		int hours   = secondsRemaining / 3600;
        int mins    = (secondsRemaining % 3600) / 60;
        int secs    = Mathf.Max(secondsRemaining % 60, 0);

		return string.Format("{0}h {1:D2}m {2:D2}s".T("TIME_FORMATED_H_2M_2S"), hours, mins, secs);
	}

	public static string LoadResourceTextfile(string path)
	{
		// Strips the extension before loading by name, so "Data/drop_table.json" becomes
		// "Data/drop_table"; every ".json" in the path is removed.
		string finalPath = path.Replace(".json", string.Empty);
		var textAsset = GSResources.Load<TextAsset>(finalPath);
		return textAsset.text;
	}

	/// <summary>
	/// The card count is the sum of the entry amounts, ignoring per-entry chances.
	/// </summary>
	public static int GetNumCardsInContentList(SafeContentList list)
	{
		int count = 0;
		foreach(var cardInfo in list.list)
		{
			count += cardInfo.amount;
		}
		return count;
	}

	public static string GetGoldRangeString(Safe.Type type, int city)
	{
		// GetMinMaxGoldInSafe clamps the city itself, so an out-of-range city still works here.
		var range = GetMinMaxGoldInSafe(type, city);
		return range.Key + " - " + range.Value;
	}

	public static string GetGoldMinString(Safe.Type type, int city)
	{
		city = GetCityCheck(type, city);
		return GetMinMaxGoldInSafe(type, city).Key.ToString();
	}

	/// <summary>
	/// Counts only the first content list; after the config parse, that is the list with the
	/// largest own chance.
	/// </summary>
	public static int GetNumCardsInContentList(Safe.Type type, int city)
	{
		city = GetCityCheck(type, city);
		return GetNumCardsInContentList(DropTables[type][city].content[0]);
	}

	/// <summary>
	/// For example, Regular at 4.5 gold per card with 10 cards gives RoundToInt(40) to
	/// RoundToInt(50), so the range is 40 to 50.
	/// </summary>
	public static KeyValuePair<int, int> GetMinMaxGoldInSafe(Safe.Type type, int city)
	{
		city = GetCityCheck(type, city);
		int cards = SafeUtils.GetNumCardsInContentList(SafeUtils.DropTables[type][city].content[0]);
		float goldPerCard = SafeUtils.GoldPerCard[type];
		int min = Mathf.RoundToInt(cards * (goldPerCard - 0.5f));
		int max = Mathf.RoundToInt(cards * (goldPerCard + 0.5f));
		return new KeyValuePair<int, int>(min, max);
	}

	public static KeyValuePair<int, int> GetMinMaxGoldInSafe(Safe safe)
	{
		return GetMinMaxGoldInSafe(safe.type, safe.city);
	}

	/// <summary>
	/// Returns a guaranteed card count per rarity for the type and city. Rarities are walked from
	/// the highest enum value down to index 1. Each gets the card total minus the maxima of all
	/// lower rarities, minus what higher rarities already placed, and the lowest rarity keeps its
	/// maximum.
	/// </summary>
	public static Dictionary<Rarity, int> GetMinimumCards(Safe.Type type, int city)
	{
		Dictionary<Rarity, int> minimumCards = new Dictionary<Rarity, int>();
		List<Rarity> rarities = new List<Rarity>((Rarity[])Enum.GetValues(typeof(Rarity)));
		city = GetCityCheck(type, city);

		CityDrops cityDrops = DropTables[type][city];

		Dictionary<Rarity, int> listSums = new Dictionary<Rarity, int>();
		
		// Sums each list per rarity. minimumCards keeps each rarity's largest sum across lists.
		foreach(var content in cityDrops.content)
		{
			listSums.Clear();
			foreach(var entry in content.list)
			{
				if (listSums.ContainsKey(entry.rarity))
				{
					listSums[entry.rarity] += entry.amount;
				}
				else
				{
					listSums[entry.rarity] = entry.amount;
				}
			}

			foreach(var raritySum in listSums)
			{
				if (!minimumCards.ContainsKey(raritySum.Key))
				{
					minimumCards[raritySum.Key] = raritySum.Value;
				}
				else
				{
					if (listSums[raritySum.Key] > minimumCards[raritySum.Key])
					{
						minimumCards[raritySum.Key] = raritySum.Value;
					}
				}
			}
		}

		// listSums holds only the last list's sums here, so the total is that list's card count.
		int totalCount = 0;
		foreach(var raritySum in listSums)
		{
			totalCount += raritySum.Value;
		}

		int alreadyPlaced = 0;
		// Example with enum order A, B, C and lists {A 3, B 1} and {A 2, B 1, C 1}: the maxima are
		// A 3, B 1, C 1, and the total is 4 from the last list. C = 4 − 4 − 0 = 0, then B = 4 − 3
		// − 0 = 1, and A stays 3.
		for(int i = rarities.Count - 1; i >= 1; --i)
		{
			if (minimumCards.ContainsKey(rarities[i]))
			{
				int sumOfLowerRarities = 0;
				for(int j = i-1; j >= 0; --j)
				{
					if (minimumCards.ContainsKey(rarities[j]))
					{
						sumOfLowerRarities += minimumCards[rarities[j]];
					}
				}
				minimumCards[rarities[i]] = totalCount - sumOfLowerRarities - alreadyPlaced;
				// A negative result stays in the map but counts as zero toward alreadyPlaced.
				alreadyPlaced += Math.Max(minimumCards[rarities[i]], 0);
			}
		}

		return minimumCards;
	}

	/// <summary>
	/// Sorts each city's lists by own chance, largest first, then adds each chance to the one after
	/// it, working from the end. So 0.7, 0.2 and 0.1 become 1.0, 0.3 and 0.1, which is the form
	/// RollContentList relies on.
	/// </summary>
	static void RecalculateChances()
	{
		foreach(KeyValuePair<Safe.Type, Dictionary<int, CityDrops>> pair in DropTables)
		{
			foreach(KeyValuePair<int, CityDrops> innerPair in pair.Value)
			{
				innerPair.Value.content = innerPair.Value.content.OrderByDescending(o => o.chance).ToList();
				for (int i = innerPair.Value.content.Count - 1; i >= 0; --i)
				{
					if (i + 1 < innerPair.Value.content.Count)
					{
						innerPair.Value.content[i].chance += innerPair.Value.content[i + 1].chance;
					}
				}
			}
		}
	}
}
