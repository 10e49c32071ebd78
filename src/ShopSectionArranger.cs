/*
 * Lays out the shop screen around an optional featured-card section. Each section's resting Y
 * position and the screen height are set as fields. Showing the section moves every block down by
 * featuredCardSectionHeight and grows the container by the same amount; hiding it restores the
 * base values.
 */
using UnityEngine;

public class ShopSectionArranger : MonoBehaviour
{
    public float shopScreenHeight;
    public float featuredCardSectionHeight;
    public float safesPosition;
    public float chipsPosition;
    public float friendInvitePosition;
    public float cashPosition;
    
    GameObject featuredCard;
    RectTransform safes, chips, friendInvite, cash;

    /// <summary>
    /// These lookups must have run before ShowFeaturedCard or HideFeaturedCard is called.
    /// </summary>
    private void Awake()
    {
        featuredCard = this.transform.Find("FeaturedCard").gameObject;
        safes = this.transform.Find("Safes").GetComponent<RectTransform>();
        chips = this.transform.Find("Chips").GetComponent<RectTransform>();
        friendInvite = this.transform.Find("FriendInvite").GetComponent<RectTransform>();
        cash = this.transform.Find("Cash").GetComponent<RectTransform>();
    }

    public void ShowFeaturedCard()
    {
        featuredCard.SetActive(true);
        // Y is computed from the fixed base, not from the current position, so repeated calls
        // never shift a block twice. For example, a safesPosition of -100 with a section height of
        // 250 gives -350.
        safes.anchoredPosition = new Vector2(safes.anchoredPosition.x, safesPosition - featuredCardSectionHeight);
        chips.anchoredPosition = new Vector2(chips.anchoredPosition.x, chipsPosition - featuredCardSectionHeight);
        friendInvite.anchoredPosition = new Vector2(friendInvite.anchoredPosition.x, friendInvitePosition - featuredCardSectionHeight);
        cash.anchoredPosition = new Vector2(cash.anchoredPosition.x, cashPosition - featuredCardSectionHeight);

        // The height grows by the section height so the lowered blocks still fit. For example,
        // 1200 plus 250 gives 1450.
        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, shopScreenHeight + featuredCardSectionHeight);
    }

    public void HideFeaturedCard()
    {
        featuredCard.SetActive(false);
        safes.anchoredPosition = new Vector2(safes.anchoredPosition.x, safesPosition);
        chips.anchoredPosition = new Vector2(chips.anchoredPosition.x, chipsPosition);
        friendInvite.anchoredPosition = new Vector2(friendInvite.anchoredPosition.x, friendInvitePosition);
        cash.anchoredPosition = new Vector2(cash.anchoredPosition.x, cashPosition);

        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, shopScreenHeight);
    }
}
