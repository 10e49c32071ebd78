/*
 * Runs the card-upgrade tutorial as a chain of FtuePopup hints keyed by PopupId. Each popup's
 * shown and hidden events log an analytics event and often show the next hint, while game panels
 * (safe loot, briefcase, unit info, level up) and real buttons (safe, crew, card slot, arena) move
 * the chain on when the player uses them. Awake caches those panels and locks scrolling, Start
 * wires the handlers, and the base class later calls StartFtue, which picks the entry hint from
 * player state. Unit-info and level-up handlers are attached only while the card step runs, and
 * the final arena tap marks the CardUpgrade part complete in FtueFlow.
 */
using UnityEngine;
using UnityEngine.UI;

public class FtueCardUpgrade : FtueUIController
{
    /// <summary>
    /// Values are compared with each FtuePopup's popupId in GetPopupById, so ReceivedSafe = 0
    /// upward must match the ids set on the popups in the scene; None = -1 equals the base class's
    /// initial activePopup.
    /// </summary>
    enum PopupId
    {
        None = -1,
        ReceivedSafe,
        OpenSafe,
        GotoCrew,
        ReceivedCards,
        ClickOnCard,
        OpenCardInfo,
        UpgradeCard,
        Return,
        GotoBattle2,
    }

    /// <summary>
    /// Its snap pager is used to switch to the Crew page and back to the Battle page.
    /// </summary>
    MenuButtons menuButtons;
    SafeLootPopup safeLootPopup;
    Popup briefcasePopup;
    Popup unitInfoPopup;
    Popup unitLevelUpPopup;

    protected override void Awake()
    {
        // base.Awake runs first so the popups array exists before Start calls GetPopupById.
        base.Awake();
        GameObject canvas = GameObject.Find("Canvas");
        
        safeLootPopup = canvas.transform.FindDeepChild("SafeOpeningWindow").GetComponent<SafeLootPopup>();
        briefcasePopup = canvas.transform.FindDeepChild("BriefcasePopup").GetComponent<Popup>();
        unitInfoPopup = canvas.transform.FindDeepChild("UnitInfoPopup").GetComponent<Popup>();
        unitLevelUpPopup = canvas.transform.FindDeepChild("UnitLevelUp").GetComponent<Popup>();

        // The free chips tracker is disabled for the whole tutorial scene.
        FindObjectOfType<FreeGreenChipsTracker>().enabled = false;
        menuButtons = GameObject.Find("HudBottomLayout").GetComponent<MenuButtons>();

        // Page scrolling and crew list dragging are switched off, so the page changes come from
        // the ChangePage calls in the handlers below.
        SetScrollEnabled(false);
        canvas.transform.FindDeepChild("CrewBG/Crew").GetComponent<ScrollRectEx>().isDragEnabled = false;
    }
    
