/*
 * Shows one line reward as a popup that grows in, holds, then shrinks while flying toward the
 * reward's spot in the parent WinSummary, and credits the reward there. OnEnable resets the timers
 * and positions, then picks and fills the child subtree that matches the reward type. Update
 * drives three timed phases from the elapsed-time fields. The reward is added to WinSummary once:
 * when the hold ends or, if the popup is hidden before that, in OnDisable, with hasBeenRewarded
 * keeping both paths from adding it. OnDisable also restores the scale and positions captured in
 * OnEnable.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RewardPopup : MonoBehaviour {
	/// <summary>
	/// Phase lengths in seconds for grow-in, hold, and shrink-and-fly; the first and last are
	/// divisors in Update, so they must be above zero.
	/// </summary>
	public float displayAnimationTime = 0.2f;
	public float displayTime = 0.5f;
	public float hideAnimationTime = 0.1f;

	public LineReward reward;
	/// <summary>
	/// Card name to count, shown by SetCardReward; the fly targets in UpdateEndPosition come from
	/// reward.cards instead.
	/// </summary>
	[HideInInspector]
	public Dictionary<string, int> cards;
	public Safe safe;

	private float displayAnimationTimeElapsed;
	private float displayTimeElapsed;
	private float hideAnimationTimeElapsed;

	private bool isRunningDisplayAnimation;
	private Image background;
	private RectTransform content;

	/// <summary>
	/// Start positions are captured in OnEnable and end positions are set when the hold ends; array
	/// index 0 and 1 follow Cards1st and Cards2nd.
	/// </summary>
	private Vector3 startingPosition = Vector3.zero;
	private Vector3 endPosition = Vector3.zero;
	private Vector3[] cardsStartingPosition = new Vector3[2];
	private Vector3[] cardsEndPosition = new Vector3[2];

	private GameObject rewardContent;
	private Transform[] rewardCards = new Transform[2];

	/// <summary>
	/// Set once the reward is added to WinSummary, so OnDisable does not add it a second time.
	/// </summary>
	private bool hasBeenRewarded;

	private void Awake() {
		// The container and both card slots are looked up once here and used later without null
		// checks.
		content = transform.FindChild("Content").GetComponent<RectTransform>();
		rewardCards[0] = content.FindDeepChild("Cards1st");
		rewardCards[1] = content.FindDeepChild("Cards2nd");
	}

	private void OnEnable() {
		isRunningDisplayAnimation = true;
		displayAnimationTimeElapsed = 0;
		displayTimeElapsed = 0;
		hideAnimationTimeElapsed = 0;

		// Captured before any movement so OnDisable can put everything back after the fly
		// animation.
		startingPosition = content.transform.position;
		for (var i = 0; i < 2; i++)
			cardsStartingPosition[i] = rewardCards[i].position;

		// Starts almost invisible; the grow-in phase scales up from here.
		content.localScale = new Vector3(0.01f, 0.01f, 1);

		// These defaults apply when the matched case is the unique card or golden safe case
		// itself; the other card and safe cases set their own value, then goto that shared case.
		var rarity = Rarity.Unique;
		var safeType = Safe.Type.Golden;

		// Check reward type
		var rewardType = LineReward.GetRewardType(reward.reward);
		switch (rewardType) {
			case SlotsRewardProvider.RewardType.Cash:
				rewardContent = content.transform.FindChild("Cash").gameObject;
				rewardContent.transform.FindDeepChild("Amount").GetComponent<Text>().text = reward.GetTotalAmount().ToString();
				break;
			case SlotsRewardProvider.RewardType.Chips:
				rewardContent = content.transform.FindChild("Chips").gameObject;
				rewardContent.transform.FindDeepChild("Amount").GetComponent<Text>().text = reward.GetTotalAmount().ToString();
				break;
			case SlotsRewardProvider.RewardType.GoldenChips:
				rewardContent = content.transform.FindChild("GoldenChips").gameObject;
				rewardContent.transform.FindDeepChild("Amount").GetComponent<Text>().text = reward.GetTotalAmount().ToString();
				break;
			case SlotsRewardProvider.RewardType.CommonCard:
				rarity = Rarity.Common;
				goto case SlotsRewardProvider.RewardType.UniqueCard;
			case SlotsRewardProvider.RewardType.RareCard:
				rarity = Rarity.Rare;
				goto case SlotsRewardProvider.RewardType.UniqueCard;
			case SlotsRewardProvider.RewardType.EpicCard:
				rarity = Rarity.Epic;
				goto case SlotsRewardProvider.RewardType.UniqueCard;
			case SlotsRewardProvider.RewardType.LegendaryCard:
				rarity = Rarity.Legendary;
				goto case SlotsRewardProvider.RewardType.UniqueCard;
			case SlotsRewardProvider.RewardType.UniqueCard:
				// Amount 2 uses the two-slot layout; any other amount uses the single card layout.
				if (reward.amount == 2) {
					rewardContent = content.transform.FindChild("Cards").gameObject;
				} else {
					rewardContent = content.transform.FindChild("Card").gameObject;
				}
				rewardContent.SetActive(true);
				SetCardReward(rarity);
				break;
			case SlotsRewardProvider.RewardType.RegularSafe:
				safeType = Safe.Type.Regular;
				goto case SlotsRewardProvider.RewardType.GoldenSafe;
			case SlotsRewardProvider.RewardType.ReinforcedSafe:
				safeType = Safe.Type.Reinforced;
				goto case SlotsRewardProvider.RewardType.GoldenSafe;
			case SlotsRewardProvider.RewardType.TitaniumSafe:
				safeType = Safe.Type.Titanium;
				goto case SlotsRewardProvider.RewardType.GoldenSafe;
			case SlotsRewardProvider.RewardType.GoldenSafe:
				var icon = new Spritesheet(Spritesheet.Name.UI).GetSprite(SafeBase.Icons[safeType]);

				rewardContent = content.transform.FindChild("Safe").gameObject;
				rewardContent.transform.FindChild("Safe Icon").GetComponent<Image>().sprite = icon;
				break;
		}

		// Every showing starts unrewarded.
		hasBeenRewarded = false;
		rewardContent.SetActive(true);

		// If the chosen subtree has an Amount text with a TextIncrementer, the number counts up
		// from 0 to the total over half a second.
		var amount = rewardContent.transform.FindDeepChild("Amount");
		if (amount) {
			var incrementer = amount.GetComponent<TextIncrementer>();
			if (incrementer) {
				var text = rewardContent.transform.FindDeepChild("Amount").GetComponent<Text>();
				incrementer.SetCurrentValue(0);
				incrementer.AddValue(text, reward.GetTotalAmount(), 0.5f);
			}
		}
	}

	private void OnDisable() {
		// Undoes what OnEnable and the hide phase changed: hides the subtree and restores full
		// scale and the captured positions.
		rewardContent.SetActive(false);

		content.localScale = Vector3.one;
		content.transform.position = startingPosition;

		for (var i = 0; i < 2; i++)
			rewardCards[i].position = cardsStartingPosition[i];

		// Outside a SlotsRewardProvider5Reels nothing more happens. While it is rushing, its safes
		// queue is processed instead of crediting; otherwise a popup hidden before its hold ended
		// still gets its reward added here.
		var reelsRewardProvider = GetComponentInParent<SlotsRewardProvider5Reels>();
		if (reelsRewardProvider == null)
			return;

		if (reelsRewardProvider.isRushing) {
			reelsRewardProvider.ProcessSafesQueue();
		} else if (!hasBeenRewarded) {
			GetComponentInParent<WinSummary>().AddReward(reward);
		}
	}

	/// <summary>
	/// Card rewards get one target per entry in reward.cards; other rewards get one target for the
	/// whole content. With a single card the whole content flies to that card's spot; with two,
	/// endPosition is left alone and each card slot moves instead.
	/// </summary>
	private void UpdateEndPosition(bool isCardReward) {
		var winSummary = GetComponentInParent<WinSummary>();

		if (isCardReward) {
			var i = 0;
			foreach (var card in reward.cards) {
				cardsEndPosition[i++] = winSummary.GetCardRewardPosition(
					reward.rewardType, card.Key);
			}
			if (i == 1)
				endPosition = cardsEndPosition[0];
		} else {
			endPosition = winSummary.GetRewardPosition(reward);
		}
	}

	/// <summary>
	/// factor falls from 1 to 0 during the hide phase, so 1 - factor is the fraction travelled: at
	/// factor 0.25 an item is three quarters of the way to its end.
	/// </summary>
	private void UpdatePosition(bool isTwoCardsReward, float factor) {
		if (isTwoCardsReward) {
			for (var i = 0; i < 2; i++)
				rewardCards[i].position = cardsStartingPosition[i]
					+ (cardsEndPosition[i] - cardsStartingPosition[i]) * (1 - factor);
		} else {
			content.transform.position = startingPosition
				+ (endPosition - startingPosition) * (1 - factor);
		}
	}

	private void Update() {
		// Grow-in scale is the elapsed fraction of displayAnimationTime: with 0.2 s, 0.1 s elapsed
		// gives scale 0.5.
		if (isRunningDisplayAnimation) {
			displayAnimationTimeElapsed += Time.deltaTime;
			var factor = 1 / displayAnimationTime * displayAnimationTimeElapsed;
			var scale = new Vector3(factor, factor, 1);

			if (displayAnimationTimeElapsed >= displayAnimationTime)
				isRunningDisplayAnimation = false;

			content.localScale = scale;
		} else {
			displayTimeElapsed += Time.deltaTime;
			// The first frame after the hold credits the reward and fixes the fly targets; later
			// frames only shrink and move.
			if (displayTimeElapsed >= displayTime) {
				var isCardReward = reward.IsCardReward();
				var isTwoCardsReward = isCardReward && reward.amount == 2;
				if (!hasBeenRewarded) {
					GetComponentInParent<WinSummary>().AddReward(reward);
					UpdateEndPosition(isCardReward);
					hasBeenRewarded = true;
				}

				hideAnimationTimeElapsed += Time.deltaTime;
				// Shrink factor counts down from 1: with hideAnimationTime 0.1, 0.05 s in gives
				// 0.5. Reaching the end deactivates the object, which runs OnDisable.
				var factor = 1 - 1 / hideAnimationTime * hideAnimationTimeElapsed;
				content.localScale = new Vector3(factor, factor, 1);
				UpdatePosition(isTwoCardsReward, factor);

				if (hideAnimationTimeElapsed >= hideAnimationTime)
					gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Clears the card and safe data handed in from outside; reward is left as is.
	/// </summary>
	public void Reset() {
		safe = null;
		cards = null;
	}

	/// <summary>
	/// Deactivating first runs OnDisable, which may credit the reward; then any parent
	/// SlotsWinAnimation is told to rush.
	/// </summary>
	public void OnClose() {
		gameObject.SetActive(false);
		if (GetComponentInParent<SlotsWinAnimation>()) {
			GetComponentInParent<SlotsWinAnimation>().Rush();
		}
	}

	/// <summary>
	/// Fills one or two card slots of the chosen layout, pairing entries of cards with slots in
	/// enumeration order.
	/// </summary>
	void SetCardReward(Rarity rarity) {
		GameObject[] cardSlots = null;
		if (reward.amount == 2) {
			cardSlots = new GameObject[2];
			cardSlots[0] = rewardContent.transform.FindChild("Cards1st").gameObject;
			cardSlots[1] = rewardContent.transform.FindChild("Cards2nd").gameObject;
		} else {
			cardSlots = new GameObject[1];
			cardSlots[0] = rewardContent;
		}

		var i = 0;
		// Relies on cards having no more entries than card slots: two for amount 2, otherwise
		// one.
		foreach (var card in cards) {
			SetCardUnit(cardSlots[i++], rarity, card.Key, card.Value, reward.multiplier);
		}
	}

	/// <summary>
	/// Colors the background by rarity and shows the icon of the player's card named cardName,
	/// which must be a key in player.cards. The amount counts up from 0 over half a second, and a
	/// label such as x3 shows only when multiplier exceeds 1.
	/// </summary>
	void SetCardUnit(GameObject card, Rarity rarity, string cardName, int amount, int multiplier) {
		var bg = card.transform.Find("Background").GetComponent<Image>();
		var amountText = card.transform.Find("Amount").GetComponent<Text>();
		var amountIncrementer = card.transform.Find("Amount").GetComponent<TextIncrementer>();
		var multiplierObject = card.transform.Find("Multiplier").gameObject;

		bg.color = CardDisplayUtil.GetRarityColor(rarity);

		var player = GameContext.Instance.Player;
		card.transform.FindDeepChild("UnitImage").GetComponent<Image>().sprite = player.cards[cardName].GetIcon();

		amountIncrementer.SetCurrentValue(0);
		amountIncrementer.AddValue(amountText, amount, 0.5f);

		if (multiplier > 1) {
			multiplierObject.GetComponent<Text>().text = "x" + multiplier.ToString();
			multiplierObject.SetActive(true);
		} else {
			multiplierObject.SetActive(false);
		}
	}
}
