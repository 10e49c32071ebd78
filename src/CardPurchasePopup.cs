/*
 * Shows a purchase popup for one shop card, letting the player buy a single card or all remaining
 * cards of it. CardShop calls Init with the selected card before showing the popup, and OnEnable
 * then fills in the title, icon, progress bar, prices and button states. A purchase charges cash
 * first in InitiatePurchase; only if that succeeds does the ShopHelper grant the cards, after
 * which FinishPurchase records stats, saves, and redraws. Awake must run before any update,
 * because it caches the text components and reads the two price color palettes from the prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalizedString;

public class CardPurchasePopup :MonoBehaviour {
	public GameObject cashShop;
	public GameObject cardPopup;
    private BasicCardInfo info;
    private ShopHelper helper;

    /// <summary>
    /// Palette for affordable and unaffordable prices, read in Awake from the two buttons' initial
    /// styling rather than set in code.
    /// </summary>
    private Color textEnoughColor = new Color();
    private Color textEnoughOutlineColor = new Color();
    private Color textEnoughShadowColor = new Color();
    private Color textNotEnoughColor = new Color();
    private Color textNotEnoughOutlineColor = new Color();
    private Color textNotEnoughShadowColor = new Color();

    private Button oneButton;
    private Text onePrimaryText;
    private Text oneSecondaryText;
    private Outline oneOutline;
    private Shadow oneShadow;

    private Button allButton;
    private Text allPrimaryText;
    private Text allSecondaryText;
    private Outline allOutline;
    private Shadow allShadow;

    void Awake ()
    {
        // Components are found by hierarchy path, so renaming or moving these children breaks the
        // popup.
        oneButton = transform.FindDeepChild("PurchaseOneButton").GetComponent<Button>();
        Transform onePrimaryTextTransform = transform.FindDeepChild("PurchaseOneButton/GroupAllElements/GroupMoney/Price/PrimaryText");
        oneSecondaryText = transform.FindDeepChild("PurchaseOneButton/GroupAllElements/SecondaryText").GetComponent<Text>();
        onePrimaryText = onePrimaryTextTransform.GetComponent<Text>();
        SetComponents(onePrimaryTextTransform, ref oneOutline, ref oneShadow);
        // The one-button's authored colors define the affordable palette.
        textEnoughColor = onePrimaryText.color;
        textEnoughOutlineColor = oneOutline.effectColor;
        textEnoughShadowColor = oneShadow.effectColor;

        allButton = transform.FindDeepChild("PurchaseAllButton").GetComponent<Button>();
        Transform allPrimaryTextTransform = transform.FindDeepChild("PurchaseAllButton/GroupAllElements/GroupMoney/Price/PrimaryText");
        allSecondaryText = transform.FindDeepChild("PurchaseAllButton/GroupAllElements/SecondaryText").GetComponent<Text>();
        allPrimaryText = allPrimaryTextTransform.GetComponent<Text>();
        SetComponents(allPrimaryTextTransform, ref allOutline, ref allShadow);
        // The all-button's authored colors define the unaffordable palette, so the prefab must
        // style the two buttons that way.
        textNotEnoughColor = allPrimaryText.color;
        textNotEnoughOutlineColor = allOutline.effectColor;
        textNotEnoughShadowColor = allShadow.effectColor;
    }

    /// <summary>
    /// Relies on Init having been called first, since UpdateButtons reads info.card without a null
    /// check.
    /// </summary>
    void OnEnable ()
    {
        helper = GameContext.Instance.Player.shopHelper;
        UpdateInfo();
        UpdateButtons();
    }

    public void Init(BasicCardInfo info)
    {
        this.info = info;
    }

	public void OnInfo(){
		cardPopup.GetComponent<CrewInfoPopup>().SetCard(info, false);
		PopupController.main.Show(PopupType.UnitInfo);
	}

    public void OnBuy()
    {
        // Cards are granted only after cash has been deducted; the helper's return value is the
        // number of cards actually added.
        if(InitiatePurchase(ShopHelper.CardAmount.One))
        {
            FinishPurchase(helper.PurchaseCard(info.card.id));
        }
    }

    public void OnBuyAll()
    {
        if (InitiatePurchase(ShopHelper.CardAmount.All))
        {
            FinishPurchase(helper.PurchaseAll(info.card.id));
        }
    }

    /// <summary>
    /// Returns false and changes nothing when the player lacks the cash; otherwise deducts the
    /// price, records spending by card rarity and marks the UI dirty.
    /// </summary>
    public bool InitiatePurchase(ShopHelper.CardAmount amount)
    {
        int price = GetCostFor(amount);
        if (GameContext.Instance.Player.HaveCash(price, true))
        {
            AudioManager.Instance.PlaySound(AudioManager.SoundClip.BuyCard);
            GameContext.Instance.Player.DeductCash(price);
            GameContext.Instance.Player.infoStats.cashSpentOnBuyingCards.Increment(this.info.card.data.rarity, price);
            GameContext.Instance.ui.SetDirty();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Takes the number of cards granted, logs it, adds it to the card and saves before redrawing,
    /// so the saved state already holds the new count.
    /// </summary>
    public void FinishPurchase(int cards)
    {
        GameContext.Instance.GA.LogEvent(GAWrapper.EventCategory.Cards, "Bought", info.card.id, cards);
        GameContext.Instance.Player.infoStats.numCardsBought.Increment(this.info.card.data.rarity, cards);
        info.card.AddCards(cards);
        GameContext.Instance.Player.SaveState();

        UpdateCount();
        UpdateCost();
        UpdateButtons();
        info.UpdateInfo();


        GameContext.Instance.ui.Refresh();
    }

    /// <summary>
    /// Any amount not handled below costs 0.
    /// </summary>
    private int GetCostFor(ShopHelper.CardAmount amount)
    {
        switch(amount)
        {
            case ShopHelper.CardAmount.One:
                return helper.GetCardCost(info.card.id);
            case ShopHelper.CardAmount.All:
                return helper.GetBuyAllCost(info.card.id);
        }
        return 0;
    }

    private void UpdateInfo()
    {
        if(this.info != null)
        {
            transform.FindDeepChild("TitleText").GetComponent<Text>().text = this.info.card.data.title;
            transform.FindDeepChild("CardImage").GetComponent<Image>().sprite = this.info.card.data.icon;
            UpdateCount();
            UpdateCost();
        }
    }

    private void UpdateCount()
    {
        Card card = info.card;
        HSVController controller = transform.FindDeepChild ("CardSlider/Fill Area/Fill").gameObject.GetComponent<HSVController>();
        transform.FindDeepChild ("CardCount").GetComponent<Text>().text = CardDisplayUtil.GetCardCountString(card.data.rarity, card.count, card.level + 1);
        // The fill is the card count over the upgrade requirement, capped at 1; for example, 3 of
        // 10 gives 0.3 and 12 of 10 gives 1.0.
        transform.FindDeepChild ("CardSlider").GetComponent<Slider>().value = Mathf.Min (((float)card.count / ((float)card.GetUpgCount())), 1.0f);
        // A full bar means enough cards to upgrade, which shows the icon and cycles the fill hue.
        bool upgradeAvailable = transform.FindDeepChild("CardSlider").GetComponent<Slider>().value >= 1.0f;
        transform.FindDeepChild ("CardSlider/UpgradeIcon").gameObject.SetActive (upgradeAvailable);
        transform.FindDeepChild ("CardSlider/Fill Area").gameObject.SetActive (card.count != 0);
        controller.CycleHue = upgradeAvailable && !card.IsMaxLevel();
        // At max level the bar is forced full but with no upgrade icon or hue cycling, overriding
        // the values set above.
        if (card.IsMaxLevel())
        {
            transform.FindDeepChild("CardSlider/Fill Area").gameObject.SetActive(true);
            controller.CycleHue = false;
            transform.FindDeepChild("CardSlider/UpgradeIcon").gameObject.SetActive(false);
            transform.FindDeepChild("CardSlider").GetComponent<Slider>().value = 1f;
        }

        oneSecondaryText.text = "Buy {0}".T("BUY_CARDS", 1);
        // The buy-all label shows how many cards the helper still has on offer for this card.
        allSecondaryText.text = "Buy {0}".T("BUY_CARDS", helper.GetRemainingCardsCount(card.id).ToString());

        int cash = GameContext.Instance.Player.GetCash();
        if (cash >= GetCostFor(ShopHelper.CardAmount.One))
        {
            onePrimaryText.color = textEnoughColor;
            oneOutline.effectColor = textEnoughOutlineColor;
            oneShadow.effectColor = textEnoughShadowColor;
        }
        else
        {
            onePrimaryText.color = textNotEnoughColor;
            oneOutline.effectColor = textNotEnoughOutlineColor;
            oneShadow.effectColor = textNotEnoughShadowColor;
        }

        if (cash >= GetCostFor(ShopHelper.CardAmount.All))
        {
            allPrimaryText.color = textEnoughColor;
            allOutline.effectColor = textEnoughOutlineColor;
            allShadow.effectColor = textEnoughShadowColor;
        }
        else
        {
            allPrimaryText.color = textNotEnoughColor;
            allOutline.effectColor = textNotEnoughOutlineColor;
            allShadow.effectColor = textNotEnoughShadowColor;
        }

        // When the card cannot be bought, both prices revert to the affordable colors so the
        // greyed-out state is not also shown as unaffordable.
        if (!helper.CanBuy(card.id))
        {
            onePrimaryText.color = textEnoughColor;
            oneOutline.effectColor = textEnoughOutlineColor;
            oneShadow.effectColor = textEnoughShadowColor;
            allPrimaryText.color = textEnoughColor;
            allOutline.effectColor = textEnoughOutlineColor;
            allShadow.effectColor = textEnoughShadowColor;
        }
    }

    private void UpdateCost ()
    {
        onePrimaryText.text = GameContext.Instance.Player.shopHelper.GetCardPriceString(info.card.id, ShopHelper.CardAmount.One);
        allPrimaryText.text = GameContext.Instance.Player.shopHelper.GetCardPriceString(info.card.id, ShopHelper.CardAmount.All);

        bool canBuy = GameContext.Instance.Player.shopHelper.CanBuy(info.card.id);
        // The "Buy N" labels are hidden whenever the card can no longer be bought.
        oneSecondaryText.gameObject.SetActive(canBuy);
        allSecondaryText.gameObject.SetActive(canBuy);
    }

    private void UpdateButtons ()
    {
        oneButton.interactable = helper.CanBuy(info.card.id);
        allButton.interactable = helper.CanBuy(info.card.id);
    }

    /// <summary>
    /// Outline derives from Shadow, so GetComponents returns both kinds; the type check sorts them.
    /// If several of one kind exist, the last wins; if none, the ref keeps its value.
    /// </summary>
    private void SetComponents(Transform obj, ref Outline outline, ref Shadow shadow)
    {
        Shadow [] components = obj.GetComponents<Shadow> ();
        foreach (var component in components) {
            if (component is Outline) {
                outline = component as Outline;
            } else {
                shadow = component;
            }
        }
    }
}
