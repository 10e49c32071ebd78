/*
 * Presents the loot of an opened safe as a deck of cards, one card per loot entry. Show opens the
 * window, copies the loot keys, builds the deck under DeckRoot and sets the safe sprites for the
 * given type. Taps arrive through OnDismiss: the first plays the Animator's open state, and later
 * taps reveal and dismiss cards one at a time, tracked through previous. Cards call back into
 * OnClick and PlayTaxAnimation. Once every card is dismissed, a further tap closes the window and
 * destroys all card objects so the next Show starts empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LocalizedString;

public class SafeLootPopup : MonoBehaviour {
	/// <summary>
	/// Each safe type maps to sprite names in the order inside, door A, door D; SwapSafe uses a
	/// fourth entry as the handle only when present, so with these three-entry arrays the handle
	/// gets the empty texture.
	/// </summary>
	public static readonly Dictionary<Safe.Type, string[]> safeImages = new Dictionary<Safe.Type, string[]> {
		{ Safe.Type.Regular, new string[] { "safe_regular_inside", "safe_regular_door_a", "safe_regular_door_d" } },
		{ Safe.Type.Reinforced, new string[] { "safe_reinforced_inside", "safe_reinforced_door_a", "safe_reinforced_door_d" } },
		{ Safe.Type.Titanium, new string[] { "safe_titanium_inside", "safe_titanium_door_a", "safe_titanium_door_d" } },
		{ Safe.Type.Golden, new string[] { "safe_golden_inside", "safe_golden_door_a", "safe_golden_door_d" } },
		{ Safe.Type.Skull, new string[] { "safe_skull_inside", "safe_skull_door_a", "safe_skull_door_d" } }
	};

	public GameObject cardPrefab;

	/// <summary>
	/// Item id to quantity, as passed to Show; each card reads its quantity from here.
	/// </summary>
	Dictionary<string, int> loot;
	/// <summary>
	/// Ordered copy of the loot keys, rebuilt on each Show; its order is the order cards are
	/// created under DeckRoot.
	/// </summary>
	List<string> rewards = new List<string>();

	Transform deckRoot;
	Transform revealedList;
	GameObject tapToDismiss;
	Image safeImage;

	/// <summary>
	/// The card last clicked; the next click dismisses it, so at most one card is revealed at a
	/// time.
	/// </summary>
	SafeOpeningCard previous;
	/// <summary>
	/// False until the first tap after Show; OnDismiss uses it to tell the opening tap from card
	/// taps, and ClosePopup resets it so the popup can be shown again.
	/// </summary>
	bool opened = false;
	Safe.Type safeType;

	void Awake() {
		deckRoot = transform.FindDeepChild("DeckRoot");
		revealedList = transform.FindDeepChild("RevealedCardList");
		tapToDismiss = transform.FindChild("TapText").gameObject;
	}
	
	/// <summary>
	/// The safeImage field is reused for each image in turn, so after this call it holds the glow Image.
	/// </summary>
	void SwapSafe()
	{
		Spritesheet spritesheet = new Spritesheet(Spritesheet.Name.UI);

		// Inside
		safeImage = transform.FindDeepChild("Safe").GetComponent<Image>();
		// A safe type missing from safeImages throws KeyNotFoundException here.
		string[] imgs = safeImages[safeType];
		safeImage.sprite = spritesheet.GetSprite(imgs[0]);
		
		// Door A
		safeImage = transform.FindDeepChild("SafeDoorA").GetComponent<Image>();
		safeImage.sprite = spritesheet.GetSprite(imgs[1]);

		// Door D
		safeImage = transform.FindDeepChild("SafeDoorD").GetComponent<Image>();
		safeImage.sprite = spritesheet.GetSprite(imgs[2]);

		// Handle
		safeImage = transform.FindDeepChild("SafeHandle").GetComponent<Image>();
		if (imgs.Length > 3) {
			safeImage.sprite = spritesheet.GetSprite(imgs[3]);
		}
		else {
			safeImage.sprite = GSResources.Load<Sprite>("Textures/empty");
		}

		// Glow
		safeImage = transform.FindDeepChild("SafeGlow").GetComponent<Image>();
		safeImage.sprite = spritesheet.GetSprite(SafeBase.Icons[safeType]);
	}

	/// <summary>
	/// Clearing previous keeps a card from an earlier Show from being dismissed by the first click;
	/// with empty loot no cards exist, so the tap after opening goes straight to ClosePopup.
	/// </summary>
	public void Show(Dictionary<string, int> loot, Safe.Type type) {
		WindowController.main.Show(WindowType.SafeOpenWindow);
		safeType = type;
		this.loot = loot;
		previous = null;

		rewards.Clear ();
		rewards.AddRange (loot.Keys);

		SetupCards();
		SwapSafe();

		tapToDismiss.SetActive(false);
	}

	public void OnDismiss() {
		if (!opened) {
			opened = true;
			this.GetComponent<Animator>().SetBool("Open", opened);
			AudioManager.Instance.PlaySound(AudioManager.SoundClip.OpenSafe);
			tapToDismiss.SetActive(false);
		}
		else {
			// The first undismissed card decides the tap: with nothing revealed it is clicked and
			// revealed, otherwise OnClick(null) dismisses the revealed card and clears previous.
			// With two cards the taps run open, reveal A, dismiss A, reveal B, dismiss B, close.
			foreach(Transform card in deckRoot) {
				SafeOpeningCard openCard = card.GetComponentInChildren<SafeOpeningCard>();
				if (!openCard.GetComponentInChildren<SafeOpeningCard>().IsDismissed()) {
					if (previous == null) {
						openCard.OnClick();
					} else {
						OnClick(null);
					}
					return;
				}
			}
			// Dismiss popup
			ClosePopup();
		}
		
	}

	public void ClosePopup() {
		opened = false;
		this.GetComponent<Animator>().SetBool("Open", opened);
		WindowController.main.Pop();

		// Destroy takes effect at the end of the frame, so the loops can iterate the children they
		// remove.
		foreach(Transform card in deckRoot) {
			Destroy(card.gameObject);
		}
		foreach(Transform card in revealedList) {
			Destroy(card.gameObject);
		}
	}

	/// <summary>
	/// Cards pass themselves here; OnDismiss passes null so the revealed card is dismissed without
	/// a new one taking its place.
	/// </summary>
	public void OnClick(SafeOpeningCard animatedCard) {
		if (previous != null) {
			previous.Dismiss(revealedList);
		}
		previous = animatedCard;
		tapToDismiss.SetActive(false);
		ShowTapToCloseText();
	}

	public void StartAnimatingCards() {
		int fanStep = 0;

		float timer = 0.4f;
		float offset = 0.05f;
		float rotation = 10;
		float posx = 55;
		float posy = 25;

		// SetupCards left only card 0 active, so activating the rest here runs their OnEnable
		// setup now that their items are set.
		for (int j = 0; j < deckRoot.childCount; j++) {
			GameObject card = deckRoot.GetChild(j).gameObject;
			card.SetActive(true);

			// Cards alternate right (even j) and left (odd j), and fanStep grows after each right card.
			// j=0 sits at (0,0), j=1 at (-55,-25) turned 10, j=2 at (55,-25) turned -10, and j=3
			// at (-110,-50).
			int sign = (j + 1) % 2;
			if (sign == 0) {
				card.transform.DOLocalMove(new Vector3(fanStep * -posx, fanStep * -posy, card.transform.localPosition.z), timer);
				card.transform.DOLocalRotate(new Vector3(0, 0, fanStep * rotation), timer + offset).SetEase(Ease.OutSine);
			}
			else {
				card.transform.DOLocalMove(new Vector3(fanStep * posx, fanStep * -posy, card.transform.localPosition.z), timer);
				card.transform.DOLocalRotate(new Vector3(0, 0, fanStep * -rotation), timer + offset).SetEase(Ease.OutSine);
			}
			fanStep += sign;
		}

		// Cards accept reveal clicks only after the longest tween (0.45 s) has finished.
		DOVirtual.DelayedCall(timer + offset, SetReadyForReveal);

		foreach(Transform card in deckRoot) {
			card.SetAsFirstSibling();
		}
	}

	public void SetReadyForReveal() {
		// The offset of 50 places the text at y = -50 instead of the default -100.
		SetText("Tap to reveal cards".T("SAFE_LOOT_POPUP_TAP_TO_REVEAL"), 50);
		foreach(Transform card in deckRoot) {
			card.GetComponentInChildren<SafeOpeningCard>().SetReadyForReveal();
		}
	}

	void SetupCards() {
		for (int i = 0; i < rewards.Count; i++) {
			string item = rewards[i];
			GameObject card = Instantiate(cardPrefab, deckRoot, false);
			card.GetComponentInChildren<SafeOpeningCard>().SetItem(this, item, loot[item]);
			// The card woke before its item was set; enabled again below, card 0 sets itself up.
			card.SetActive(false);
			card.SetActive(i == 0);
		}
	}

	public void PlaySafeHitGroundSound() {
		AudioManager.Instance.PlaySound(AudioManager.SoundClip.TapSafe);
		SetText ("Tap to open".T("SAFE_LOOT_POPUP_TAP_TO_OPEN"), 0);
	}

	public void PlaySafeDoorOpenSound() {

	}

	public void PlayTaxAnimation(SafeOpeningCard card) {
		bool hasGodfather = Singleton<GameContext>.Instance.Player.gf.HasGodfather();
		// Without a godfather nothing is deducted and the card keeps its full value.
		if (!hasGodfather) {
			return;
		}

		int val = card.GetValue();
		int godfatherCut = GodfatherUtil.GetGodfatherCut(val);

		GodfatherTaxTrigger trigger = transform.FindDeepChild("GodfatherTax").GetComponent<GodfatherTaxTrigger>();
		trigger.Play(godfatherCut, card.transform.position, new Vector3(3, 3, 3));

		// The card shows the value minus the cut, e.g. 1000 with a cut of 100 shows 900 while 100
		// is deducted from the player's cash.
		card.UpdateQuantity(val-godfatherCut);
		// The safe paid the whole value: the cut goes to the godfather as the game-over panel sends it.
		Singleton<GameContext>.Instance.Player.DeductCash(godfatherCut);
		Singleton<GameContext>.Instance.Network.gfNetwork.SendGangTax(godfatherCut);
		Singleton<GameContext>.Instance.Player.SaveState();
	}

	public void ShowTapToCloseText()
	{
		// Returns at the first card not yet dismissed, so "Tap to close" appears only after the
		// last one is dismissed.
		foreach(Transform card in deckRoot) {
			SafeOpeningCard openCard = card.GetComponentInChildren<SafeOpeningCard>();
			if (!openCard.GetComponentInChildren<SafeOpeningCard>().IsDismissed()) {
				return;
			}
		}
		SetText ("Tap to close".T("SAFE_LOOT_POPUP_TAP_TO_DISMISS"));
	}

	/// <summary>
	/// Each call resets the text to alpha 0 and fades it to 1 over one second, at y = -100 +
	/// offset.
	/// </summary>
	void SetText(string text, float offset = 0) {
		tapToDismiss.SetActive(true);
		tapToDismiss.GetComponent<Text>().text = text;
		tapToDismiss.transform.localPosition = new Vector2(0, -100 + offset);
		
		CanvasGroup cgroup = tapToDismiss.GetComponent<CanvasGroup>();
		cgroup.alpha = 0;
		cgroup.DOFade(1, 1);
	}
}
