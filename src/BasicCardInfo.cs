/*
 * Base view for a card on screen. SetCard stores the card, its owning CrewController and an update
 * mask, then calls UpdateInfo, which redraws only the parts whose flags are set. The base class
 * draws the unit image and the rarity paper background; CardInfo extends the update, selection and
 * animation hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicCardInfo : MonoBehaviour 
{
    [System.Flags]
    public enum UpdateTypes 
    {
        None = 0,
        /// <summary>
        /// Flags start at bit 1, leaving bit 0 unused; All combines the five parts and None redraws
        /// nothing.
        /// </summary>
        Image = 1 << 1, 
        Rarity = 1 << 2,
        Level = 1 << 3,
        Cost = 1 << 4,
        Count = 1 << 5,
        All = Image | Rarity | Level | Cost | Count
    }

    [HideInInspector]
    public CrewController controller;
    [HideInInspector]
    public Card card;
    /// <summary>
    /// These are state for subclasses; the base class itself only sets selected.
    /// </summary>
    protected bool selected;
    protected bool deckCard;
    protected bool upgradeAvailable;
    public UpdateTypes updateTypes = UpdateTypes.All;

    public virtual void OnSelected(bool reorder = true)
    {
        selected = true;
        // Selection is reported only when a controller was passed to SetCard.
        if (controller)
            controller.OnCardSelection(this);
    }

    public virtual void OnDeselect()
    {
        selected = false;
    }

    public void SetCard(Card card, CrewController controller = null, bool deckCard = false, UpdateTypes updateTypes = UpdateTypes.All)
    {
        this.updateTypes = updateTypes;
        this.card = card;
        this.controller = controller;
        this.deckCard = deckCard;
        UpdateInfo();
    }

    public virtual void UpdateInfo()
    {
        if ((updateTypes & UpdateTypes.Image) != 0)
            UpdateImage(card.data.icon);

        if ((updateTypes & UpdateTypes.Rarity) != 0)
            UpdateRarityColor(card.data.rarity);
    }

    /// <summary>
    /// Empty here; CardInfo forwards the value to its animator.
    /// </summary>
    public virtual void SetAnimationValue(string animation, int value)
    {
    }

    private void UpdateImage(Sprite sprite)
    {
        transform.FindDeepChild("UnitImage").GetComponent<Image>().sprite = sprite;
    }

    private void UpdateRarityColor(Rarity rarity)
    {
        Image paper = transform.FindChild("PaperBackground").GetComponent<Image>();
        // The colour is reset to white so the rarity sprite shows untinted.
        paper.color = Color.white;
        paper.sprite = new Spritesheet(Spritesheet.Name.Cards).GetSprite(CardDisplayUtil.GetPaperBackground(rarity));
    }
}