    protected override void Start()
    {
        base.Start();

        // While the briefcase or safe loot panel is open the safe hints are hidden; OnSafeOpened
        // detaches all four of these handlers once the loot panel closes.
        briefcasePopup.OnPanelShown += OnBriefcasePopupShown;
        briefcasePopup.OnPanelHide += OnBriefcasePopupHid;

        safeLootPopup.GetComponent<ExPanel>().OnPanelShown += OnSafeLootPopupShown;
        safeLootPopup.GetComponent<ExPanel>().OnPanelHide += OnSafeOpened;

        // Each time this hint shows, the Active button of the first safe slot gets a listener that
        // hides it, and the hidden handler then shows OpenSafe.
        GetPopupById((int)PopupId.ReceivedSafe).onFtuePopupShown += (popup) => {

            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Received Safe Dialog Opened");

            var safePanel = GameObject.Find("SafePanel");
            if (safePanel != null)
            {
                // The listener is only added when SafePanel is found.
                safePanel.transform.GetChild(0).Find("Active").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    HidePopup((int)PopupId.ReceivedSafe);
                });
            }
        };

        GetPopupById((int)PopupId.ReceivedSafe).onFtuePopupHid += (popup) => {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Received Safe Dialog Closed");
            ShowPopup((int)PopupId.OpenSafe);
        };

        GetPopupById((int)PopupId.OpenSafe).onFtuePopupShown += (popup) => {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Open Safe Shown");
        };

        GetPopupById((int)PopupId.OpenSafe).onFtuePopupHid += (popup) => {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Open Safe Hidden");
        };

        // Each time GotoCrew shows, tapping the crew button switches the pager to the Crew page
        // and hides the hint.
        GetPopupById((int)PopupId.GotoCrew).onFtuePopupShown += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Goto Crew Shown");

            var crewButton = GameObject.Find("CrewButton").GetComponent<Button>();
            crewButton.onClick.AddListener(delegate ()
            {
                menuButtons.snap.ChangePage((int)MenuButtons.MenuPages.Crew);
                HidePopup((int)PopupId.GotoCrew);
            });
        };

        GetPopupById((int)PopupId.GotoCrew).onFtuePopupHid += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Goto Crew Hidden");

            var crewButton = GameObject.Find("CrewButton").GetComponent<Button>();
            // Clears every listener on the crew button, including those added in StartFtue and
            // OnSafeOpened, before moving on to ReceivedCards.
            crewButton.onClick.RemoveAllListeners();

            ShowPopup((int)PopupId.ReceivedCards);
        };

        GetPopupById((int)PopupId.ReceivedCards).onFtuePopupShown += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Received Cards Dialog Opened");
        };

        GetPopupById((int)PopupId.ReceivedCards).onFtuePopupHid += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Received Cards Dialog Closed");
            ShowPopup((int)PopupId.ClickOnCard);
        };

        // BattleCrewSlot3 is the card the player must tap. The tap hides this hint, clears the
        // slot's listeners so it fires only once, and attaches the unit info handlers before
        // OpenCardInfo shows.
        GetPopupById((int)PopupId.ClickOnCard).onFtuePopupShown += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Clock On Card Shown");

            var cardSlot = GameObject.Find("BattleCrewSlot3");
            cardSlot.GetComponentInChildren<Button>().onClick.AddListener(delegate ()
            {
                HidePopup((int)PopupId.ClickOnCard);
                cardSlot.GetComponentInChildren<Button>().onClick.RemoveAllListeners();

                unitInfoPopup.OnPanelShown += OnUnitInfoPopupShown;
                unitInfoPopup.OnPanelHide += OnUnitInfoPopupHid;
                ShowPopup((int)PopupId.OpenCardInfo);
            });
        };

        GetPopupById((int)PopupId.ClickOnCard).onFtuePopupHid += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Clock On Card Hidden");
        };

        GetPopupById((int)PopupId.OpenCardInfo).onFtuePopupShown += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Open Card Info Shown");
        };

        GetPopupById((int)PopupId.OpenCardInfo).onFtuePopupHid += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Open Card Info Hidden");
        };

        GetPopupById((int)PopupId.UpgradeCard).onFtuePopupShown += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Upgrade Card Shown");
        };

        GetPopupById((int)PopupId.UpgradeCard).onFtuePopupHid += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Upgrade Card Hidden");
        };

        GetPopupById((int)PopupId.Return).onFtuePopupShown += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Return To Battle Dialog Opened");
        };

        GetPopupById((int)PopupId.Return).onFtuePopupHid += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Return To Battle Dialog Closed");
            // The pager moves to the Battle page before GotoBattle2 shows, so that hint appears
            // over the page holding the arena button.
            menuButtons.snap.ChangePage((int)MenuButtons.MenuPages.Battle);
            ShowPopup((int)PopupId.GotoBattle2);
        };

        GetPopupById((int)PopupId.GotoBattle2).onFtuePopupShown += (popup) =>
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Goto 2nd Battle Shown");

            // Pressing Arena/Online clears its listeners and hides the hint.
            // CompletePart(CardUpgrade) then sets FtueFlow.currentPart to Battle2 and saves the
            // player state.
            var battleBtn = GameObject.Find("Canvas").transform.FindDeepChild("Arena/Online").GetComponent<Button>();
            battleBtn.onClick.AddListener(delegate ()
            {
                battleBtn.onClick.RemoveAllListeners();
                HidePopup((int)PopupId.GotoBattle2);

                Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Goto 2nd Battle Hidden");
                Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Finished");
                Singleton<FtueFlow>.Instance.CompletePart(FtueFlow.FtuePart.CardUpgrade);
            });
        };
    }

    /// <summary>
    /// Picks the entry point. If ConnyAndHyde is already above level 1, the upgrade is treated as
    /// done and the flow jumps to GotoBattle2. With no safes it goes straight to GotoCrew;
    /// otherwise it starts at ReceivedSafe.
    /// </summary>
    protected override void StartFtue()
    {
        Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.FTUE, "FTUE Card Upgrade: Started");
        if (Singleton<GameContext>.Instance.Player.cards["ConnyAndHyde"].level > 1)
        {
            ShowPopup((int)PopupId.GotoBattle2);
        }
        else if (Singleton<GameContext>.Instance.Player.safeController.safes.Count == 0)
        {
            var crewButton = GameObject.Find("CrewButton").GetComponent<Button>();
            crewButton.onClick.AddListener(delegate ()
            {
                menuButtons.snap.ChangePage((int)MenuButtons.MenuPages.Crew);
                HidePopup((int)PopupId.GotoCrew);
            });
            ShowPopup((int)PopupId.GotoCrew);
        }
        else
        {
            ShowPopup((int)PopupId.ReceivedSafe);
        }
    }

    /// <summary>
    /// Called every frame after launch, but this flow advances only through events, so it stays
    /// empty.
    /// </summary>
    protected override void FtueUpdate()
    {
        
    }

    /// <summary>
    /// Clears both safe hints while the loot window is open.
    /// </summary>
    void OnSafeLootPopupShown()
    {
        HidePopup((int)PopupId.ReceivedSafe);
        HidePopup((int)PopupId.OpenSafe);
    }

    /// <summary>
    /// Runs when the loot window hides. It clears the safe hints and detaches the safe and
    /// briefcase handlers, so reopening those panels later no longer brings back OpenSafe. Then it
    /// sends the player to GotoCrew.
    /// </summary>
    void OnSafeOpened()
    {
        HidePopup((int)PopupId.ReceivedSafe);
        HidePopup((int)PopupId.OpenSafe);

        briefcasePopup.OnPanelShown -= OnBriefcasePopupShown;
        briefcasePopup.OnPanelHide -= OnBriefcasePopupHid;

        safeLootPopup.GetComponent<ExPanel>().OnPanelShown -= OnSafeLootPopupShown;
        safeLootPopup.GetComponent<ExPanel>().OnPanelHide -= OnSafeOpened;

        var crewButton = GameObject.Find("CrewButton").GetComponent<Button>();
        crewButton.onClick.AddListener(delegate ()
        {
            HidePopup((int)PopupId.GotoCrew);
        });
        ShowPopup((int)PopupId.GotoCrew);
    }

    void OnBriefcasePopupShown()
    {
        HidePopup((int)PopupId.ReceivedSafe);
        HidePopup((int)PopupId.OpenSafe);
    }

    void OnBriefcasePopupHid()
    {
        // Closing the briefcase without opening the safe brings the OpenSafe hint back.
        ShowPopup((int)PopupId.OpenSafe);
    }

    /// <summary>
    /// Once card info is open, the hint switches to UpgradeCard and the level-up panel starts being
    /// watched.
    /// </summary>
    void OnUnitInfoPopupShown()
    {
        HidePopup((int)PopupId.OpenCardInfo);
        ShowPopup((int)PopupId.UpgradeCard);

        unitLevelUpPopup.OnPanelShown += OnUnitLevelUpPopupShown;
        unitLevelUpPopup.OnPanelHide += OnUnitLevelUpPopupHid;
    }

    /// <summary>
    /// Info closed without upgrading goes back to ClickOnCard, whose shown handler re-attaches the
    /// card slot listener, and with it these handlers.
    /// </summary>
    void OnUnitInfoPopupHid()
    {
        // Detaching both pairs here means the next card-slot tap attaches exactly one subscription
        // of each again.
        unitInfoPopup.OnPanelShown -= OnUnitInfoPopupShown;
        unitInfoPopup.OnPanelHide -= OnUnitInfoPopupHid;
        unitLevelUpPopup.OnPanelShown -= OnUnitLevelUpPopupShown;
        unitLevelUpPopup.OnPanelHide -= OnUnitLevelUpPopupHid;
        HidePopup((int)PopupId.UpgradeCard);
        ShowPopup((int)PopupId.ClickOnCard);
    }

    /// <summary>
    /// After the level-up panel appears, the unit info handlers are removed, so closing the info
    /// panel afterwards does not send the player back to ClickOnCard.
    /// </summary>
    void OnUnitLevelUpPopupShown()
    {
        HidePopup((int)PopupId.UpgradeCard);
        unitInfoPopup.OnPanelShown -= OnUnitInfoPopupShown;
        unitInfoPopup.OnPanelHide -= OnUnitInfoPopupHid;
    }

    /// <summary>
    /// Runs when the level-up panel closes. It detaches its own handlers, pops the popup stack,
    /// deselects the crew card and clears the slot's listeners, then shows the Return hint.
    /// </summary>
    void OnUnitLevelUpPopupHid()
    {
        unitLevelUpPopup.OnPanelShown -= OnUnitLevelUpPopupShown;
        unitLevelUpPopup.OnPanelHide -= OnUnitLevelUpPopupHid;

        PopupController.main.Pop();

        GameObject.Find("CrewPanel").GetComponent<CrewPanel>().Deselect();

        var cardSlot = GameObject.Find("BattleCrewSlot3");
        cardSlot.GetComponentInChildren<Button>().onClick.RemoveAllListeners();

        ShowPopup((int)PopupId.Return);
    }
}
