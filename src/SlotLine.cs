/*
 * Draws one pay line and can dim it: transparent sets alpha 0.5 on its segments and number,
 * otherwise alpha is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotLine : MonoBehaviour {
	public bool isTransparent;

	private GameObject lineObjects;
	private GameObject lineNumber;

	private void Awake() {
		lineObjects = transform.FindChild("LineObjects").gameObject;
		lineNumber = transform.FindChild("NumberColorMask").gameObject;

		SetTransparent(isTransparent);
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void SetTransparent(bool transparent) {
		foreach (Transform t in lineObjects.transform) {
			// Each segment's color is replaced by white with the chosen alpha, while the number
			// keeps its own RGB and only its alpha changes.
			t.gameObject.GetComponent<SkewImage>().color = new Color(1, 1, 1,
				transparent ? 0.5f : 1f);
		}

		var lineNumberImage = lineNumber.GetComponent<Image>();
		var tmpColor = lineNumberImage.color;
		tmpColor.a = transparent ? 0.5f : 1f;
		lineNumberImage.color = tmpColor;
	}

	public float GetVerticalPosition() {
		return lineNumber.GetComponent<RectTransform>().anchoredPosition.y;
	}
}
