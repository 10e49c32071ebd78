/*
 * Tests drive the shop, safe and green-chip screens by clicking their UI components, then check
 * the player object, the labels shown and the "player" JSON saved in PlayerPrefs. Each test gets
 * its own instance, so the constructor starts a new game against an in-memory GameServer with a
 * random temp folder and runs one frame before the menu's objects are read. From the asserts, a
 * fresh player has 100 cash and 20 chips. A godfather registered on the server receives its share
 * as base64 notifications, which GodfatherPayments decodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shops and safes, started as the game starts and clicked through the example's menu layout.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// In-memory server the game talks to; tests add users to it and read the notifications the
    /// game sends them.
    /// </summary>
    readonly GameServer server = new GameServer();
    readonly Player player;
    readonly Transform canvas;

    public ShopTests()
    {
        // The flag is static, so a test that set it to true would otherwise leave the store paying
        // in the next test.
        FakeStore.paid = false;
        Host.StartToMenu(server, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        // One 0.1 s step lets the menu come up before the player and the Canvas are looked up.
        UnityHost.Step(0.1f);
        player = GameContext.Instance.Player;
        canvas = GameObject.Find("Canvas").transform;
    }

    /// <summary>
    /// Searches at any depth below the Canvas by slash path, then takes component T from the object
    /// found.
    /// </summary>
    T Find<T>(string path)
    {
        return canvas.FindDeepChild(path).GetComponent<T>();
    }

    static JSONObject Saved()
    {
        // Read again on every call, so an assert sees what was saved at that moment; "{}" stands
        // in when nothing is saved yet.
        return new JSONObject(PlayerPrefs.GetString("player", "{}"));
    }

    List<JSONObject> GodfatherPayments(string godfather)
    {
        // Each payload is base64 UTF-8 JSON; callers use Single(), so they expect exactly one
        // payment per purchase.
        return server.users[godfather].notifications.Select(n => new JSONObject(Encoding.UTF8.GetString(Convert.FromBase64String(n["payload"].str)))).ToList();
    }

    [Fact]
    public void CashPackIsBoughtWithChips()
    {
        // The first cash pack; confirming it takes the save from 20 to 0 chips and from 100 to 460
        // cash.
        Find<CashShop>("ShopSections/Cash").GetComponentInChildren<CashShopItem>().OnClick();
        Assert.Equal("Small amount", Find<Text>("ResourcesConfirmationPopup/TitleText").text);
        Find<Button>("ResourcesConfirmationPopup/PrimaryButton").onClick.Invoke();

        Assert.Equal(460, player.GetCash());
        Assert.Equal("460", GameContext.Instance.ui.cashText.text);
        Assert.Equal(460, Saved()["cash"].n);
        Assert.Equal(0, Saved()["chips"].n);
    }

    [Fact]
    public void TooLittleCashOffersACoveringPackAndTooFewChipsLeadToTheChipShop()
    {
        // Asking for 1100 with only 100 cash returns false and, as a side effect, opens the popup
        // offering a covering pack priced 90.
        Assert.False(player.HaveCash(1100));
        var popup = Find<ResourceConfirmationPopup>("ResourcesConfirmationPopup");
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("90", Find<Text>("ResourcesConfirmationPopup/PrimaryButton/PrimaryText").text);

        // With 20 chips the 90-chip pack can't be paid: the popup closes, nothing changes and the
        // menu scrolls to the shop page.
        popup.OnPurchase();
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(100, player.GetCash());
        Assert.True(player.HaveChips(20, false));
        Assert.Equal((int)MenuButtons.MenuPages.Shop, Find<UnityEngine.UI.Extensions.ScrollSnap>("Pages").CurrentPage());
    }

    [Fact]
    public void ChipPackIsGrantedOnlyWhenTheStoreSaysPaid()
    {
        // A godfather on the server lets the test check the share the purchase pays out.
        string godfather = server.AddUser("Boss");
        player.gf.SetGodfatherId(godfather);
        UnityHost.Step(0.1f);
        Find<ChipShop>("ShopSections/Chips").GetComponentInChildren<ChipShopItem>().OnClick();
        var buy = Find<Button>("IAPConfirmationPopup/PrimaryButton");

        // The store refuses while FakeStore.paid is false: the spinner is hidden, a failure popup
        // shows and chips stay at 20.
        buy.onClick.Invoke();
        Assert.False(GameContext.Instance.ui.spinner.activeSelf);
        Assert.Equal("Purchase failed", Find<Text>("GenericPopup/DescriptionText").text);
        Assert.False(player.HaveChips(21, false));

        FakeStore.paid = true;
        buy.onClick.Invoke();
        // Half a second of frames lets the paid purchase finish; 20 + 100 gives 120 saved chips
        // and the godfather gets 5.
        UnityHost.Run(0.5f, 0.1f);
        Assert.False(GameContext.Instance.ui.spinner.activeSelf);
        Assert.Equal(120, Saved()["chips"].n);
        Assert.Equal(1, player.infoStats.numChipsInappsBought["chips_100"]);
        Assert.Equal(5, GodfatherPayments(godfather).Single()["chips"].n);
    }

    [Fact]
    public void BoughtSafeIsOpenedAndEveryCardRevealed()
    {
        string godfather = server.AddUser("Boss");
        player.gf.SetGodfatherId(godfather);
        // 20 + 100 = 120 chips, of which the safe costs 42; opening it adds 8 cards to the saved
        // total.
        player.AddChips(100);
        int cards = player.cards.Values.Sum(card => card.count);
        Find<SafeShop>("ShopSections/Safes").GetComponentInChildren<SafeShopItem>().OnClick();
        Find<Button>("BriefcasePopup/UnlockButton").onClick.Invoke();

        Assert.Equal(120 - 42, Saved()["chips"].n);
        Assert.Equal(cards + 8, Saved()["cards"].list.Sum(card => (int)card["count"].n));
        var loot = Find<SafeLootPopup>("SafeOpeningWindow");
        var deck = loot.transform.FindDeepChild("DeckRoot").GetComponentsInChildren<SafeOpeningCard>(true);

        // The host plays the window: tap to open, the fan's animation event, then taps.
        loot.OnDismiss();
        loot.StartAnimatingCards();
        UnityHost.Run(0.5f, 0.1f);
        // After the fan animation every card shows a name.
        Assert.All(deck, card => Assert.False(string.IsNullOrEmpty(card.transform.Find("CardNameText").GetComponent<Text>().text)));
        // Exactly one card is cash, rolled between 40 and 48 before the godfather's cut.
        var cash = deck.Single(card => card.transform.Find("CardNameText").GetComponent<Text>().text == "Cash");
        int gold = cash.GetValue();
        Assert.InRange(gold, 40, 48);
        cash.OnRevealedResource();
        var finished = new HashSet<SafeOpeningCard>();
        // Up to 40 taps while the window is open; the HashSet makes each dismissed card get
        // OnFinished only once.
        for (int tap = 0; tap < 40 && loot.gameObject.activeSelf; tap++)
        {
            loot.OnDismiss();
            foreach (var card in deck.Where(card => card.IsDismissed() && finished.Add(card)))
            {
                card.OnFinished();
            }
        }

        Assert.False(loot.gameObject.activeSelf);
        Assert.Equal(deck.Length, finished.Count);
        // The cash card then shows the net value, the save gains 100 + net, and the godfather
        // receives the cut.
        int cut = GodfatherUtil.GetGodfatherCut(gold);
        Assert.Equal(gold - cut, cash.GetValue());
        Assert.Equal(100 + gold - cut, Saved()["cash"].n);
        Assert.Equal(cut, GodfatherPayments(godfather).Single()["cash"].n);
    }

    [Fact]
    public void SafeRollsStayWithinTheDropTable()
    {
        // For every safe type, cities 0 to 2 and 20 rolls each: the list rolled belongs to the
        // table, each content yields its exact amount or 0 only when its chance is below 1, and a
        // nonzero roll names a card of that rarity from a city no higher than the safe's.
        foreach (Safe.Type type in Enum.GetValues(typeof(Safe.Type)))
        {
            for (int city = 0; city < 3; city++)
            {
                var lists = SafeUtils.DropTables[type][city].content;
                for (int i = 0; i < 20; i++)
                {
                    var list = SafeUtils.RollContentList(lists);
                    Assert.Contains(list, lists);
                    foreach (var content in list.list)
                    {
                        var roll = SafeUtils.RollSafeContent(content, city);
                        Assert.True(roll.Value == content.amount || (roll.Value == 0 && content.chance < 1));
                        Assert.True(roll.Value == 0 || (player.cards[roll.Key].data.rarity == content.rarity && player.cards[roll.Key].data.city <= city));
                    }
                }
            }
        }
    }

    [Fact]
    public void SkullsWonFillTheSkullSafeWhichOpensAndCoolsDown()
    {
        // Twelve skulls arrive over time; after 1.1 s fewer than 10 are still pending.
        player.AddSkulls(12);
        UnityHost.Run(1.1f, 0.1f);
        Assert.True(player.delayedSkulls < 10);
        Find<Button>("SkullSafe/OpenButton").onClick.Invoke();

        Assert.True(Find<SafeLootPopup>("SafeOpeningWindow").gameObject.activeSelf);
        Assert.Equal(0, player.skulls);
        // Opening spends every skull and leaves 24 to 26 saved chips.
        Assert.InRange(Saved()["chips"].n, 24, 26);
        var skullSafe = player.safeController.skullSafe;
        Assert.Equal(Safe.Status.Unlocking, skullSafe.status);
        // A second tap while unlocking only shows the cooldown message.
        Find<Button>("SkullSafe").onClick.Invoke();
        Assert.Equal("Skull safe is available once every 6 hours", Find<Text>("GenericPopup/DescriptionText").text);

        // Moving the start back by the full unlock time ends the cooldown, so the next frames
        // return the safe to Locked.
        skullSafe.startTime -= SafeUtils.UnlockTimes[Safe.Type.Skull];
        UnityHost.Run(1.1f, 0.1f);
        Assert.Equal(Safe.Status.Locked, skullSafe.status);

        // Skulls beyond the need, gathered while the safe still shows locked, open it.
        player.skulls = SafeUtils.GetNumSkullsToUnlock() + 2;
        Find<Button>("SkullSafe").onClick.Invoke();
        Assert.Equal(0, player.skulls);
    }

    [Fact]
    public void ConfigDecimalsReadTheSameOnADeviceWithADecimalComma()
    {
        // A culture with a comma decimal and a dot group separator, under which "0.1" would
        // misread if parsing followed the current culture.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo culture = CultureInfo.CurrentCulture;
        string resources = Resources.folderPath;
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(folder, "Data"));
        // Protection cost 0.1 should give a cut of 10 from 100; chances 0.5 and 0.25 must come
        // through unchanged.
        File.WriteAllText(Path.Combine(folder, "Data", "config.json"), "{\"custom\":{\"godfather_protection_cash_cost\":\"0.1\"}," +
            "\"safe_content\":[{\"type\":\"rsafe\",\"city\":\"0\",\"chance\":\"0.5\",\"list\":\"[2, common, 0.25]\"}]}");
        CultureInfo.CurrentCulture = comma;
        Resources.folderPath = folder;
        try
        {
            GameContext.Instance.Config.Load();
            SafeUtils.ParseDropTable();
            Assert.Equal(10, GodfatherUtil.GetGodfatherCut(100));
            var content = SafeUtils.DropTables[Safe.Type.Regular][0].content[0];
            Assert.Equal(0.5f, content.chance);
            Assert.Equal(0.25f, content.list[0].chance);
        }
        finally
        {
            // Culture, folder, config and drop table are restored even on failure, so later tests
            // see the normal values.
            CultureInfo.CurrentCulture = culture;
            Resources.folderPath = resources;
            GameContext.Instance.Config.Load();
            SafeUtils.ParseDropTable();
        }
    }

    [Fact]
    public void WaitingSafeOpensFromTheSafePanel()
    {
        // A locked tutorial safe opens straight from the first safe-panel slot, gives three
        // ConnyAndHyde cards and leaves no saved safes.
        player.safeController.safes.Add(new TutorialSafe(Safe.Status.Locked, 0));
        int count = player.cards["ConnyAndHyde"].count;
        GameObject.Find("SafePanel").transform.GetChild(0).Find("Active").GetComponent<Button>().onClick.Invoke();

        Assert.True(Find<SafeLootPopup>("SafeOpeningWindow").gameObject.activeSelf);
        Assert.Equal(count + 3, player.cards["ConnyAndHyde"].count);
        Assert.Empty(Saved()["safes"]["safes"].list);
    }

    [Fact]
    public void GreenChipsPayForChipsSafesAndCardsHeld()
    {
        player.safeController.safes.Add(new Safe(Safe.Type.Regular, 0, Safe.Status.Locked));
        var card = player.cards["ConnyAndHyde"];
        card.count = 12;
        Find<Button>("GreenChipsButton").onClick.Invoke();
        var bank = canvas.FindDeepChild("GreenChipsBank").gameObject;
        Assert.True(bank.activeSelf);

        // Chips drop from 20 to 15 and green chips reach 50.
        Find<Button>("BuyForChips").onClick.Invoke();
        Assert.Equal(50, player.greenChips);
        var safeButton = Find<Transform>("SafeExchangeButtons").GetChild(0).gameObject;
        // Selection is set first, the way a real click would leave it; exchanging the safe adds 20
        // and removes it.
        EventSystem.current.SetSelectedGameObject(safeButton);
        safeButton.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(70, player.greenChips);
        Assert.Empty(player.safeController.safes);

        var tile = Find<Transform>("Cards").GetComponentsInChildren<CardInfo>().Single(info => info.card == card);
        EventSystem.current.SetSelectedGameObject(tile.transform.Find("ExchangeButton2").gameObject);
        // Ten of twelve cards go, leaving 2 and disabling the ten-card button, so the second call
        // changes nothing.
        bank.GetComponent<GreenChipsController>().OnExchangeCards(10);
        Assert.Equal(2, card.count);
        Assert.False(tile.transform.Find("ExchangeButton2").GetComponent<Button>().interactable);
        bank.GetComponent<GreenChipsController>().OnExchangeCards(10);
        Assert.Equal(2, card.count);
        EventSystem.current.SetSelectedGameObject(tile.transform.Find("ExchangeButton").gameObject);
        // One more card leaves 1; the eleven cards exchanged take green chips from 70 to 81.
        bank.GetComponent<GreenChipsController>().OnExchangeCards(1);
        Assert.Equal(1, card.count);
        Assert.Equal(81, Saved()["greenChips"].n);
        Assert.Equal(15, Saved()["chips"].n);
        Find<Button>("GreenChipsBank/CloseButton").onClick.Invoke();
        Assert.False(bank.activeSelf);
    }

    [Fact]
    public void FreeGreenChipsAreOfferedOncePerIntervalAndPaidOnClose()
    {
        var free = canvas.Find("FreeGreenChipsPopup").gameObject;
        Assert.True(free.activeSelf);
        int greenChips = player.greenChips;
        // Closing the offer pays 10 green chips once the following frames run.
        Find<Button>("FreeGreenChipsPopup/CloseButton").onClick.Invoke();
        UnityHost.Run(1f, 0.1f);
        Assert.False(free.activeSelf);
        Assert.Equal(greenChips + 10, Saved()["greenChips"].n);

        // Backdating the last offer by 14400 s (4 h) makes it show again on the next frame.
        PlayerPrefs.SetInt("freeGreenChipsTime", GameContext.Instance.Time - 14400);
        UnityHost.Step(0.1f);
        Assert.True(free.activeSelf);
    }

    [Fact]
    public void FeaturedCardSellsUpToItsLimitAndShowsAgainAfterHiding()
    {
        // 20 + 200 chips; six taps buy only five cards, spending 200 chips, recorded under Common,
        // and disabling the button.
        player.AddChips(200);
        int count = player.cards["ConnyAndHyde"].count;
        var buy = Find<Button>("FeaturedCard/BuyBtn");
        for (int i = 0; i < 6; i++)
        {
            buy.onClick.Invoke();
        }

        Assert.Equal(count + 5, player.cards["ConnyAndHyde"].count);
        Assert.False(buy.interactable);
        Assert.Equal(20, Saved()["chips"].n);
        Assert.Equal(200, player.infoStats.chipsSpentOnBuyingCards[Rarity.Common]);

        var featured = Find<FeaturedCard>("FeaturedCard");
        // Hiding the card and refreshing the UI brings it back.
        featured.GetComponentInParent<ShopSectionArranger>().HideFeaturedCard();
        GameContext.Instance.ui.Refresh();
        Assert.True(featured.gameObject.activeSelf);
    }

    [Fact]
    public void CardShopSellsTheDaysOffersForCashUntilANewDay()
    {
        var helper = player.shopHelper;
        Assert.Equal(6, helper.cardPurchases.Count);
        Assert.Matches(@"^\d+h \d\dm \d\ds$", Find<Text>("CardsTitle/TimeText").text);
        // 100 + 10000 cash; the buy-all cost is taken before buying, so one plus the rest costs
        // exactly that.
        player.AddCash(10000);
        var tile = Find<Transform>("CardList").GetChild(0).GetComponent<CardInfo>();
        string id = tile.card.id;
        int count = tile.card.count;
        int cost = helper.GetBuyAllCost(id);
        tile.OnSelected();
        Find<Button>("PurchaseOneButton").onClick.Invoke();
        Find<Button>("PurchaseAllButton").onClick.Invoke();

        Assert.Equal(10100 - cost, Saved()["cash"].n);
        Assert.Equal(count + helper.cardPurchases[id], player.cards[id].count);
        Assert.False(helper.CanBuy(id));
        Assert.False(Find<Button>("PurchaseOneButton").interactable);

        // The offers were made yesterday: the countdown has run out and the day's offers roll.
        helper.unixTime -= 86400;
        UnityHost.Step(0.1f);
        Assert.True(helper.GetTimeTillNextDay() > 0);
        Assert.All(helper.cardPurchases.Values, bought => Assert.Equal(0, bought));
    }
}
