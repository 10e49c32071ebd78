/*
 * Adds the shop, safe and green chips parts to the menu canvas that MenuScene built, hanging them
 * under the pages and popups that already exist there. Purchase and card popups go through
 * MenuScene.AddPopup, and their buttons are wired straight to the handlers of the scripts added
 * beside them. Templates that scripts copy are built under a shared "Prefabs" holder and handed to
 * those scripts as fields. Node finds or creates paths, so this method and MenuSlotsCrew end up
 * sharing the Prefabs and Windows objects.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The menu's shops (cash, chips, safes, featured card, card shop), the safe popups and opening
/// window, the skull safe and safe panel on the battle page and the green chips screen: only what
/// their scripts look up.
/// </summary>
public static class MenuShops
{
    public static void Layout(GameObject canvas)
    {
        var ui = canvas.GetComponent<UI>();
        var pages = canvas.transform.FindDeepChild("Pages/Content");
        // Prefabs the scene links to: templates under a hidden holder, so their copies are active.
        var prefabs = Node(canvas, "Prefabs");
        prefabs.SetActive(false);

        var resource = MenuScene.AddPopup(canvas, "ResourcesConfirmationPopup", PopupType.ResourcePurchase);
        // OnPurchase is bound to the popup's PrimaryButton inside PurchaseTexts; the IAP popup
        // below gets the same layout.
        PurchaseTexts(resource, resource.AddComponent<ResourceConfirmationPopup>().OnPurchase);
        var iap = MenuScene.AddPopup(canvas, "IAPConfirmationPopup", PopupType.IAP);
        PurchaseTexts(iap, iap.AddComponent<IAPConfirmationPopup>().OnPurchase);

        var briefcase = MenuScene.AddPopup(canvas, "BriefcasePopup", PopupType.SafePopup);
        briefcase.AddComponent<SafePopup>();
        // These are empty children only; SafePopup finds them by name and adds nothing to them.
        foreach (string name in new[] { "SkullIcon", "Row0", "Row1", "OpenNowButton", "Cracking", "CrackingTimeText" })
        {
            Scenes.Child(briefcase, name);
        }
        Scenes.Child(briefcase, "BriefcaseImage").AddComponent<Image>();
        Scenes.Text(briefcase, "TitleText");
        Scenes.Text(briefcase, "ArenaText");
        Scenes.Text(Scenes.Child(briefcase, "Gold"), "ValueText");
        Scenes.Text(Scenes.Child(briefcase, "Chips"), "ValueText");
        var skullSlider = Scenes.Child(briefcase, "SkullSlider");
        skullSlider.AddComponent<Slider>();
        Scenes.Text(skullSlider, "SkullText");
        // UnlockButton gets no listener here, only its label.
        var unlockText = Scenes.Text(Scenes.Button(briefcase, "UnlockButton").gameObject, "PrimaryText");
        unlockText.gameObject.AddComponent<Shadow>();
        unlockText.gameObject.AddComponent<Outline>();

        var cardPurchase = MenuScene.AddPopup(canvas, "CardConfirmationPopup", PopupType.CardPurchase);
        var cardPurchasePopup = cardPurchase.AddComponent<CardPurchasePopup>();
        // Both buttons share one layout and differ only in name and handler.
        PriceButton(cardPurchase, "PurchaseOneButton", cardPurchasePopup.OnBuy);
        PriceButton(cardPurchase, "PurchaseAllButton", cardPurchasePopup.OnBuyAll);
        Scenes.Text(cardPurchase, "TitleText");
        Scenes.Text(cardPurchase, "CardCount");
        Scenes.Child(cardPurchase, "CardImage").AddComponent<Image>();
        var cardSlider = Scenes.Child(cardPurchase, "CardSlider");
        cardSlider.AddComponent<Slider>();
        Scenes.Child(cardSlider, "UpgradeIcon");
        // On a fresh slider this creates "Fill Area" and then "Fill" under it, and returns the
        // inner object.
        var fill = Node(cardSlider, "Fill Area/Fill");
        fill.AddComponent<Image>();
        fill.AddComponent<HSVController>();

        // The safe opening window and the window controller that shows it.
        var window = Scenes.Child(canvas, "SafeOpeningWindow", false);
        window.AddComponent<Animator>();
        // MenuShops runs first, so this creates the "Windows" holder. MenuSlotsCrew later finds it
        // and adds "Cutscenes" to it. The controller's list holds only the safe opening panel.
        Node(canvas, "Windows").AddComponent<WindowController>().windows = new ExPanel[] { window.AddComponent<ExPanel>() };
        foreach (string name in new[] { "Safe", "SafeDoorA", "SafeDoorD", "SafeHandle", "SafeGlow" })
        {
            Scenes.Child(window, name).AddComponent<Image>();
        }
        Scenes.Child(window, "DeckRoot");
        Scenes.Child(window, "RevealedCardList");
        Scenes.Text(window, "TapText").gameObject.AddComponent<CanvasGroup>();
        var tax = Scenes.Child(window, "GodfatherTax", false);
        Scenes.Text(tax, "AmountText");
        tax.AddComponent<GodfatherTaxTrigger>();
        // The card sits one level down in a "SafeOpeningCard" holder. The holder, not the card,
        // becomes the loot popup's cardPrefab.
        var card = Scenes.Child(Scenes.Child(prefabs, "SafeOpeningCard"), "Card");
        card.AddComponent<Animator>();
        Scenes.Text(card, "CardNameText");
        Scenes.Text(card, "QuantityText");
        Scenes.Child(card, "IconImageChips");
        Scenes.Child(card, "IconImageCash");
        // The crew card tile is built in full and then hidden.
        CardTile(card, "UnlockedCrewCard").SetActive(false);
        // This creates RevealedItemCard on the way to DuctTape, so the Find on the next line
        // depends on it.
        Node(card, "RevealedItemCard/DuctTape").AddComponent<RectTransform>();
        card.transform.Find("RevealedItemCard").gameObject.AddComponent<RectTransform>();
        card.AddComponent<SafeOpeningCard>();
        window.AddComponent<SafeLootPopup>().cardPrefab = card.transform.parent.gameObject;

        // The shop page: sections the arranger moves, and the card shop.
        var shop = pages.Find("Shop").gameObject;
        // The four sections are created in this order: FeaturedCard, Safes, Chips, FriendInvite,
        // Cash. The arranger is added only after all of them exist.
        var sections = Scenes.Child(shop, "ShopSections");
        sections.AddComponent<RectTransform>();
        var featured = Scenes.Child(sections, "FeaturedCard");
        var featuredCard = featured.AddComponent<FeaturedCard>();
        CardTile(featured, "ShopCrewCard");
        Scenes.Text(featured, "PriceText");
        Scenes.Text(featured, "Counter");
        Scenes.Button(featured, "BuyBtn", featuredCard.OnBuyFeaturedCard);
        // Each Section call makes a section with an empty child per grid name. Safes, for example,
        // gets ShopSafeGrid and SafeGridPlates.
        Section(sections, "Safes", "ShopSafeGrid", "SafeGridPlates").AddComponent<SafeShop>();
        Section(sections, "Chips", "TopChipGrid", "BottomChipGrid", "TopChipGridPlates", "BottomChipGridPlates").AddComponent<ChipShop>();
        Section(sections, "FriendInvite");
        Section(sections, "Cash", "ShopCashGrid", "CashGridPlates").AddComponent<CashShop>();
        sections.AddComponent<ShopSectionArranger>();
        var cardShop = Scenes.Child(shop, "CardShop");
        Scenes.Child(cardShop, "CardList");
        Scenes.Child(cardShop, "CardGridPlates");
        Scenes.Text(Scenes.Child(cardShop, "CardsTitle"), "TimeText");
        // The card shop's template is a tile under the hidden Prefabs holder.
        cardShop.AddComponent<CardShop>().unlockedCardPrefab = CardTile(prefabs, "CrewCard");

        // The battle page: the skull safe and the panel where won safes wait.
        var battle = Node(pages.Find("Battle").gameObject, "BattleBG/Battle");
        battle.AddComponent<SkullSafeEvent>();
        var skullSafe = Scenes.Child(battle, "SkullSafe");
        skullSafe.AddComponent<CanvasGroup>();
        var safeSkull = skullSafe.AddComponent<SafeSkull>();
        // Clicking the skull safe itself and clicking its OpenButton call the same OnClick.
        skullSafe.AddComponent<Button>().onClick.AddPersistentListener(safeSkull.OnClick);
        Scenes.Text(Scenes.Button(skullSafe, "OpenButton", safeSkull.OnClick).gameObject, "OpenText");
        var bottom = Scenes.Child(battle, "SkullSafeBottom");
        Scenes.Child(bottom, "SkullIcon");
        Scenes.Child(bottom, "SkullTimeIcon");
        var chestSlider = Scenes.Child(bottom, "ChestSlider");
        chestSlider.AddComponent<Slider>();
        Scenes.Text(chestSlider, "SkullText");
        Scenes.Child(battle, "SkullAvailableText").AddComponent<CanvasGroup>();
        // This creates SafePanel/Slot, and the "Active" button in it opens the waiting safe
        // through the UI component.
        Scenes.Button(Node(battle, "SafePanel/Slot"), "Active", ui.OpenWaitingSafe);

        // The slots page: the free green chips tracker, its popup and the green chips screen.
        var slots = pages.Find("Slots").gameObject;
        // This popup is made directly under the canvas rather than through AddPopup, so it gets no
        // PopupType. The tracker reaches it through its Popup field.
        var free = Scenes.Child(canvas, "FreeGreenChipsPopup", false);
        Node(slots, "SlotsBG").AddComponent<FreeGreenChipsTracker>().popup = free.AddComponent<Popup>();
        Scenes.Button(free, "CloseButton", free.AddComponent<FreeGreenChips>().Close);
        Scenes.Child(canvas, "EventSystem").AddComponent<EventSystem>();
        var bank = Scenes.Child(slots, "GreenChipsBank", false);
        var green = bank.AddComponent<GreenChipsController>();
        // The bank starts hidden. These two persistent listeners show it and hide it by passing
        // true or false to SetActive.
        Scenes.Button(slots, "GreenChipsButton").onClick.AddPersistentListener(bank.SetActive, true);
        Scenes.Button(bank, "CloseButton").onClick.AddPersistentListener(bank.SetActive, false);
        foreach (string name in new[] { "Safes", "SafeExchangeButtons", "SelectedCardContainer" })
        {
            Scenes.Child(bank, name);
        }
        Scenes.Child(bank, "Cards").AddComponent<GridLayoutGroup>();
        Scenes.Child(bank, "Content").AddComponent<RectTransform>();
        Scenes.Text(bank, "GreenChipsAmount").gameObject.AddComponent<TextIncrementer>();
        var buy = Node(bank, "TopHUD/BuyForChips");
        // The fixed argument 5 is passed to OnExchangeChips on every click.
        buy.AddComponent<Button>().onClick.AddPersistentListener(() => green.OnExchangeChips(5));
        Node(buy, "BuyLayout/Amount").AddComponent<Text>();
    }

    /// <summary>
    /// Finds or makes the object at the path, so parts other areas lay out too are shared.
    /// </summary>
    static GameObject Node(GameObject root, string path)
    {
        // Each segment is looked up as a direct child and created only when it is missing. Calling
        // again with the same path returns the same object, and a path with no slash gives a
        // single child.
        Transform t = root.transform;
        foreach (string name in path.Split('/'))
        {
            t = t.Find(name) ?? Scenes.Child(t.gameObject, name).transform;
        }
        return t.gameObject;
    }

    /// <summary>
    /// This returns the section so that the caller can add its shop script to it.
    /// </summary>
    static GameObject Section(GameObject parent, string name, params string[] grids)
    {
        var section = Scenes.Child(parent, name);
        section.AddComponent<RectTransform>();
        foreach (string grid in grids)
        {
            Scenes.Child(section, grid);
        }
        return section;
    }

    /// <summary>
    /// The popup gets title and description texts, an illustration image, and a primary button that
    /// calls onPurchase and carries a PrimaryText label.
    /// </summary>
    static void PurchaseTexts(GameObject popup, UnityEngine.Events.UnityAction onPurchase)
    {
        Scenes.Text(popup, "TitleText");
        Scenes.Text(popup, "DescriptionText");
        Scenes.Child(popup, "IllustrationImage").AddComponent<Image>();
        Scenes.Text(Scenes.Button(popup, "PrimaryButton", onPurchase).gameObject, "PrimaryText");
    }

    /// <summary>
    /// The price label ends up at name/GroupAllElements/GroupMoney/Price/PrimaryText, with a
    /// SecondaryText beside GroupMoney. It gets Shadow and Outline like the unlock label.
    /// </summary>
    static void PriceButton(GameObject popup, string name, UnityEngine.Events.UnityAction onClick)
    {
        var elements = Scenes.Child(Scenes.Button(popup, name, onClick).gameObject, "GroupAllElements");
        Scenes.Text(elements, "SecondaryText");
        var price = Node(elements, "GroupMoney/Price");
        var text = Scenes.Text(price, "PrimaryText").gameObject;
        text.AddComponent<Shadow>();
        text.AddComponent<Outline>();
    }

    /// <summary>
    /// A card tile as CardInfo draws it.
    /// </summary>
    static GameObject CardTile(GameObject parent, string name)
    {
        // This tile has no Button and no slider children, unlike the crew card tile in
        // MenuSlotsCrew.
        var tile = Scenes.Child(parent, name);
        tile.AddComponent<RectTransform>();
        tile.AddComponent<Animator>();
        Scenes.Child(tile, "UnitImage").AddComponent<Image>();
        Scenes.Child(tile, "PaperBackground").AddComponent<Image>();
        Scenes.Text(tile, "LevelTxt");
        Scenes.Text(tile, "Cost");
        Scenes.Child(tile, "XpSlider").AddComponent<Slider>();
        Scenes.Child(tile, "DuctTape").AddComponent<RectTransform>();
        tile.AddComponent<CardInfo>();
        return tile;
    }
}
