/*
 * Drives one card of the loot deck through the states None, ReadyForReveal, Revealed and
 * Dismissed, set by the popup's SetReadyForReveal, this card's OnClick and the popup's Dismiss
 * call. SetItem must run before the card is enabled, because OnEnable fills the name, quantity and
 * icons from the item id: ids found in the player's card collection show as crew cards, the chips
 * id as chips and anything else as cash. OnFinished builds a smaller copy of the card under the
 * revealed list, placed alternately right and left of centre. Cash cards ask the popup to apply
 * the godfather tax when revealed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LocalizedString;

public class SafeOpeningCard : MonoBehaviour {

	enum AnimState {
		None,
		ReadyForReveal,
		Revealed,
		Dismissed
	};

	Text nameText;
	Text quantityText;

	string itemId;
	/// <summary>
	/// Quantity shown on the card; UpdateQuantity lowers it after the tax is taken.
	/// </summary>
	int itemValue;

	AnimState state;

	SafeLootPopup popup;
	Transform dismissParent;
	GameObject revealedCard;

	Animator animator;

	void Awake() {
		nameText = transform.FindChild("CardNameText").GetComponent<Text>();
		quantityText = transform.FindChild("QuantityText").GetComponent<Text>();
		animator = GetComponent<Animator>();
	}

	void OnEnable() {
		RunSetup();
	}

	public void SetItem(SafeLootPopup parent, string item, int value) {
		this.popup = parent;
		this.itemId = item;
		this.itemValue = value;
	}

	public void OnClick() {
		// The popup is told first in any state, so a click on a card not yet ready still dismisses
		// the previously revealed card.
		popup.OnClick(this);
		if (state == AnimState.ReadyForReveal) {
			// The fan tween moved and rotated the parent, so it is put back at the centre before
			// the reveal plays.
			transform.parent.localPosition = Vector3.zero;
			transform.parent.eulerAngles = Vector3.zero;
			
			if (Singleton<GameContext>.Instance.Player.cards.ContainsKey(this.itemId))
			{
				Card card = Singleton<GameContext>.Instance.Player.cards[this.itemId];
				// Animator Type is rarity + 1 for collection cards and 6 for everything else, such
				// as cash or chips.
				animator.SetInteger("Type", (int)card.data.rarity+1);

				if (card.justUnclocked)
				{
					animator.Play ("UnlockedCard", 1);
				}
			}
			else 
			{
				animator.SetInteger("Type", 6);
			}
			state = AnimState.Revealed;
		}
	}

	public void SetReadyForReveal() {
		state = AnimState.ReadyForReveal;
	}

	public void Dismiss(Transform newParent) {
		// Only a revealed card can be dismissed; in any other state the call is ignored and
		// IsDismissed stays false.
		if (state == AnimState.Revealed) {
			state = AnimState.Dismissed;
			GetComponent<Animator>().SetTrigger("Dismiss");
			this.dismissParent = newParent;
		}
	}

	public bool IsDismissed() {
		return state == AnimState.Dismissed;
	}

	public void OnFinished() {
		GetComponent<Animator>().SetBool("Finished", true);

		GameObject reward = Instantiate(GSResources.Load("Prefabs/UI/SafeOpening/RevealedCard") as GameObject, dismissParent, false);
		// Collection cards get an "x" prefix, e.g. "x3", while cash or chips show the bare amount,
		// e.g. "500".
		reward.GetComponentInChildren<Text>().text = (Singleton<GameContext>.Instance.Player.cards.ContainsKey(this.itemId)?"x":"") + this.itemValue;

		GameObject itemCard;
		// Crews
		if (Singleton<GameContext>.Instance.Player.cards.ContainsKey(this.itemId)) {
			itemCard = Instantiate(transform.Find("UnlockedCrewCard").gameObject, reward.transform, false);
			itemCard.GetComponent<CardInfo>().UpdateInfo();
		}
		// Other things
		else {
			itemCard = Instantiate(transform.Find("RevealedItemCard").gameObject, reward.transform, false);
		}

		float scale = 0.75f;

		itemCard.SetActive (true);
		itemCard.transform.localScale = new Vector3(scale, scale, scale);
		itemCard.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		itemCard.transform.FindDeepChild("DuctTape").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			
		// childCount already includes the new reward: the 1st goes to x 0, the 2nd to 110, the 3rd
		// to -110 and the 4th to 220.
		int pairs = dismissParent.childCount / 2;
		int odd = dismissParent.childCount % 2;
		int spacing = 110;
		if (odd == 0) {
			reward.transform.DOLocalMoveX(pairs * spacing, 1).SetEase(Ease.OutExpo);
		} else {
			reward.transform.DOLocalMoveX(pairs * -spacing, 1).SetEase(Ease.OutExpo);
		}

		Transform qtyText = reward.transform.FindChild("QuantityText");
		qtyText.SetParent(itemCard.transform);
		qtyText.transform.localPosition = new Vector3(0, -224, 0);
	}

	void RunSetup () {
		// The card is enabled once by Instantiate before SetItem runs; this return skips that
		// pass.
		if (this.itemId == null) {
			return;
		}

		transform.FindChild("CardNameText").gameObject.SetActive(false);
		transform.FindChild("QuantityText").gameObject.SetActive(false);

		if (Singleton<GameContext>.Instance.Player.cards.ContainsKey(this.itemId)) {

			Card card = Singleton<GameContext>.Instance.Player.cards[this.itemId];

			nameText.text = card.GetName();
			quantityText.text = "x"+this.itemValue;
			
			transform.GetComponentInChildren<CardInfo>(true).SetCard(card);
		}
		else {
			// Any item that is neither a collection card nor the chips id is shown as cash.
			if (this.itemId == SafeReward.Chips.Value) {
				nameText.text = "Chips".T("CHIPS");
				quantityText.text = "" + this.itemValue;
				transform.FindDeepChild("IconImageChips").gameObject.SetActive(true);
				transform.FindDeepChild("IconImageCash").gameObject.SetActive(false);
			}
			else {
				nameText.text = "Cash".T("CASH");
				quantityText.text = "" + this.itemValue;
				transform.FindDeepChild("IconImageChips").gameObject.SetActive(false);
				transform.FindDeepChild("IconImageCash").gameObject.SetActive(true);
			}
		}
	}

	public void PlaySwooshSound() {
		var clips = new AudioManager.SoundClip[] {
			AudioManager.SoundClip.Swoosh1,
			AudioManager.SoundClip.Swoosh2,
			AudioManager.SoundClip.Swoosh3,
			AudioManager.SoundClip.Swoosh4
		};
		AudioManager.Instance.PlaySound(clips[Rand.Range (0, 3)]);
	}

	public void PlayCardFlip () {
		AudioManager.Instance.PlaySound(AudioManager.SoundClip.CardFlip);
	}

	public void OnRevealedResource() {
		// Only the cash reward is taxed.
		if (this.itemId == SafeReward.Cash.Value) {
			popup.PlayTaxAnimation(this);
		}
	}

	public int GetValue() {
		return this.itemValue;
	}

	public void UpdateQuantity(int value) {
		this.itemValue = value;
		quantityText.text = "" + this.itemValue;
	}
}
