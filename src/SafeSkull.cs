/*
 * Drives the skull safe's tile from its status, which comes from the remaining unlock time and the
 * player's skull count against the required number. Locked shows skull progress, Unlocking shows
 * the countdown and hides the safe group, and Unlocked shows the open button. Clicking an unlocked
 * safe zeroes the skulls, opens it through the safe controller, relocks it with a new start time
 * and saves. SecUpdate advances the countdown while the safe is Unlocking and re-derives the
 * status once the timer ends. InitItem stores the safe on the player's safe controller on each
 * call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using LocalizedString;

public class SafeSkull : SafeBase {

	GameObject skullIcon;
	GameObject skullTimeIcon;
	Slider chestSlider;
	Text chestTimer;

	SafeController controller;
	CanvasGroup skullSafeGroup;
	CanvasGroup skullTimerText;
	
	protected override void Awake() {
		base.Awake();

		GameObject skullSafeBottom = GameObject.Find("SkullSafeBottom");
		skullIcon = skullSafeBottom.transform.FindChild("SkullIcon").gameObject;
		skullTimeIcon = skullSafeBottom.transform.FindChild("SkullTimeIcon").gameObject;
		chestSlider = skullSafeBottom.transform.FindChild("ChestSlider").GetComponent<Slider>();
		chestTimer = skullSafeBottom.transform.FindChild("ChestSlider/SkullText").GetComponent<Text>();

		skullTimerText = transform.parent.FindChild("SkullAvailableText").GetComponent<CanvasGroup>();
		skullSafeGroup = this.gameObject.GetComponent<CanvasGroup>();

		controller = Singleton<GameContext>.Instance.Player.safeController;
	}

	/// <summary>
	/// A null safe is replaced by a new locked skull safe for the player's current city.
	/// </summary>
	public void Init(Safe skullSafe) {
		if (skullSafe == null) {
			skullSafe = new Safe(Safe.Type.Skull, Singleton<GameContext>.Instance.Player.currentCity, Safe.Status.Locked);
			controller.skullSafe = safe;
		}

		this.safe = skullSafe;
		Refresh();
	}

	/// <summary>
	/// Remaining time wins over skulls: with 10 required and 12 held, a pending timer still gives
	/// Unlocking; with no time left, 12 skulls give Unlocked and 4 give Locked.
	/// </summary>
	public void Refresh() {
		safe.status = Safe.Status.Unlocked;
		int skullCount = Singleton<GameContext>.Instance.Player.skulls;
		if (safe.GetRemainingUnlockTime() > 0) {
			safe.status = Safe.Status.Unlocking;
		}
		else if (skullCount < SafeUtils.GetNumSkullsToUnlock()) {
			safe.status = Safe.Status.Locked;
		}
		InitItem(safe);
	}

	public void InitItem(Safe skullSafe) {
		safe = skullSafe;

		// The safe is stored before the null check, so passing null clears the controller's skull
		// safe.
		Singleton<GameContext>.Instance.Player.safeController.skullSafe = safe;
		if (safe == null) {
			return;
		}
		// Alphas are reset on each call; only the Unlocking case hides the safe group and shows
		// the availability text.
		skullTimerText.alpha = 0;
		skullSafeGroup.alpha = 1;

		int skullCount = Singleton<GameContext>.Instance.Player.skulls;
		switch(safe.status) {
		case Safe.Status.Locked:
			open.gameObject.SetActive(false);
			openBtn.SetActive(false);
			
			skullIcon.SetActive(true);
			skullTimeIcon.SetActive(false);

			chestSlider.gameObject.SetActive(true);
			chestTimer.gameObject.SetActive(true);
			// Progress is skulls over required, e.g. 3 of 10 gives 0.3 and "3/10".
			chestSlider.value = (float)skullCount / (float)SafeUtils.GetNumSkullsToUnlock();
			chestTimer.text = skullCount.ToString() + "/" + SafeUtils.GetNumSkullsToUnlock();

			break;
		case Safe.Status.Unlocking:
			open.gameObject.SetActive(false);
			openBtn.SetActive(false);

			skullTimeIcon.SetActive(true);
			skullIcon.SetActive(false);

			chestSlider.gameObject.SetActive(true);
			chestTimer.gameObject.SetActive(true);
			
			skullTimerText.alpha = 1;
			skullSafeGroup.alpha = 0;

			UpdateUnlockTime();
			break;
		case Safe.Status.Unlocked:
			openBtn.SetActive(true);
			open.gameObject.SetActive(true);

			skullIcon.SetActive(false);
			skullTimeIcon.SetActive(false);

			chestSlider.gameObject.SetActive(false);
			chestTimer.gameObject.SetActive(false);

			open.text = "Open".T("BRIEFCASE_OPEN");
			break;
		}
	}

	public void OnClick() {
		if (safe != null) {
			// Status is re-derived here only when the skulls reach the requirement.
			// Otherwise the stored status decides.
			if (Singleton<GameContext>.Instance.Player.skulls >= SafeUtils.GetNumSkullsToUnlock()) {
				safe.status = Safe.Status.Unlocked;
				if (safe.GetRemainingUnlockTime() > 0) {
					safe.status = Safe.Status.Unlocking;
				}
			}

			if (safe.status == Safe.Status.Locked) {
				ShowUnlockPopup();
			}
			else if (safe.status == Safe.Status.Unlocking) {
				// Integer division of the unlock seconds, so 86400 seconds reads as 24 hours.
				int hours = SafeUtils.UnlockTimes[safe.type]/3600;
				Singleton<GameContext>.Instance.ui.ShowMessage("Skull safe is available once every {0} hours".T("SKULL_SAFE_UNLOCKING_MSG_HOURS", hours));
			}
			else if (safe.status == Safe.Status.Unlocked) {
				PopupController.main.Pop();

				// Open Safe
				Singleton<GameContext>.Instance.Player.skulls = 0;
				Singleton<GameContext>.Instance.Player.safeController.OpenSafe(safe);

				safe.status = Safe.Status.Locked;
				safe.startTime = Singleton<GameContext>.Instance.Time;

				Refresh();
				Singleton<GameContext>.Instance.Player.SaveState();
			}
		}
	}

	public void SecUpdate() {
		if (safe != null) {
			if (safe.status == Safe.Status.Unlocking) {
				int skullCount = Singleton<GameContext>.Instance.Player.skulls;
				UpdateUnlockTime();
				// When the timer ends the safe stays Unlocked only if enough skulls are held,
				// otherwise it falls back to Locked; until then only the countdown text and slider
				// change.
				bool unlockedByTime = safe.TryUnlockByTime();
				if (unlockedByTime) {
					if (skullCount < SafeUtils.GetNumSkullsToUnlock()) {
						safe.status = Safe.Status.Locked;
					}
					InitItem(safe);
				}
			}
		}
	}

	void UpdateUnlockTime() {
		chestTimer.text = SafeUtils.GetPrettyTime(safe.GetRemainingUnlockTime());
		// The slider shows the remaining fraction, draining from 1 towards 0 as the cooldown runs.
		chestSlider.value = (float)safe.GetRemainingUnlockTime() / (float)SafeUtils.UnlockTimes[Safe.Type.Skull];
	}

	protected override void ShowUnlockPopup() {
		base.ShowUnlockPopup();
		
		safeUnlockPopup.GetComponent<SafePopup>().SetSafeImageState(SafePopup.SafeImageState.Skull);
		safeUnlockPopup.transform.FindDeepChild("Cracking").gameObject.SetActive(false);
		safeUnlockPopup.transform.FindDeepChild("UnlockButton").gameObject.SetActive(false);
		safeUnlockPopup.transform.FindDeepChild("OpenNowButton").gameObject.SetActive(false);

		// The popup slider repeats the tile's logic: remaining time while Unlocking, skull
		// progress otherwise.
		int skullCount = Singleton<GameContext>.Instance.Player.skulls;
		safeUnlockPopup.transform.FindDeepChild("SkullSlider").gameObject.SetActive(true);
		if (safe.status == Safe.Status.Unlocking) {
			safeUnlockPopup.transform.FindDeepChild("SkullSlider").GetComponent<Slider>().value = (float)safe.GetRemainingUnlockTime() / (float)SafeUtils.UnlockTimes[Safe.Type.Skull];
			safeUnlockPopup.transform.FindDeepChild("SkullSlider/SkullText").GetComponent<Text>().text = SafeUtils.GetPrettyTime(safe.GetRemainingUnlockTime());
		}
		else {
			safeUnlockPopup.transform.FindDeepChild("SkullSlider").GetComponent<Slider>().value = (float)skullCount / (float)SafeUtils.GetNumSkullsToUnlock();
			safeUnlockPopup.transform.FindDeepChild("SkullSlider/SkullText").GetComponent<Text>().text = skullCount.ToString() + "/" + SafeUtils.GetNumSkullsToUnlock();
		}

		safeUnlockPopup.transform.FindDeepChild("Chips").gameObject.SetActive(true);
		safeUnlockPopup.transform.FindDeepChild("Chips/ValueText").GetComponent<Text>().text = "4";

		safeUnlockPopup.transform.FindDeepChild("ArenaText").GetComponent<Text>().text = ArenaUtil.Arenas[Singleton<GameContext>.Instance.Player.currentCity].name;
		safeUnlockPopup.GetComponent<SafePopup>().safeItem = null;
	}
}
