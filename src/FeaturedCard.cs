/*
 * Drives a shop panel that sells one configured card for chips under a promo with a purchase cap.
 * Refresh reads the promo settings from game config and tells the parent ShopSectionArranger to
 * show or hide the section. When shown, it fills in the card, the price and the purchase counter.
 * The buy handler re-reads config, charges chips, grants one copy, records the purchase against
 * the promo id and redraws.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LocalizedString;

public class FeaturedCard : MonoBehaviour
{
    // Config
    int maxPurchases;
    int price;
    int promoId;
    int numPurchased;
    string featuredCardId;
    bool isEnabled;

    // Internal
    bool isInitialized;

    CardInfo card;
    Text priceText;
    Text purchasedText;
    Button buyButton;
    GameObject cardPopup;
    ShopSectionArranger shopSectionArranger;

    /// <summary>
    /// Caches child and scene lookups once. It runs lazily from UpdateConfig, so both Refresh and
    /// the buy handler get these references set before use.
    /// </summary>
    private void Init()
    {
        card = this.transform.Find("ShopCrewCard").GetComponent<CardInfo>();
        priceText = this.transform.FindDeepChild("PriceText").GetComponent<Text>();
        purchasedText = this.transform.Find("Counter").GetComponent<Text>();
        cardPopup = GameObject.Find("Popups").transform.Find("UnitInfoPopup").gameObject;
        buyButton = this.transform.Find("BuyBtn").GetComponent<Button>();
        shopSectionArranger = this.transform.parent.GetComponent<ShopSectionArranger>();
        isInitialized = true;
    }

    private void UpdateConfig()
    {
        if (!isInitialized)
            Init();

        // When the promo is off, only this flag is read. The other fields keep the values from the
        // last enabled read.
        isEnabled = Singleton<GameContext>.Instance.Config.GetCustomInt("featured_card_enabled") != 0;
        if (isEnabled)
        {
            featuredCardId = Singleton<GameContext>.Instance.Config.GetCustom("featured_card_id");
            maxPurchases = Singleton<GameContext>.Instance.Config.GetCustomInt("featured_card_amount");
            price = Singleton<GameContext>.Instance.Config.GetCustomInt("featured_card_price");
            promoId = Singleton<GameContext>.Instance.Config.GetCustomInt("featured_card_promo_id");
            // The tally is kept per promo id, so a new promo id starts its own count.
            numPurchased = Singleton<GameContext>.Instance.Player.GetNumFeaturedCardPurchases(promoId);
        }
    }

    public void Refresh()
    {
        UpdateConfig();
        if (isEnabled)
        {
            shopSectionArranger.ShowFeaturedCard();

            var ownedCard = Singleton<GameContext>.Instance.Player.cards[featuredCardId];
            // When this lookup yields null, the card view keeps whatever card it showed before.
            // The id check in the buy handler compares against that shown card.
            if (ownedCard != null)
                card.SetCard(ownedCard, null, false, BasicCardInfo.UpdateTypes.All);

            priceText.text = price.ToString();
            // With numPurchased 2 and maxPurchases 3 this shows "Purchased 2/3" and the button
            // stays clickable. At 3/3 the button is disabled.
            purchasedText.text = "Purchased {0}/{1}".T("FEATURED_CARD_PURCHASED", numPurchased, maxPurchases);
            buyButton.interactable = numPurchased < maxPurchases;
        }
        else
            shopSectionArranger.HideFeaturedCard();
    }

    public void OnFeaturedCardClick()
    {
        AudioManager.Instance.PlaySound(AudioManager.SoundClip.SelectCard);
        cardPopup.GetComponent<CrewInfoPopup>().SetCard(card, false);
        PopupController.main.Show(PopupType.UnitInfo);
    }

    public void OnBuyFeaturedCard()
    {
        // Re-reads config before charging, so a promo turned off, used up or given another card
        // since the last Refresh only redraws the panel instead of selling.
        UpdateConfig();
        if (!isEnabled || numPurchased >= maxPurchases || card.card.id != featuredCardId)
        {
            Refresh();
            return;
        }

        var player = Singleton<GameContext>.Instance.Player;
        // With too few chips nothing is charged and the panel is not redrawn.
        if (player.HaveChips(price, true))
        {
            player.PayChips(price);
            AudioManager.Instance.PlaySound(AudioManager.SoundClip.BuyCard);
            player.infoStats.chipsSpentOnBuyingCards.Increment(card.card.data.rarity, price);
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.Cards, "BoughtFeatured", 
                promoId.ToString(), 1);

            // The copy is granted only after the chips are paid and the spend is logged by rarity.
            card.card.AddCards(1);
            card.UpdateInfo();

            // This raises the tally that UpdateConfig reads back. The Refresh below then shows the
            // new count and disables the button once the cap is reached.
            player.OnFeaturedCardPurchased(promoId);

            player.SaveState();
            Singleton<GameContext>.Instance.ui.SetDirty();
            Singleton<GameContext>.Instance.ui.Refresh(UI.RefreshTypes.TopHud);
            Refresh();
        }
    }
}
