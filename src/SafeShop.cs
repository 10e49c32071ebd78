/*
 * Shop that sells three safe types for chips, priced for the player's current city. Refresh clears
 * both grids, rebuilds the content list and, for each entry, adds a price plate and a shop item at
 * the same index. Clicking an item fills the safe popup with the safe's icon, arena, gold, minimum
 * cards per rarity and price, with the price colored by whether the player can afford it. The
 * popup's unlock button pays, creates and opens the safe, and shows the loot window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LocalizedString;

public class SafeShop : Shop
{

    Transform grid;
    Transform pricePlateGrid;
    UnityEngine.Object gridItem;
    UnityEngine.Object pricePlate;

    /// <summary>
    /// RGB colors in the 0 to 1 range for the price text and its outline, depending on whether the
    /// player can afford the safe.
    /// </summary>
    Color notEnoughTextColor = new Color(0.945f, 0.455f, 0.447f);
    Color notEnoughOutlineColor = new Color(0.42f, 0.09f, 0.02f);
    Color enoughOutlineColor = new Color(0.03f, 0.38f, 0.19f);

    void Awake() {
        grid = transform.FindDeepChild("ShopSafeGrid");
        pricePlateGrid = transform.FindDeepChild("SafeGridPlates");
        shopItem = GSResources.Load("Prefabs/UI/Shop/ShopSafeItem");
        gridItem = GSResources.Load("Prefabs/UI/AtLeastGridItem");
        pricePlate = GSResources.Load("Prefabs/UI/Shop/PricePlates/PricePlateContainerChip");
    }

    /// <summary>
    /// Empties both grids so that Refresh does not stack new items on old ones.
    /// </summary>
    void Clear() {
        foreach (Transform child in grid) {
            Destroy(child.gameObject);
        }

        foreach (Transform child in pricePlateGrid) {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Plates and items are added in content order, so the plate at each index belongs to the item
    /// at the same index.
    /// </summary>
    protected override void AddItems() {

        
        for (int i = 0; i < content.Count; i++)
        {
            GameObject itemObject = Instantiate(shopItem) as GameObject; 

            GameObject plate = Instantiate(pricePlate) as GameObject;
            plate.transform.SetParent(pricePlateGrid, false);
            plate.transform.FindDeepChild("PriceText").GetComponent<Text>().text = content[i].price;

            itemObject.transform.SetParent(grid, false);

            // Init stores the content and draws the item through SafeShopItem.UpdateItem.
            itemObject.GetComponent<SafeShopItem>().Init(this, content[i]);
        }
    }

    /// <summary>
    /// Order matters here: the content is rebuilt before AddItems reads it, so the prices follow
    /// the current city.
    /// </summary>
    public override void Refresh() {

        Clear();
        
        InitDefaultItems();
        AddItems();
    }

    

    public override void OnClick(ShopItem item) {

        popup = PopupController.main.Show(PopupType.SafePopup).gameObject;

        AudioManager.Instance.PlaySound(AudioManager.SoundClip.SelectCard);

        // The item's id is mapped to its safe type, and the price shown uses the city that is
        // current at click time.
        Safe.Type type = SafeUtils.IdMap[item.GetContent().id];

        int city = GameContext.Instance.Player.currentCity;

        popup.GetComponent<SafePopup>().SetSafeImageState(SafePopup.SafeImageState.Normal);
        
        popup.transform.FindDeepChild("BriefcaseImage").GetComponent<Image>().sprite = new Spritesheet(Spritesheet.Name.UI).GetSprite(SafeBase.Icons[type]);
        popup.transform.FindDeepChild("ArenaText").GetComponent<Text>().text = ArenaUtil.Arenas[city].name;
        popup.transform.FindDeepChild("TitleText").GetComponent<Text>().text = type.ToString().T("SAFE_TYPE_" + type.ToString().ToUpper()) + " " + "Safe".T("SAFE");
        popup.transform.FindDeepChild("Gold/ValueText").GetComponent<Text>().text = SafeUtils.GetGoldMinString(type, city);

        AddRarityCardsStat(type, city);

        int safePrice = SafeUtils.GetSafePrice(type, city);
        Text primaryText = popup.transform.FindDeepChild("UnlockButton/PrimaryText").GetComponent<Text>();
        Outline outline = popup.transform.FindDeepChild("UnlockButton/PrimaryText").GetComponent<Outline>();
        Shadow outlineShadow = popup.transform.FindDeepChild("UnlockButton/PrimaryText").GetComponent<Shadow>();


        // This check only recolors the price. The button stays active, and OnBuy checks the chips
        // again.
        if(GameContext.Instance.Player.HaveChips(safePrice, false))
        {
            primaryText.color = Color.white;
            outline.effectColor = enoughOutlineColor;
            outlineShadow.effectColor = enoughOutlineColor;
        }else{
            primaryText.color = notEnoughTextColor;
            outline.effectColor = notEnoughOutlineColor;
            outlineShadow.effectColor = notEnoughOutlineColor;
        }


        primaryText.text = SafeUtils.GetSafePrice(type, city).ToString();
        // Clears earlier listeners before adding the one for this item, so one press buys only
        // this item even if the popup object kept listeners from an earlier click.
        popup.transform.FindDeepChild("UnlockButton").GetComponent<Button>().onClick.RemoveAllListeners();
        popup.transform.FindDeepChild("UnlockButton").GetComponent<Button>().onClick.AddListener(()=>{ OnBuy(item); });
        popup.transform.FindDeepChild("UnlockButton").gameObject.SetActive(true);
        // Only the unlock button is shown; the controls for other safe states are hidden.
        popup.transform.FindDeepChild("OpenNowButton").gameObject.SetActive(false);
        popup.transform.FindDeepChild("SkullSlider").gameObject.SetActive(false);
        popup.transform.FindDeepChild("Chips").gameObject.SetActive(false);
        popup.transform.FindDeepChild("Cracking").gameObject.SetActive(false);
        popup.transform.FindDeepChild("CrackingTimeText").gameObject.SetActive(false);
        return;
    }

    /// <summary>
    /// Each entry has an amount of 1 and gets its price from CreateContent.
    /// </summary>
    void InitDefaultItems() {

        content.Clear();

        content.Add(CreateContent ("safe_reinforced", "Reinforced", "Get Reinforced safe", 1));
        content.Add(CreateContent ("safe_titanium", "Titanium", "Get Titanium safe", 1));
        content.Add(CreateContent ("safe_golden", "Golden", "Get Golden safe", 1));
    }

    /// <summary>
    /// Rebuilds both rows from the minimum card counts and skips rarities with a count of zero.
    /// Legendary and Epic go in Row1, and every other rarity goes in Row0. Returns early if no
    /// popup has been shown.
    /// </summary>
    void AddRarityCardsStat(Safe.Type type, int city) {

        if(popup == null) return;

        Transform row1 = popup.transform.FindDeepChild("Row0");
        Transform row2 = popup.transform.FindDeepChild("Row1");

        foreach (Transform t in row1.transform) {
            UnityEngine.Object.Destroy(t.gameObject);
        }
        foreach (Transform t in row2.transform) {
            UnityEngine.Object.Destroy(t.gameObject);
        }

        Dictionary<Rarity, int> values = SafeUtils.GetMinimumCards(type, city);
        foreach (KeyValuePair<Rarity, int> entry in values) {

            if(entry.Value > 0) { 

            GameObject item = Instantiate(gridItem) as GameObject; 
            item.transform.FindChild("CrewImage").GetComponent<Image>().color = CardDisplayUtil.GetRarityColor(entry.Key);
            item.transform.FindChild("NumberText").GetComponent<Text>().text = entry.Value.ToString();
            item.transform.FindChild("RarityText").GetComponent<Text>().text = CardDisplayUtil.GetRarityName(entry.Key);
            item.transform.FindChild("RarityText").GetComponent<Text>().color = CardDisplayUtil.GetRarityColor(entry.Key);
            item.transform.SetParent(entry.Key == Rarity.Legendary || entry.Key == Rarity.Epic ? row2 : row1, false);

            }
        }
    }

    /// <summary>
    /// Checks the chips again at press time. If the player is short, nothing happens and the popup
    /// stays open.
    /// </summary>
    void OnBuy(ShopItem item) {

        Player player = GameContext.Instance.Player;

        Safe.Type type = SafeUtils.IdMap[item.GetContent().id];

        int city = GameContext.Instance.Player.currentCity;

        int safePrice = SafeUtils.GetSafePrice(type, city);

        if(player.HaveChips(safePrice)) {

            

            AudioManager.Instance.PlaySound(AudioManager.SoundClip.BuySafe);

            // The shop popup closes before the loot window is shown.
            PopupController.main.Pop();

            player.PayChips(safePrice);

            SafeLootPopup safeLoot = GameObject.Find("Canvas").transform.FindDeepChild("SafeOpeningWindow").GetComponent<SafeLootPopup>();

            // The new safe is created already unlocked and is opened right away, and its loot goes
            // to the loot window.
            safeLoot.Show(player.safeController.CreateSafe (type, city, Safe.Status.Unlocked).Open(), type);

            GameContext.Instance.Player.SaveState();
            GameContext.Instance.GA.LogEvent(GAWrapper.EventCategory.Safes, "Bought", type.ToString(), 1);
            GameContext.Instance.Player.infoStats.numSafesBought.Increment(type);
            GameContext.Instance.ui.Refresh();

        }

    }

    /// <summary>
    /// Returns the price of the safe with this id for the player's current city.
    /// </summary>
    int GetPriceFromId(string id) {

        Safe.Type type = SafeUtils.IdMap[id];

        int city = GameContext.Instance.Player.currentCity;

        return SafeUtils.GetSafePrice(type, city);
    }

    ShopItem.Content CreateContent(string id, string title, string description, int amount) {

        // The price is looked up twice, once as text and once as a number. The image path is the
        // icon of the safe type.
        return new ShopItem.Content(id, title, description, amount, GetPriceFromId(id).ToString(), GetPriceFromId(id), SafeBase.Icons[SafeUtils.IdMap[id]]);
    }

}
