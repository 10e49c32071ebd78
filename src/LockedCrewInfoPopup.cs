/*
 * Shows the details of one card in a popup. The first time the object is enabled, it looks up its
 * child text, image and stats objects by name. Every time it is enabled, it fills them from the
 * current card. SetCard has to be called before the object is enabled, because OnEnable reads the
 * card at once. Close clears the crew panel selection and then pops this popup.
 */
using LocalizedString;
using Lockstep;
using UnityEngine;
using UnityEngine.UI;

public class LockedCrewInfoPopup : CardStatsHandler
{
    private Text title;
    private Text description;
    private Text unlockText;
    private Text rarity;
    private Text type;
    private Text summonCost;
    private Image image;
    private Image imageBg;
    private Image rarityBg;

    /// <summary>
    /// Makes sure the FindDeepChild lookups in Init run only on the first enable; later enables
    /// reuse the cached references.
    /// </summary>
    private bool initialized;

    void OnEnable()
    {
        Init();
        // This runs after Init because it writes into the components Init cached.
        UpdatePanel();
    }

    private void Init()
    {
        if (!initialized)
        {
            title = transform.FindDeepChild("TitleText").GetComponent<Text>();
            description = transform.FindDeepChild("DescriptionText").GetComponent<Text>();
            unlockText = transform.FindDeepChild("UnlockText").GetComponent<Text>();
            rarity = transform.FindDeepChild("RarityValueText").GetComponent<Text>();
            type = transform.FindDeepChild("TypeValueText").GetComponent<Text>();
            summonCost = transform.FindDeepChild("SummonCostText").GetComponent<Text>();
            imageBg = transform.FindDeepChild("ImageBackground").GetComponent<Image>();
            rarityBg = transform.FindDeepChild("RarityPanel").GetComponent<Image>();
            image = transform.FindDeepChild("UnitImage").GetComponent<Image>();
            stats = transform.FindDeepChild("StatsGrid").gameObject;

            initialized = true;
        }
    }

    public void SetCard(Card card)
    {
        this.card = card;
    }

    private void UpdatePanel()
    {
        title.text = "Level".T("CARD_LEVEL") + " " + card.level + " " + card.data.title;
        description.text = card.data.description;
        // The card's city value indexes ArenaUtil.Arenas, and that arena's name fills the {0} slot
        // of the localized text.
        unlockText.text = "This card can be unlocked in city {0} and beyond.".T("LOCKED_CARD_INFO_POPUP_UNLOCK_DESCRIPTION", ArenaUtil.Arenas[card.data.city].name);
        summonCost.text = card.data.summonCost.ToInt().ToString();
        rarity.text = CardDisplayUtil.GetRarityName(card.data.rarity);
        rarityBg.color = CardDisplayUtil.GetRarityColor(card.data.rarity);
        // The same rarity color tints both the rarity panel and the image background.
        imageBg.color = CardDisplayUtil.GetRarityColor(card.data.rarity);
        type.text = CardDisplayUtil.GetUnitDisplayTypeName(card.data.displayType);
        image.sprite = card.data.icon;
        UpdateStats(1);
    }

    public void Close()
    {
        Singleton<GameContext>.Instance.ui.CrewPanel.Deselect();
        GetComponent<Popup>().Pop();
    }
}
