/*
 * Runs a screen where the player trades safes and cards for green chips. Each time the screen is
 * enabled it clears and rebuilds three lists from player data: a row of safe images, a row of
 * exchange buttons matched to the images by index, and a grid of owned cards. It then sizes the
 * scroll content to fit. Exchanges go through the bank taken from the Slots object, and each one
 * animates the balance from the last shown value to the new one. Clicking a card pins a taped copy
 * of it in a separate container, linked back to the grid card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LocalizedString;

public class GreenChipsController : MonoBehaviour {
  private GameObject safesPanel;
  private GameObject selectedCardContainer;
  private GameObject safeExchangeButtonsPanel;
  private GameObject cardsPanel;
  private Object safeItemPrefab;
  private Object safeExchangeButtonPrefab;
  private Object cardItemPrefab;
  private GridLayoutGroup cardsLayout;
  private GreenChipsBank greenChipsBank;
  private Transform content;

  private Text greenChipsAmount;
  /// <summary>
  /// Balance currently on screen. The animated update counts up from this value and then stores the
  /// new balance here.
  /// </summary>
  private int shownGreenChips;

  /// <summary>
  /// The bank call comes first so the balance read by the animated update already includes the
  /// exchange.
  /// </summary>
  public void OnExchangeChips(int chips) {
    greenChipsBank.ExchangeChips(chips);

    UpdateGreenChipsAmountIncr();
  }

  /// <summary>
  /// Clicking a grid card deselects all pinned copies and pins a new copy, moving the paper and
  /// tape from the original to the copy. Clicking a pinned copy that is not selected destroys it
  /// and re-pins its original, so a fresh copy takes its place. Clicking the selected copy only
  /// clears the selection, because its parent is the container and no copy is made.
  /// </summary>
  public void OnCardClick() {
    GameObject card = EventSystem.current.currentSelectedGameObject;
    if (card.transform.parent.gameObject == selectedCardContainer && !card.GetComponent<Animator>().GetBool("IsSelected")) {
      card.SetActive(false);
      var unselectedCard = card.GetComponent<SelectedCardTrigger>().unselectedCard;
      Destroy(card);
      card = unselectedCard;
    }

    for (int i = 0; i < selectedCardContainer.transform.childCount; i++)
      selectedCardContainer.transform.GetChild(i).GetComponent<Animator>().SetBool("IsSelected", false);

    if (card.transform.parent.gameObject != selectedCardContainer) {
      // Passing true keeps the world position, so the copy appears on top of the card it came
      // from.
      var selectedCard = Instantiate(card, selectedCardContainer.transform, true);
      selectedCard.transform.Find("PaperBackground").gameObject.SetActive(true);
      selectedCard.transform.Find("DuctTape").gameObject.SetActive(true);
      selectedCard.GetComponent<Button>().onClick.AddListener(OnCardClick);
      selectedCard.GetComponent<Animator>().SetBool("IsSelected", true);
      // The link lets a later click on this copy find the grid card again.
      selectedCard.GetComponent<SelectedCardTrigger>().unselectedCard = card;
      card.transform.Find("PaperBackground").gameObject.SetActive(false);
      card.transform.Find("DuctTape").gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Unity runs this before the first OnEnable, which relies on these panels and the layout already
  /// being found.
  /// </summary>
  private void Awake() {
    safesPanel = transform.FindDeepChild("Safes").gameObject;
    safeExchangeButtonsPanel = transform.FindDeepChild("SafeExchangeButtons").gameObject;
    cardsPanel = transform.FindDeepChild("Cards").gameObject;
    selectedCardContainer = transform.FindDeepChild("SelectedCardContainer").gameObject;
    safeItemPrefab = GSResources.Load("Prefabs/UI/Slots/GreenChipsExchange/SafeItem");
    safeExchangeButtonPrefab = GSResources.Load("Prefabs/UI/Slots/GreenChipsExchange/SafeExchangeButton");
    cardItemPrefab = GSResources.Load("Prefabs/UI/Slots/GreenChipsExchange/ExchangeCard");
    content = transform.FindDeepChild("Content");
    cardsLayout = cardsPanel.GetComponent<GridLayoutGroup>();
    greenChipsAmount = transform.FindDeepChild("GreenChipsAmount").GetComponent<Text>();

    transform.FindDeepChild("TopHUD/BuyForChips/BuyLayout/Amount").GetComponent<Text>().text = "5";
  }

  void OnEnable() {
    for (int i = 0; i < selectedCardContainer.transform.childCount; i++)
      Destroy(selectedCardContainer.transform.GetChild(i).gameObject);

    // The bank must be set before PopulateSafes and PopulateCards, which read exchange rates from
    // it.
    greenChipsBank = GameObject.Find("Slots").GetComponent<Slots5Reels>().greenChipsBank;

    for (int i = 0; i < safesPanel.transform.childCount; i++)
      Destroy(safesPanel.transform.GetChild(i).gameObject);
    // Destroy takes effect only at the end of the frame. Detaching takes the old children out now,
    // so the new safe images and buttons start at index zero and keep matching indices.
    safesPanel.transform.DetachChildren();

    for (int i = 0; i < safeExchangeButtonsPanel.transform.childCount; i++)
      Destroy(safeExchangeButtonsPanel.transform.GetChild(i).gameObject);
    safeExchangeButtonsPanel.transform.DetachChildren();
    PopulateSafes();

    for (int i = 0; i < cardsPanel.transform.childCount; i++)
      Destroy(cardsPanel.transform.GetChild(i).gameObject);
    // For the same reason, detaching keeps old cards from counting in the childCount used for the
    // row calculation below.
    cardsPanel.transform.DetachChildren();
    PopulateCards();

    // Integer division plus one: 8 cards give 8/4+1 = 3 rows, and 3 cards give 1 row.
    int numRows = (cardsPanel.transform.childCount / 4) + 1;
    // The content is never shorter than the screen's resolution height.
    float contentHeight = Mathf.Max(696f + cardsLayout.cellSize.y * numRows + cardsLayout.spacing.y * 2 * numRows, Screen.currentResolution.height);
    content.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, contentHeight);

    UpdateGreenChipsAmount();
  }

  /// <summary>
  /// For each safe, creates an image in safesPanel and a button in safeExchangeButtonsPanel in the
  /// same order, so a button's sibling index is also the index of its image.
  /// </summary>
  private void PopulateSafes() {
    foreach (Safe safe in GameContext.Instance.Player.safeController.safes) {

      GameObject safeInfo = (GameObject)GameObject.Instantiate(safeItemPrefab, safesPanel.transform, false);
      safeInfo.transform.Find("SafeImage").GetComponent<Image>().sprite = new Spritesheet(Spritesheet.Name.UI).GetSprite(SafeBase.Icons[safe.type]);

      GameObject safeButton = (GameObject)Instantiate(safeExchangeButtonPrefab, safeExchangeButtonsPanel.transform, false);
      safeButton.GetComponent<GreenChipsSafeItem>().safe = safe;
      safeButton.transform.FindDeepChild("BuyLayout/Amount").GetComponent<Text>().text = greenChipsBank.GetSafeExchangeRate(safe).ToString();
      safeButton.GetComponent<Button>().onClick.AddListener(() => {
        GameObject pressedButton = EventSystem.current.currentSelectedGameObject;
        Safe pressedSafe = pressedButton.GetComponent<GreenChipsSafeItem>().safe;
        GameContext.Instance.ui.RemoveSafe(pressedSafe);
        greenChipsBank.ExchangeSafe(pressedSafe, 1);
        UpdateGreenChipsAmountIncr();

        // Both children are removed at the same index, which keeps the two panels aligned for
        // later presses.
        int siblingIndex = pressedButton.transform.GetSiblingIndex();
        Destroy(pressedButton);
        Destroy(safesPanel.transform.GetChild(siblingIndex).gameObject);
      });
    }
  }

  /// <summary>
  /// Skips cards with a count of zero or less. Each item shows a sell-one price and a sell-ten
  /// price at ten times the rate, so a rate of 3 gives 30.
  /// </summary>
  private void PopulateCards() {

    foreach (KeyValuePair<string, Card> entry in GameContext.Instance.Player.cards) {
      if (entry.Value.count <= 0)
        continue;

      GameObject cardInfo = (GameObject)GameObject.Instantiate(cardItemPrefab, cardsPanel.transform, false);
      cardInfo.transform.localScale = Vector3.one;
      CardInfo cardScript = cardInfo.GetComponent<CardInfo>();
      cardScript.SetCard(entry.Value, null, false, BasicCardInfo.UpdateTypes.Image | BasicCardInfo.UpdateTypes.Rarity | BasicCardInfo.UpdateTypes.Count);
      cardInfo.GetComponent<Button>().onClick.AddListener(OnCardClick);
      Transform exchangeButton = cardInfo.transform.Find("ExchangeButton");
      Text amtExchangeText = exchangeButton.FindDeepChild("BuyLayout/Amount").GetComponent<Text>();
      int amtExchange = greenChipsBank.GetCardExchangeRate(entry.Value);
      amtExchangeText.text = amtExchange.ToString();
      exchangeButton.Find("SellText").GetComponent<Text>().text = "Sell {0}".T("GREEN_CHIPS_SELL", 1);
      Transform exchangeButton2 = cardInfo.transform.Find("ExchangeButton2");
      exchangeButton2.FindDeepChild("BuyLayout/Amount").GetComponent<Text>().text =
        (greenChipsBank.GetCardExchangeRate(entry.Value) * 10).ToString();
      exchangeButton2.Find("Text").GetComponent<Text>().text = "Sell {0}".T("GREEN_CHIPS_SELL", 10);
      // Selling ten needs at least ten copies. OnExchangeCards applies the same rule again after
      // each sale.
      if (entry.Value.count < 10) {
        exchangeButton2.GetComponent<Button>().interactable = false;
      }
    }
  }

  /// <summary>
  /// Sets the text without animation and resets the shown value, so the next animated update starts
  /// from the real balance.
  /// </summary>
  private void UpdateGreenChipsAmount() {
    int currentChips = GameContext.Instance.Player.greenChips;
    greenChipsAmount.text = currentChips.ToString();
    shownGreenChips = currentChips;
  }

  /// <summary>
  /// Hands the incrementer the last shown value and the player's current balance, then remembers
  /// that balance for the next call.
  /// </summary>
  private void UpdateGreenChipsAmountIncr() {
    int currentChips = GameContext.Instance.Player.greenChips;
    TextIncrementer incrementer = this.transform.FindDeepChild("GreenChipsAmount").GetComponent<TextIncrementer>();
    incrementer.SetCurrentValue(shownGreenChips);
    incrementer.AddValue(greenChipsAmount, currentChips, 0.5f, "+0");
    shownGreenChips = currentChips;
  }

  /// <summary>
  /// Called from a sell button whose parent is the card item. It reads the card from there,
  /// refreshes the count and the sell-ten button, and destroys the item once the count reaches
  /// zero.
  /// </summary>
  public void OnExchangeCards(int numCards) {
    var cardInfoObj = EventSystem.current.currentSelectedGameObject.transform.parent;
    CardInfo cardInfo = cardInfoObj.GetComponent<CardInfo>();
    greenChipsBank.ExchangeCard(cardInfo.card, numCards);
    cardInfo.UpdateInfo();
    cardInfoObj.Find("ExchangeButton2").GetComponent<Button>().interactable = cardInfo.card.count >= 10;
    UpdateGreenChipsAmountIncr();

    if (cardInfo.card.count == 0)
      Destroy(cardInfoObj.gameObject);
  }
}
