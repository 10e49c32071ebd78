/*
 * Shows one goon on a card: name, cash, chips, level, gift marker and a downloaded avatar, or an
 * add-new slot when no goon is set. SetGoon stores the goon and registers this card with it
 * through SetCardRef, but only UpdateGoon redraws the card. Clicking a filled card opens that
 * player's profile popup, and clicking an empty one asks the owning panel to show its selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoonCard : MonoBehaviour
{
	private GoonsPanel.Goon goon;

	private Transform userPanel;
	private Transform addNew;

	private Text chips;
	private Text cash;
	private Text nameText;
	private Text level;
	private Image avatar;

	private GameObject gift;

	private GoonsPanel panel;

	/// <summary>
	/// Looks up the child widgets once. The other methods use these fields without checking them,
	/// so the named children must exist.
	/// </summary>
	private void Awake()
	{
		userPanel = transform.FindDeepChild("UserPanel");
		addNew = transform.FindDeepChild("AddNew");

		cash = userPanel.FindDeepChild("CashText").GetComponent<Text>();
		chips = userPanel.FindDeepChild("ChipText").GetComponent<Text>();
		nameText = userPanel.FindDeepChild("NameText").GetComponent<Text>();
		level = userPanel.FindDeepChild("LevelText").GetComponent<Text>();
		gift = userPanel.FindDeepChild("Gift").gameObject;
		avatar = userPanel.FindChild("UserImage").GetComponent<Image>();

		UpdateGoon();
	}

	public void SetGoon(GoonsPanel.Goon goon)
	{
		this.goon = goon;
		if (goon != null)
		{
			goon.SetCardRef(this);
		}
	}

	public void SetPanel(GoonsPanel panel)
	{
		this.panel = panel;
	}

	public GoonsPanel.Goon GetGoon()
	{
		return goon;
	}

	public void UpdateGoon()
	{
		// Exactly one of the two subpanels is visible at a time.
		userPanel.gameObject.SetActive(goon != null);
		addNew.gameObject.SetActive(goon == null);

		if (goon != null)
		{
			nameText.text = goon.name;
			cash.text = goon.cash.ToString();
			chips.text = goon.chips.ToString();
			level.text = goon.level.ToString();

			// Each refresh starts a new download; one for an older address is dropped when it ends.
			StartCoroutine(LoadAvatar(goon.avatarUrl));
			gift.SetActive(goon.gift);
		}
	}

	/// <summary>
	/// Relies on SetPanel having been called first.
	/// </summary>
	public void OnAddNew()
	{
		panel.ShowSelection(this);
	}

	public void OnClick()
	{
		if (goon != null)
		{
			var hasTax = GameContext.Instance.Player.gf.CheckUnclaimedChipsTaxFromPlayer(goon.id);
			// A true result from the tax check means the click opens no profile.
			if (!hasTax)
			{
				var profile = PopupController.main.GetFirstPopup(PopupType.Profile)
					.GetComponent<PlayerProfile>()
					.SetUserId(goon.id);

				// The popup is shown at once, and its profile data is filled in only when the
				// state request calls back.
				GameContext.Instance.Network.RequestPlayerState(goon.id, () => profile.SetProfile(GameContext.Instance.Network.playerStates[goon.id]));

				PopupController.main.Show(PopupType.Profile);
			}
		}
		else
		{
			OnAddNew();
		}
	}

	private IEnumerator LoadAvatar(string url)
	{
		if (!string.IsNullOrEmpty(url))
		{
			var www = new WWW(url);
			yield return www;
			// After a failed download the previous sprite stays in place.
			if (string.IsNullOrEmpty(www.error) && goon != null && goon.avatarUrl == url)
			{
				var texture = www.texture;
				avatar.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
		}
	}
}
