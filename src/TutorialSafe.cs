/*
 * A scripted Regular safe for the tutorial, whose contents depend on tutorialBattle instead of the
 * drop tables. That number is saved and restored along with the base safe data. Opening the safe
 * adds the cards to the player's collection and adds random gold. It returns both, with the gold
 * under the key "Gold".
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialSafe : Safe
{
	public const int TUTORIAL_UNLOCK_TIME = 0;

	public int tutorialBattle;
	public TutorialSafe(JSONObject data) : base(data)
	{
		Deserialize(data);
	}

	/// <summary>
	/// Always creates a Regular safe in city 0.
	/// </summary>
	public TutorialSafe(Status status, int tutorialBattle) : base(Type.Regular, 0, status)
	{
		this.tutorialBattle = tutorialBattle;
	}

	public override Dictionary<string, int> Open()
	{
		Dictionary<string, int> cardsToOpen = GetSafeCards();
		foreach (string cardType in cardsToOpen.Keys)
		{
			Singleton<GameContext>.Instance.Player.cards[cardType].AddCards(cardsToOpen[cardType]);
		}
		var goldPair = SafeUtils.GetMinMaxGoldInSafe(this.type, this.city);
		// The int overload of Random.Range excludes the maximum, so a 40 to 50 range pays 40 to
		// 49.
		int gold = UnityEngine.Random.Range(goldPair.Key, goldPair.Value);
		Singleton<GameContext>.Instance.Player.AddCash(gold);
		cardsToOpen["Gold"] = gold;
		return cardsToOpen;
	}

	public override int GetRemainingUnlockTime()
	{
		if (status == Status.Locked)
		{
			// A locked tutorial safe reports zero remaining time.
			return TUTORIAL_UNLOCK_TIME;
		}
		return startTime - Singleton<GameContext>.Instance.Time;
	}

	public override SafeUtils.SafeContentList GetFirstContentList()
	{
		// Always returns the first list of Regular city 1, whatever this safe's city is.
		return SafeUtils.DropTables[Safe.Type.Regular][1].content[0];
	}

	public override JSONObject Serialize()
	{
		JSONObject json = base.Serialize();
		json.AddField("tutorialBattle", tutorialBattle);
		return json;
	}

	public override void Deserialize(JSONObject data)
	{
		base.Deserialize(data);
		data.GetField(ref tutorialBattle, "tutorialBattle");
	}

	public override string ToString()
	{
		return string.Format("[TutorialSafe] " + type.ToString() + ", " + status.ToString() + ", city: " + city);
	}

	private Dictionary<string, int> GetSafeCards()
	{
		var cards = new Dictionary<string, int>();

		// Battle 2 grants one fixed card plus one of two cards picked by coin flip; any other
		// battle number gives no cards.
		switch(tutorialBattle)
		{
			case 0:
				cards.Add("ConnyAndHyde", 3);
				break;
			case 1:
				cards.Add("AirStrike", 2);
				cards.Add("JohnyTheFlame", 1);
				break;
			case 2:
				cards.Add("JohnyTheFlame", 1);
				if (UnityEngine.Random.value <= 0.5f)
				{
					cards.Add("TheBlade", 1);
				}
				else
				{
					cards.Add("TonyTheShotgun", 1);
				}
			break;
		}

		return cards;
	}
}
