/*
 * Adds the crew page, the unit popups, the slot machine and the debug parts to the menu canvas. It
 * reuses the Prefabs and Windows holders that MenuShops already created, through its own
 * find-or-create Node. Templates for cards, stat rows and the selection layout are built under
 * Prefabs and stored in fields of CrewPanel and the popups. The slot machine's reels, lines and
 * reward popup are generated from the RewardType enum and fixed counts. It must run after
 * MenuScene has made the "Crew/CrewPanel" child and after MenuShops has used the Slots page under
 * its first name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's slot machine, crew and card popups, the tab pages' parts and the debug panel: only
/// what their scripts look up.
/// </summary>
public static class MenuSlotsCrew
{
    public static void Layout(GameObject canvas)
    {
        var ui = canvas.GetComponent<UI>();
        var pages = canvas.transform.FindDeepChild("Pages/Content");
        // Prefabs the scene links to: templates under a hidden holder, so their copies are active.
        var prefabs = Node(canvas, "Prefabs");
        prefabs.SetActive(false);
        // Cutscenes is created under the shared Windows holder and hidden.
        Node(canvas, "Windows/Cutscenes").SetActive(false);

        // The crew page: the battle deck's slots and the crew list.
        var crew = pages.Find("Crew/CrewPanel").gameObject;
        var crewPanel = crew.AddComponent<CrewPanel>();
        ui.CrewPanel = crewPanel;
        // This creates eight deck slots, BattleCrewSlot1 to BattleCrewSlot8.
        for (int i = 1; i <= 8; i++)
        {
            Node(crew, "Deck/BattleCrewSlot" + i);
        }
        Node(crew, "CrewBG/Crew").AddComponent<ScrollRectEx>();
        Node(crew, "CrewBG/Crew/CrewCards");
        crewPanel.unlockedCardPrefab = CardTile(prefabs, "CrewCard");
        var locked = Scenes.Child(prefabs, "LockedCrewCard");
        locked.AddComponent<Animator>();
        var lockedButton = locked.AddComponent<Button>();
        Scenes.Child(locked, "UnitImage").AddComponent<Image>();
        Scenes.Text(locked, "LevelText");
        // The persistent listener passes true to OnSelected on each tap of a locked card.
        lockedButton.onClick.AddPersistentListener(locked.AddComponent<LockedCardInfo>().OnSelected, true);
        crewPanel.lockedCardPrefab = locked;
        var selection = Scenes.Child(prefabs, "SelectionLayout");
        var selectionLayout = selection.AddComponent<SelectionLayout>();
        // The popup keeps UseButton as a GameObject, while InfoButton is only wired.
        selectionLayout.useBtn = Scenes.Button(selection, "UseButton", selectionLayout.OnUse).gameObject;
        Scenes.Button(selection, "InfoButton", selectionLayout.OnInfo);
        crewPanel.selectionLayoutPrefab = selection;

        // The card popups: unit info with its upgrade, locked unit info and the level-up.
        var info = MenuScene.AddPopup(canvas, "UnitInfoPopup", PopupType.UnitInfo);
        var crewInfo = info.AddComponent<CrewInfoPopup>();
        UnitTexts(info, "RarityValueText", "TypeValueText", "SummonCostText");
        Scenes.Text(Scenes.Button(info, "UpgradeButton", crewInfo.OnUpgrade).gameObject, "PrimaryText");
        // The locked unit popup below shares this same stat row template.
        crewInfo.statPrefab = StatRow(prefabs, "StatRow");

        var lockedInfo = MenuScene.AddPopup(canvas, "LockedUnitInfoPopup", PopupType.LockedUnitInfo);
        var lockedPopup = lockedInfo.AddComponent<LockedCrewInfoPopup>();
        UnitTexts(lockedInfo, "UnlockText", "RarityValueText", "TypeValueText", "SummonCostText");
        Scenes.Child(lockedInfo, "ImageBackground").AddComponent<Image>();
        Scenes.Child(lockedInfo, "RarityPanel").AddComponent<Image>();
        Scenes.Button(lockedInfo, "CloseButton", lockedPopup.Close);
        lockedPopup.statPrefab = crewInfo.statPrefab;

        var levelUp = MenuScene.AddPopup(canvas, "UnitLevelUp", PopupType.UnitLevelUp);
        CardTile(levelUp, "UnlockedCrewCard");
        Scenes.Text(levelUp, "TitleText");
        Scenes.Child(levelUp, "StatsGrid");
        Scenes.Child(levelUp, "UnitPlaceholder");
        Scenes.Child(levelUp, "UnitShadow").AddComponent<Image>();
        var levelUpStat = StatRow(prefabs, "LevelUpStatRow");
        levelUpStat.AddComponent<Animator>();
        levelUpStat.AddComponent<UnitLevelUpStat>();
        levelUp.AddComponent<UnitLevelUpPopup>().statPrefab = levelUpStat;
        Scenes.Button(levelUp, "CloseButton", () => PopupController.main.Pop());

        // The slots page. The machine is the "Slots" object the tab bar and the green chips
        // screen look up, so the page holding it goes by another name.
        var slotsPage = pages.Find("Slots").gameObject;
        // The page is renamed first, so the machine created next is the only object named "Slots"
        // on this page.
        slotsPage.name = "SlotsPage";
        var machine = Scenes.Child(slotsPage, "Slots");
        var slots = machine.AddComponent<Slots5Reels>();
        var provider = machine.AddComponent<SlotsRewardProvider5Reels>();
        Node(machine, "Box/Frame/Lights").AddComponent<Animator>();
        Scenes.Button(Node(machine, "Box/Buttons"), "SpinButton", slots.OnSpin).gameObject.AddComponent<Animator>();
        // There is one sprite per RewardType value, each 80 by 50 with no texture. The same array
        // serves as both the sharp and the blurred symbols of every reel.
        int numSymbols = Enum.GetValues(typeof(SlotsRewardProvider.RewardType)).Length;
        var symbols = new Sprite[numSymbols];
        for (int i = 0; i < numSymbols; i++)
        {
            symbols[i] = Sprite.Create(null, new Rect(0, 0, 80, 50), Vector2.zero);
        }
        // This builds five reels of five items each. An item's height comes from the new reel's
        // own topPosition and itemDistance: if those were 100 and 50, rows 0 to 4 would sit at
        // 100, 50, 0, -50 and -100.
        for (int i = 0; i < 5; i++)
        {
            var reelObject = Node(machine, "Box/Reels/Reel" + i);
            var reel = reelObject.AddComponent<SlotReel>();
            reel.objects = reel.blurredObjects = symbols;
            for (int row = 0; row < 5; row++)
            {
                var item = Scenes.Child(reelObject, "Item" + row);
                item.AddComponent<RectTransform>().localPosition = new Vector3(0, reel.topPosition - row * reel.itemDistance, 0);
                item.AddComponent<Image>();
                item.AddComponent<Animator>();
            }
        }
        // Three straight pay lines at the heights of the top, middle and bottom rows.
        for (int i = 0; i < 3; i++)
        {
            var line = Node(machine, "Box/Lines/Line" + i);
            Scenes.Child(Scenes.Child(line, "LineObjects"), "Segment").AddComponent<SkewImage>();
            var number = Scenes.Child(line, "NumberColorMask");
            number.AddComponent<RectTransform>().anchoredPosition = new Vector2(0, 55 - 55 * i);
            number.AddComponent<Image>();
            line.AddComponent<SlotLine>();
            var mark = Scenes.Child(Node(machine, "Box/Marks"), "WinningLineMark" + i, false);
            mark.AddComponent<RectTransform>();
            var lineMark = mark.AddComponent<WinningLineMark>();
            lineMark.amountLabel = Scenes.Text(mark, "AmountText").gameObject;
            lineMark.multiplierLabel = Scenes.Text(mark, "MultiplierText").gameObject;
        }
        var summary = Scenes.Child(machine, "WinSummary");
        summary.AddComponent<WinSummary>();
        summary.AddComponent<SlotsWinAnimation>();
        // The summary gets one child per RewardType name, so adding a reward type adds a child
        // here too.
        foreach (string type in Enum.GetNames(typeof(SlotsRewardProvider.RewardType)))
        {
            Scenes.Child(summary, type);
        }
        var rewardPopup = Scenes.Child(summary, "RewardPopup", false);
        var content = Scenes.Child(rewardPopup, "Content");
        content.AddComponent<RectTransform>();
        // Cash, Chips and GoldenChips start hidden, and each has an Amount text that counts up.
        foreach (string name in new[] { "Cash", "Chips", "GoldenChips" })
        {
            Scenes.Text(Scenes.Child(content, name, false), "Amount").gameObject.AddComponent<TextIncrementer>();
        }
        // The single card and the Cards group, with its first and second cards, all share
        // RewardCard's layout.
        RewardCard(Scenes.Child(content, "Card", false));
        var cards = Scenes.Child(content, "Cards", false);
        RewardCard(Scenes.Child(cards, "Cards1st"));
        RewardCard(Scenes.Child(cards, "Cards2nd"));
        Scenes.Child(Scenes.Child(content, "Safe", false), "Safe Icon").AddComponent<Image>();
        Scenes.Button(rewardPopup, "CloseButton", rewardPopup.AddComponent<RewardPopup>().OnClose);

        // The debug panel and keys, in debug builds only; the G key toggles GodFatherTest.
        Scenes.Child(canvas, "GodFatherTest", false);
        if (Debug.isDebugBuild)
        {
            Scenes.Child(Scenes.Child(canvas, "EntryCanvas"), "FPS", false);
            Scenes.Child(canvas, "MenuDebugPanel").AddComponent<MenuDebugPanel>();
            Scenes.Child(canvas, "DebugKeys").AddComponent<DebugKeys>();
        }
    }

    /// <summary>
    /// Finds or makes the object at the path, so parts other areas lay out too are shared.
    /// </summary>
    static GameObject Node(GameObject root, string path)
    {
        Transform t = root.transform;
        foreach (string name in path.Split('/'))
        {
            // Each segment is reused when it exists as a direct child, and created otherwise.
            t = t.Find(name) ?? Scenes.Child(t.gameObject, name).transform;
        }
        return t.gameObject;
    }

    /// <summary>
    /// Every unit popup gets a title, a description, an image and a stats grid, plus a text for
    /// each extra name given.
    /// </summary>
    static void UnitTexts(GameObject popup, params string[] names)
    {
        Scenes.Text(popup, "TitleText");
        Scenes.Text(popup, "DescriptionText");
        foreach (string name in names)
        {
            Scenes.Text(popup, name);
        }
        Scenes.Child(popup, "UnitImage").AddComponent<Image>();
        Scenes.Child(popup, "StatsGrid");
    }

    /// <summary>
    /// This returns the row so that callers can add their own components, as the level-up row does.
    /// </summary>
    static GameObject StatRow(GameObject parent, string name)
    {
        var row = Scenes.Child(parent, name);
        foreach (string text in new[] { "NameText", "ValueText", "ValueAddText" })
        {
            Scenes.Text(row, text);
        }
        Scenes.Child(row, "Icon").AddComponent<Image>();
        return row;
    }

    /// <summary>
    /// The amount counts up through TextIncrementer, and the multiplier stays a plain text.
    /// </summary>
    static void RewardCard(GameObject card)
    {
        Scenes.Child(card, "Background").AddComponent<Image>();
        Scenes.Text(card, "Amount").gameObject.AddComponent<TextIncrementer>();
        Scenes.Text(card, "Multiplier");
        Scenes.Child(card, "UnitImage").AddComponent<Image>();
    }

    /// <summary>
    /// A crew card tile as CardInfo draws it; tapping it selects it.
    /// </summary>
    static GameObject CardTile(GameObject parent, string name)
    {
        // Unlike the shop's tile, this one is a Button whose persistent listener calls
        // CardInfo.OnSelected with true. Its XpSlider holds a card count, an upgrade icon and a
        // fill area.
        var tile = Scenes.Child(parent, name);
        tile.AddComponent<Animator>();
        var button = tile.AddComponent<Button>();
        Scenes.Child(tile, "UnitImage").AddComponent<Image>();
        Scenes.Child(tile, "PaperBackground").AddComponent<Image>();
        Scenes.Text(tile, "LevelTxt");
        Scenes.Text(tile, "Cost");
        var slider = Scenes.Child(tile, "XpSlider");
        slider.AddComponent<Slider>();
        Scenes.Text(slider, "CardCount");
        Scenes.Child(slider, "UpgradeIcon");
        Scenes.Child(slider, "Fill Area");
        button.onClick.AddPersistentListener(tile.AddComponent<CardInfo>().OnSelected, true);
        return tile;
    }
}
