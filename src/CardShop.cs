/*
 * Lists the shop's current card offers with a matching price plate for each and counts down to the
 * next daily refresh. Refresh builds the list on its first call and later rebuilds it only when
 * the helper's unixTime changes, otherwise just updating card info and prices. Selecting a card
 * opens CardPurchasePopup, and when the countdown reaches zero, UpdateTime asks the helper to
 * generate new daily purchases.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CardShop : CrewController
{
    private Text timeText;
    private Transform cardList;
    private bool initialized;
    private ShopHelper helper;
    private int lastSecondsRemaining;

    private Transform pricePlateGrid;
    private UnityEngine.Object pricePlate;
    private int savedUnixTime;

    void Awake()
    {
        // cardPopup is not declared here, so it is inherited; OnCardSelection depends on it.
        this.cardList = transform.FindChild("CardList");
        this.timeText = transform.FindChild("CardsTitle/TimeText").GetComponent<Text>();
        this.pricePlate = GSResources.Load("Prefabs/UI/Shop/PricePlates/PricePlateContainerCash");
        this.pricePlateGrid = transform.FindDeepChild("CardGridPlates");
        this.cardPopup = GameObject.Find("Popups").transform.FindChild("CardConfirmationPopup").gameObject;
        this.initialized = false;
    }

    void Update()
    {
        // helper is null until the first Refresh, so the countdown does not run before then.
        if (helper != null)
        {
            UpdateTime();
        }
    }


    public void Refresh ()
    {
        if (!this.initialized)
        {
            Clear();
            UpdateList();
            this.initialized = true;
            helper = GameContext.Instance.Player.shopHelper;
            savedUnixTime = helper.unixTime;
        }
        else
        {
            // A changed unixTime means a new set of offers, so the list is rebuilt.
            if (savedUnixTime != helper.unixTime)
            {
                Clear();
                UpdateList();
                savedUnixTime = helper.unixTime;
                PopupController.main.Hide(PopupType.CardPurchase); // And we close the Crew Confirmation popup if it's open, to avoid purchasing outdated cards
            }

            foreach(Transform child in cardList)
            {
                child.GetComponent<BasicCardInfo>().UpdateInfo();
                string cost = GameContext.Instance.Player.shopHelper.GetCardPriceString(child.GetComponent<BasicCardInfo>().card.id, ShopHelper.CardAmount.One);
                // Each price plate is matched to its card by sibling index, which holds only while
                // AddCardObject adds one card and one plate per entry in the same order.
                pricePlateGrid.transform.GetChild(child.GetSiblingIndex()).GetComponentInChildren<Text>().text = cost;
                                                                                             
            }
        }
    }

    void UpdateList()
    {
        foreach (var entry in GameContext.Instance.Player.shopHelper.cardPurchases)
        {
            AddCardObject(entry.Key);
        }
    }

    void AddCardObject(string cardId)
    {
        Card card = GameContext.Instance.Player.cards[cardId];
        if (card != null)
        {
            CreateCrewCard(card, unlockedCardPrefab, cardList, false);
        }

        GameObject priceHolder = Instantiate(pricePlate) as GameObject;
        priceHolder.transform.SetParent(pricePlateGrid, false);
        priceHolder.transform.FindDeepChild("PriceText").GetComponent<Text>().text = GameContext.Instance.Player.shopHelper.GetCardPriceString(cardId, ShopHelper.CardAmount.One);
    }
    
    void Clear()
    {
        foreach (Transform child in cardList)
        {
            // Destroy is deferred to the end of the frame, so DetachChildren empties the
            // containers immediately and new children start at sibling index 0.
            Destroy(child.gameObject);
        }
        cardList.DetachChildren();

        foreach (Transform child in pricePlateGrid)
        {
            Destroy(child.gameObject);
        }
        pricePlateGrid.DetachChildren();
    }

    public override void OnCardSelection(BasicCardInfo info)
    {
        AudioManager.Instance.PlaySound(AudioManager.SoundClip.SelectCard);

        // show popup
        cardPopup.GetComponent<CardPurchasePopup>().Init(info);
        PopupController.main.Show(PopupType.CardPurchase);
    }
    
    private void UpdateTime()
    {
        int totalSecondsRemaining = helper.GetTimeTillNextDay ();
        if(totalSecondsRemaining > 0)
        {
            // The label is rewritten only when the whole-second value changes; for example, 3725
            // seconds shows "1h 02m 05s".
            if (totalSecondsRemaining != lastSecondsRemaining)
            {
                this.lastSecondsRemaining = totalSecondsRemaining;
                int hoursLeft = totalSecondsRemaining / 3600;
                int minutesLeft = (totalSecondsRemaining % 3600) / 60;
                int secondsLeft = Mathf.Max(totalSecondsRemaining % 60, 0);
                timeText.text = string.Format ("{0}h {1:D2}m {2:D2}s", hoursLeft, minutesLeft, secondsLeft);
            }
        }
        else
        {
            // Regenerates the offers and refreshes the UI; Refresh then rebuilds the list once it
            // sees a different unixTime.
            helper.GenerateDailyPurchases();
            GameContext.Instance.ui.Refresh(); // We need the UI to be updated even if we are not showing cards        
        }
    }
}
