/*
 * Animates one slot reel over a circular strip of item IDs with a fixed pool of child images,
 * recycling each image as it scrolls off the bottom. Init sorts the images top to bottom and maps
 * the five items around activeItem onto them. Spin starts constant motion with blurred sprites,
 * and a Stop overload computes a deceleration that lands the chosen item in the middle row. Update
 * then runs the stopping phase and a short upward bounce before snapping to idle. IsItem and
 * HighlightItem read rows relative to activeItem once the reel has settled.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class SlotReel : MonoBehaviour {
	public float baseSpeed = 1000;
	public int stopGap = 5;
	public float bounceDistance = 5;
	public float itemDistance = 55;
	public float topPosition = 107;
	public float itemSwitchThreshold = -60;
	public float idlePosition = -3;
	public float itemHeight = 50;
	public float itemWidth = 80;

	public Sprite[] objects;
	public Sprite[] blurredObjects;
	public Sprite[] goldenObjects;
	public Sprite[] blurredGoldenObjects;

	enum ReelState {
		IDLE,
		SPINNING,
		STOPPING,
		BOUNCING
	};

	private ReelState state;

	private Image[] objectImages;

	/// <summary>
	/// One strip entry: the sprite index it shows, its strip position, and the pool image showing
	/// it, or -1 when none.
	/// </summary>
	struct ReelItemInfo {
		public int itemObjectIndex;
		public int itemID;
		public int itemPosition;
	}

	ReelItemInfo[] items;

	int activeItem;
	int stopItem;

	bool isBlurred;
	float speed;
	float deceleration = 1000;
	float stopDistance;

	bool isGolden;

	public int targetItem {
		get { return stopItem; }
	}

	public void Init(int[] itemIDs, bool isGolden) {
		// Starts on a random strip position.
		Init(itemIDs, isGolden, UnityEngine.Random.Range(0, itemIDs.Length));
	}

	public void Init(int[] itemIDs, bool isGolden, int activeItemId) {
		int count = itemIDs.Length;
		items = new ReelItemInfo[count];
		for (int i = 0; i < count; i++) {
			items[i].itemID = itemIDs[i];
			items[i].itemPosition = i;
			items[i].itemObjectIndex = -1;
		}

		objectImages = GetComponentsInChildren<Image>();
		// Sorted by descending local y, so image 0 is the top slot; PopulateItems uses images 0 to
		// 4, so at least five child images are needed.
		Array.Sort(objectImages, delegate(Image a, Image b) {
			return -Comparer<float>.Default.Compare(a.transform.localPosition.y,
				b.transform.localPosition.y);
		});

		activeItem = activeItemId;
		stopItem = activeItem;
		this.isGolden = isGolden;
		PopulateItems();
	}

	public void Spin() {
		state = ReelState.SPINNING;
		speed = baseSpeed;
		SetItemsBlurred(true);
	}

	/// <summary>
	/// Snaps the images to an even grid, then puts the target stopGap entries behind the middle row
	/// so scrolling down lands it there. With the defaults, stopDistance is 5 × 55 = 275, plus 0
	/// (the middle image at 107 − 2 × 55 = −3, plus 3), plus bounce 5, giving 280. The return value
	/// is 2 × (stopDistance − bounceDistance) / speed, the travel time before the bounce: 0.55 s at
	/// speed 1000.
	/// </summary>
	public float Stop(int itemIndex) {
		state = ReelState.STOPPING;
		InvalidateItems();
		stopItem = itemIndex;
		activeItem = GetItemIndex(itemIndex + stopGap);
		PopulateItems();

		stopDistance = stopGap * itemDistance;
		float additionalDistance = objectImages[items[activeItem].itemObjectIndex]
				.transform.localPosition.y + Mathf.Abs(idlePosition);
		stopDistance += additionalDistance + bounceDistance;

		// Constant deceleration from v² = 2·a·d: with speed 1000 and a distance of 400,
		// deceleration is -1250 per second².
		deceleration = -Mathf.Pow(speed, 2) / (2 * stopDistance);

		return (0 - speed) / (-Mathf.Pow(speed, 2) / (2 * (stopDistance - bounceDistance)));
	}

	/// <summary>
	/// Stops on the current strip position but first overwrites the IDs above, at and below it, so
	/// the three given items show in the top, middle and bottom rows; the strip keeps these IDs
	/// afterwards.
	/// </summary>
	public float Stop(int topItem, int middleItem, int bottomItem) {
		state = ReelState.STOPPING;
		InvalidateItems();
		stopItem = activeItem;
		activeItem = GetItemIndex(activeItem + stopGap);
		items[GetItemIndex(stopItem - 1)].itemID = topItem;
		items[stopItem].itemID = middleItem;
		items[GetItemIndex(stopItem + 1)].itemID = bottomItem;
		PopulateItems();

		stopDistance = stopGap * itemDistance;
		float additionalDistance = objectImages[items[activeItem].itemObjectIndex]
				.transform.localPosition.y + Mathf.Abs(idlePosition);
		stopDistance += additionalDistance + bounceDistance;

		deceleration = -Mathf.Pow(speed, 2) / (2 * stopDistance);

		return (0 - speed) / (-Mathf.Pow(speed, 2) / (2 * (stopDistance - bounceDistance)));
	}

	public bool IsItem(int itemID, int position) {
		// Position 2 is the middle row and lower numbers are higher rows; valid positions are 0 to
		// 4.
		return items[GetItemIndex(activeItem + position - 2)].itemID == itemID;
	}

	public void HighlightItem(int position) {
		var animator = objectImages[items[GetItemIndex(activeItem + position - 2)].itemObjectIndex]
			.GetComponent<Animator>();
		animator.Play("ReelItemHighlight", -1, 0);
	}

	private void Update() {
		switch (state) {
			case ReelState.STOPPING:
				// If this frame would run past the remaining distance, speed is cut so the frame
				// covers exactly what is left.
				if (stopDistance - (speed * Time.deltaTime) < 0) {
					speed = stopDistance / Time.deltaTime;
				}

				MoveItems();
				stopDistance -= speed * Time.deltaTime;
				speed += deceleration * Time.deltaTime;

				// Sharp sprites return once the reel slows below 400 units per second.
				if (isBlurred && speed < 400) {
					SetItemsBlurred(false);
				}

				if (speed <= 0) {
					speed = 0;
					AudioManager.Instance.PlaySound(AudioManager.SoundClip.RouletteSpinEnd);
					state = ReelState.BOUNCING;
				}
				break;
			case ReelState.SPINNING:
				MoveItems();
				break;
			case ReelState.BOUNCING:
				// Images drift up 15 units per second until the stopped item reaches idlePosition.
				// Then all shift by the overshoot, so with a non-positive idlePosition like the
				// default −3 that item sits exactly on it.
				for (int i = 0; i < objectImages.Length; ++i) {
					var objPos = objectImages[i].transform.localPosition;
					objPos.y += 15 * Time.deltaTime;
					objectImages[i].transform.localPosition = objPos;
				}

				var itemPos = objectImages[items[stopItem].itemObjectIndex].transform.localPosition;
				if (itemPos.y >= idlePosition) {
					float additionalDistance = objectImages[items[stopItem].itemObjectIndex]
						.transform.localPosition.y + Mathf.Abs(idlePosition);
					for (int i = 0; i < objectImages.Length; ++i) {
						var objPos = objectImages[i].transform.localPosition;
						objPos.y -= additionalDistance;
						objectImages[i].transform.localPosition = objPos;
					}

					state = ReelState.IDLE;
				}
				break;
		}
	}

	void MoveItems() {
		for (int i = 0; i < objectImages.Length; ++i) {
			var objPos = objectImages[i].transform.localPosition;
			objPos.y -= speed * Time.deltaTime;
			objectImages[i].transform.localPosition = objPos;
		}

		// Once the middle image falls below itemSwitchThreshold, the bottom image is reassigned to
		// the entry above the top one and lifted five spacings, 275 with the default 55, and
		// activeItem steps one entry back. The loop repeats in case one frame moved more than one
		// item.
		while (objectImages[items[activeItem].itemObjectIndex].transform.localPosition.y < itemSwitchThreshold) {
			int lastIndex = GetItemIndex(activeItem + 2);
			int lastObjectIndex = items[lastIndex].itemObjectIndex;
			PopulateItem(GetItemIndex(activeItem - 3), lastObjectIndex);
			PopulateItem(lastIndex, -1);
			activeItem = GetItemIndex(activeItem - 1);

			var objPos = objectImages[lastObjectIndex].transform.localPosition;
			objPos.y += 5 * itemDistance;
			objectImages[lastObjectIndex].transform.localPosition = objPos;
		}
	}

	/// <summary>
	/// Redraws every item currently shown so the sprite set and size follow the new blur setting.
	/// </summary>
	void SetItemsBlurred(bool isBlurred) {
		this.isBlurred = isBlurred;
		for (int i = 0; i < items.Length; ++i) {
			if (items[i].itemObjectIndex > -1) {
				UpdateItem(i, items[i].itemObjectIndex);
			}
		}
	}

	void PopulateItems() {
		PopulateItem(GetItemIndex(activeItem - 2), 0);
		PopulateItem(GetItemIndex(activeItem - 1), 1);
		PopulateItem(activeItem, 2);
		PopulateItem(GetItemIndex(activeItem + 1), 3);
		PopulateItem(GetItemIndex(activeItem + 2), 4);
	}

	/// <summary>
	/// Lays the images out from topPosition downward, itemDistance apart, and unlinks the five
	/// items that used them.
	/// </summary>
	void InvalidateItems() {
		var tmpPosition = topPosition;
		for (int i = 0; i < objectImages.Length; ++i) {
			var objPos = objectImages[i].transform.localPosition;
			objPos.y = tmpPosition;
			objectImages[i].transform.localPosition = objPos;
			tmpPosition -= itemDistance;
		}

		PopulateItem(GetItemIndex(activeItem - 2), -1);
		PopulateItem(GetItemIndex(activeItem - 1), -1);
		PopulateItem(activeItem, -1);
		PopulateItem(GetItemIndex(activeItem + 1), -1);
		PopulateItem(GetItemIndex(activeItem + 2), -1);
	}

	void PopulateItem(int index, int imageIndex) {
		items[index].itemObjectIndex = imageIndex;
		if (imageIndex > -1) {
			UpdateItem(index, imageIndex);
		}
	}

	void UpdateItem(int index, int imageIndex) {
		var rectTransform = objectImages[imageIndex].gameObject.GetComponent<RectTransform>();

		var blurredSprite = isGolden ?
				blurredGoldenObjects[items[index].itemID] : blurredObjects[items[index].itemID];
		var nonBlurredSprite = isGolden ?
				goldenObjects[items[index].itemID] : objects[items[index].itemID];
		objectImages[imageIndex].sprite = !isBlurred ? nonBlurredSprite : blurredSprite;

		Transform glow = objectImages[imageIndex].transform.FindChild("Glow");
		if (glow != null) {
			glow.GetComponent<Image>().sprite = objectImages[imageIndex].sprite;
		}

		// When the sharp sprite is wider in ratio than the blurred one by more than 0.05, the rect
		// grows along one axis by a factor from the sharp ratio. With 80 × 50 slots, sharp 1.2 and
		// blurred 0.8 give factor 1.2, and since 1.2 is below 1.6 the height becomes 60. If both
		// sprites are oriented opposite to the slot, the rect is reset instead; smaller
		// differences leave the size unchanged.
		if (isBlurred) {
			float sizeFactor = 1;
			float originalRatio = nonBlurredSprite.rect.width / nonBlurredSprite.rect.height;
			float blurredRatio = blurredSprite.rect.width / blurredSprite.rect.height;
			if(originalRatio - blurredRatio > 0.05f) {
				float itemRatio = itemWidth / itemHeight;
				if (itemRatio < 1 && originalRatio > 1 && blurredRatio > 1
					|| itemRatio > 1 && originalRatio < 1 && blurredRatio < 1) {
					rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight);
					rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemWidth);
					return;
				}

				if(originalRatio > 1)
					sizeFactor = originalRatio;
				else
					sizeFactor = 1 / originalRatio;

				if(originalRatio < itemRatio)
					rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight * sizeFactor);
				else
					rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemWidth * sizeFactor);
			}
		} else {
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight);
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemWidth);
		}
	}

	/// <summary>
	/// Wraps by at most one strip length, so inputs must lie from −Length to 2 × Length − 1: with
	/// 20 items, −3 gives 17 and 22 gives 2.
	/// </summary>
	int GetItemIndex(int index) {
		if (index < 0) {
			index = items.Length + index;
		} else if (index >= items.Length) {
			index -= items.Length;
		}
		return index;
	}
}
