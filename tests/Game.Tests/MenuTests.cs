/*
 * Runs the menu as a new player would see it and clicks through slots, pages, crew and deck, card
 * upgrade, tutorial parts and the debug panel. Each test gets a new GameServer and a fresh data
 * folder. StartGame loads the startup scene and steps at 30 frames a second until
 * Program.MenuIsUp, then half a second more. Click invokes a button's onClick directly and steps
 * one frame so its effects show. Tests that restart call StartGame alone, which keeps the folder,
 * so the saved player is loaded again.
 */
using System.IO;
using System.Linq;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>
/// The menu as the example lays it out: slots, crew, card upgrade, tutorial and pages.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// One frame at 30 fps; every step in these tests uses it.
    /// </summary>
    const float FRAME = 1f / 30f;

    public MenuTests()
    {
        // A fresh server per test instance, set before any scene loads.
        SocketIOComponent.server = new GameServer();
        Scenes.Attach();
        StartAt(FtueFlow.FtuePart.Finished);
    }

    /// <summary>
    /// A new player whose tutorial is at the part.
    /// </summary>
    static void StartAt(FtueFlow.FtuePart part)
    {
        // A new folder per start, so nothing saved earlier is loaded; a test calling StartAt again
        // begins with a second new player.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "MenuTests" + System.Guid.NewGuid());
        Singleton<FtueFlow>.Instance.currentPart = part;
        StartGame();
    }

    /// <summary>
    /// Keeps the current folder, so calling it alone restarts with what was saved.
    /// </summary>
    static void StartGame()
    {
        UnityHost.Reset();
        SceneManager.LoadScene("startup");
        // Up to 900 frames, 30 s, for the menu; after that the assert fails.
        for (int i = 0; i < 900 && !Program.MenuIsUp(); i++)
        {
            UnityHost.Step(FRAME);
        }
        Assert.True(Program.MenuIsUp());
        UnityHost.Run(0.5f, FRAME);
    }

    static Player Player
    {
        get { return Singleton<GameContext>.Instance.Player; }
    }

    static void Click(string name)
    {
        GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
        UnityHost.Step(FRAME);
    }

    [Fact]
    public void SpinPaysAndGrantsAWinningLineOnce()
    {
        Click("SlotsButton");
        var slots = GameObject.Find("Slots").GetComponent<Slots5Reels>();
        // Thirty chips, of which the checks below expect one spin to take 10.
        Player.greenChips = 30;
        int cash = Player.GetCash();
        // A fixed seed makes the reels stop the same way each run; the test relies on that spin
        // leaving a winning line.
        Random.InitState(22);

        Click("SpinButton");
        Assert.Equal(20, Player.greenChips);
        Assert.Equal(10, Player.infoStats.num5SlotSpentChips);
        Assert.Equal(1, slots.TotalNumberOfSpins);
        // Eight seconds for the reels to stop and the line to be paid.
        UnityHost.Run(8f, FRAME);

        var mark = slots.GetComponentInChildren<WinningLineMark>();
        Assert.NotNull(mark);
        Assert.Equal(cash + int.Parse(mark.amountLabel.GetComponent<Text>().text), Player.GetCash());
        // Two more seconds must not pay the line again.
        UnityHost.Run(2f, FRAME);
        Assert.Equal(cash + int.Parse(mark.amountLabel.GetComponent<Text>().text), Player.GetCash());

        // Leaving for the battle page resets the spin count.
        Click("BattleButton");
        Assert.Equal(0, slots.TotalNumberOfSpins);
    }

    [Fact]
    public void TooFewGreenChipsDoNotSpin()
    {
        // Five chips is under the cost of a spin, so nothing is spent or spun.
        Player.greenChips = 5;
        Click("SpinButton");
        Assert.Equal(5, Player.greenChips);
        Assert.Equal(0, GameObject.Find("Slots").GetComponent<Slots5Reels>().TotalNumberOfSpins);
    }

    [Fact]
    public void PagesOpenOnBattleAndFollowTheTabs()
    {
        var pages = GameObject.Find("Pages");
        // Content child 2 is the battle page and child 1 the crew page.
        Assert.Equal((int)MenuButtons.MenuPages.Battle, pages.GetComponent<ScrollSnap>().CurrentPage());
        var content = pages.transform.Find("Content");
        Assert.True(content.GetChild(2).GetComponent<MenuContent>().Enabled);
        Assert.False(content.GetChild(1).GetComponent<MenuContent>().Enabled);

        // The crew tab enables its page and disables the battle page and its dust particles.
        Click("CrewButton");
        Assert.True(content.GetChild(1).GetComponent<MenuContent>().Enabled);
        Assert.False(content.GetChild(2).GetComponent<MenuContent>().Enabled);
        Assert.False(content.GetChild(2).transform.Find("ParticlesDust").gameObject.activeSelf);
    }

    [Fact]
    public void CardGainedInTheMenuJoinsTheCrewAndItsUseButtonSwapsItIntoTheDeck()
    {
        Card card = Player.cards["DockEnforcer"];
        var panel = GameObject.Find("CrewPanel").GetComponent<CrewPanel>();
        Assert.IsType<LockedCardInfo>(panel.GetComponentsInChildren<CardInfo>().Single(tile => tile.card == card));
        // One frame after a copy is gained, its tile is a plain CardInfo among CrewCards.
        card.AddCards(1);
        UnityHost.Step(FRAME);

        var gained = panel.transform.FindDeepChild("CrewCards").GetComponentsInChildren<CardInfo>().Single(tile => tile.card == card);
        Assert.IsType<CardInfo>(gained);
        // Selecting the tile, pressing Use and then tapping slot 1's card puts it first in the
        // active deck.
        gained.GetComponent<Button>().onClick.Invoke();
        UnityHost.Step(FRAME);
        Click("UseButton");
        Click("BattleCrewSlot1/CrewCard(Clone)");

        Assert.Equal(card.id, Player.decks[Player.activeDeck, 0]);
        Assert.Equal(card, GameObject.Find("BattleCrewSlot1").GetComponentInChildren<CardInfo>().card);
        // A new Player loading state sees the change, so the deck was saved at once.
        var saved = new Player();
        saved.LoadState();
        Assert.Equal(card.id, saved.decks[saved.activeDeck, 0]);
    }

    [Fact]
    public void UpgradeNeedsCashThenRaisesTheLevelAndShowsTheLevelUp()
    {
        Card card = Player.cards["ConnyAndHyde"];
        // Enough copies to upgrade, which the tile's upgrade icon shows once refreshed.
        card.count = card.GetUpgCount();
        var tile = GameObject.Find("BattleCrewSlot3").GetComponentInChildren<CardInfo>();
        Assert.Equal(card, tile.card);
        tile.UpdateInfo();
        Assert.True(tile.transform.Find("XpSlider/UpgradeIcon").gameObject.activeSelf);
        Click("BattleCrewSlot3/CrewCard(Clone)");
        Click("InfoButton");

        // With no cash the card stays at level 1 and the resources popup opens, then gets closed.
        Player.DeductCash(Player.GetCash());
        Click("UpgradeButton");
        Assert.Equal(1, card.level);
        Assert.True(GameObject.Find("ResourcesConfirmationPopup").activeSelf);
        PopupController.main.Pop();

        // Exactly the cash of entry 2 in the rarity's upgrade table pays for this upgrade and
        // leaves 0.
        Player.AddCash(UpgradeUtils.UpgradeTables[card.data.rarity][2].reqCash);
        Click("UpgradeButton");
        Assert.Equal(2, card.level);
        Assert.Equal(0, Player.GetCash());
        // The new level is saved at once.
        var saved = new Player();
        saved.LoadState();
        Assert.Equal(2, saved.cards[card.id].level);

        // Each upgraded stat sets its trigger once, when its delay runs out.
        var levelUp = GameObject.Find("UnitLevelUp");
        UnityHost.Run(3f, FRAME);
        var stat = levelUp.GetComponentInChildren<UnitLevelUpStat>().GetComponent<Animator>();
        Assert.True(stat.GetBool("upgrade"));
        // Clearing the trigger by hand and running on shows it is not set a second time.
        stat.SetBool("upgrade", false);
        UnityHost.Run(1f, FRAME);
        Assert.False(stat.GetBool("upgrade"));
    }

    [Fact]
    public void CardUpgradeTutorialLeadsToBattle2AndSurvivesARestart()
    {
        StartAt(FtueFlow.FtuePart.CardUpgrade);
        Card card = Player.cards["ConnyAndHyde"];
        // The card is made ready to upgrade, the cash for it added and the safes cleared before
        // the tutorial's popups are followed.
        card.count = card.GetUpgCount();
        Player.AddCash(UpgradeUtils.UpgradeTables[card.data.rarity][2].reqCash);
        Player.safeController.safes.Clear();
        UnityHost.Run(4f, FRAME);
        Assert.Null(GameObject.Find("FreeGreenChipsPopup"));

        Click("CrewButton");
        Click("FtuePopup3/TapArea");
        // Info closed without upgrading points at the card again.
        Click("BattleCrewSlot3/CrewCard(Clone)");
        Click("InfoButton");
        PopupController.main.Pop();
        UnityHost.Step(FRAME);
        Assert.NotNull(GameObject.Find("FtuePopup4"));
        Click("BattleCrewSlot3/CrewCard(Clone)");
        Click("InfoButton");
        Click("UpgradeButton");
        // A real upgrade skips FtuePopup6; closing the level-up and tapping popup 7 leads to the
        // online button, which moves the part to Battle2.
        Assert.Null(GameObject.Find("FtuePopup6"));
        Click("UnitLevelUp/CloseButton");
        Click("FtuePopup7/TapArea");
        Click("Arena/Online");
        Assert.Equal(FtueFlow.FtuePart.Battle2, Singleton<FtueFlow>.Instance.currentPart);

        // Intro is set by hand before a restart in the same folder, so Battle2 afterwards comes
        // from the saved player.
        Singleton<FtueFlow>.Instance.currentPart = FtueFlow.FtuePart.Intro;
        StartGame();
        Assert.Equal(FtueFlow.FtuePart.Battle2, Singleton<FtueFlow>.Instance.currentPart);
        Assert.Null(GameObject.Find("ftue_card_upgrade"));
    }

    [Fact]
    public void IntroSlotsAndGodfatherPartsCompleteAtTheirEnds()
    {
        StartAt(FtueFlow.FtuePart.Intro);
        UnityHost.Run(4f, FRAME);
        // The intro part waits on the cutscene: four seconds change nothing, and closing it moves
        // on to Battle1.
        Assert.Equal(FtueFlow.FtuePart.Intro, Singleton<FtueFlow>.Instance.currentPart);
        Click("Cutscenes/CloseButton");
        UnityHost.Run(4f, FRAME);
        Assert.Equal(FtueFlow.FtuePart.Battle1, Singleton<FtueFlow>.Instance.currentPart);

        // The tutorial's two spins are free.
        StartAt(FtueFlow.FtuePart.Slots);
        Click("SlotsButton");
        Click("SpinButton");
        UnityHost.Run(8f, FRAME);
        // After the first spin the part is still Slots; the second ends it and moves to Battle3.
        Assert.Equal(FtueFlow.FtuePart.Slots, Singleton<FtueFlow>.Instance.currentPart);
        Click("SpinButton");
        UnityHost.Run(8f, FRAME);
        Assert.Equal(FtueFlow.FtuePart.Battle3, Singleton<FtueFlow>.Instance.currentPart);
        Assert.Equal(0, Player.infoStats.num5SlotSpentChips);

        StartAt(FtueFlow.FtuePart.Godfather);
        UnityHost.Run(4f, FRAME);
        // Claiming the unclaimed cash tax popup ends the godfather part and the tutorial.
        PopupController.main.Show(PopupType.UnclaimedCashTax).GetComponent<UnclaimedCashTaxPopup>().OnClaim();
        UnityHost.Step(FRAME);
        Assert.Equal(FtueFlow.FtuePart.Finished, Singleton<FtueFlow>.Instance.currentPart);
    }

    [Fact]
    public void DebugPanelWorksInADebugBuild()
    {
        // Set before the restart, which then loads the menu with the flag on.
        Debug.isDebugBuild = true;
        try
        {
            StartGame();
            var panel = GameObject.Find("MenuDebugPanel").GetComponent<MenuDebugPanel>();
            panel.EnableFPS();
            Assert.True(GameObject.Find("FPS").activeSelf);
            // Width and height go in as text; SetResolution applies them to Screen.
            panel.SetWidth("720");
            panel.SetHeight("1280");
            panel.SetResolution();
            Assert.Equal(720, Screen.width);
            panel.UnlockCoop();
            Assert.True(Singleton<GameContext>.Instance.ui.coopButton.interactable);
            // Equals then G, each held for one frame, show the GodFatherTest object.
            foreach (KeyCode key in new[] { KeyCode.Equals, KeyCode.G })
            {
                UnityHost.PressKey(key);
                UnityHost.Step(FRAME);
                UnityHost.ReleaseKey(key);
            }
            Assert.True(GameObject.Find("Canvas/GodFatherTest").activeSelf);
        }
        finally
        {
            // The flag and the screen size are put back even when an assert fails, as later tests
            // share both.
            Debug.isDebugBuild = false;
            Screen.SetResolution(1080, 1920, true);
        }
    }
}
