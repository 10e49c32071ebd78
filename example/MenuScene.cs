/*
 * Builds the menu canvas in code and collects the HUD texts, spinner, battle buttons and godfather
 * screen on its UI component. The page loop names each page after its MenuPages value so that
 * later lookups by name can find it. MenuShops, MenuSocial and MenuSlotsCrew then read the UI
 * component, the Pages/Content tree and the Popups holder that this method made. Activating the
 * canvas comes last.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The menu's base: the canvas with its HUD, the pages under the ScrollSnap with the tab bar, the
/// battle buttons and "Popups". The area files add their parts before the canvas wakes.
/// </summary>
public static class MenuScene
{
    public static void Layout()
    {
        var canvas = Scenes.Root("Canvas");
        canvas.AddComponent<RectTransform>();
        var ui = canvas.AddComponent<UI>();

        var hud = Scenes.Child(canvas, "Hud");
        ui.nameText = Scenes.Text(hud, "NameText");
        ui.levelText = Scenes.Text(hud, "LevelText");
        ui.cashText = Scenes.Text(hud, "CashText");
        ui.spinner = Scenes.Child(canvas, "Spinner", false);
        ui.searchingForMatchPopup = Scenes.Child(canvas, "SearchingForMatchPopup", false);
        // Its exit clip ends in the DisablePopup event, which the host calls.
        var searching = ui.searchingForMatchPopup.AddComponent<SearchingOpponents>();
        ui.searchingForMatchPopup.AddComponent<Animator>();
        // The handler only stops the search and starts the exit clip; it does not hide the popup
        // itself.
        Scenes.Button(ui.searchingForMatchPopup, "CancelButton", () => { searching.CancelSearch(); searching.PlayExitAnimation(); });

        ui.mainMenu = Scenes.Child(canvas, "MainMenu");
        var pages = Scenes.Child(ui.mainMenu, "Pages");
        var scroll = pages.AddComponent<ScrollRectEx>();
        var content = Scenes.Child(pages, "Content");
        scroll.content = content.AddComponent<RectTransform>();
        var snap = pages.AddComponent<ScrollSnap>();
        // The enum value cast to int is the page index, the same number each tab button passes to
        // ChangePage.
        snap.StartingPage = (int)MenuButtons.MenuPages.Battle;
        pages.AddComponent<MenuHider>();

        var tabs = Scenes.Child(canvas, "HudBottomLayout");
        var menuButtons = tabs.AddComponent<MenuButtons>();
        menuButtons.snap = snap;
        // This makes one page and one tab button per MenuPages value, in enum order. A value named
        // Shop, for example, gives the page "Shop" under Content and the button "ShopButton" on
        // the tab bar.
        foreach (MenuButtons.MenuPages page in Enum.GetValues(typeof(MenuButtons.MenuPages)))
        {
            var pageObject = Scenes.Child(content, page.ToString());
            pageObject.AddComponent<CanvasGroup>();
            if (page == MenuButtons.MenuPages.Battle)
            {
                Scenes.Child(pageObject, "ParticlesDust");
                pageObject.AddComponent<MenuBattleContent>();
            }
            else if (page == MenuButtons.MenuPages.Slots)
            {
                pageObject.AddComponent<MenuSlotsContent>();
            }
            else
            {
                pageObject.AddComponent<MenuContent>();
            }
            // This is copied to a local so that each button's lambda keeps its own page number.
            int index = (int)page;
            Scenes.Button(tabs, page + "Button", () => menuButtons.ChangePage(index)).gameObject.AddComponent<Animator>();
        }

        // The lookup is by name, so it depends on the loop having made a page called Battle. The
        // Crew and Clans lookups rely on the same, and a missing page would throw on .gameObject.
        var battle = content.transform.Find("Battle").gameObject;
        Scenes.Button(Scenes.Child(battle, "Arena"), "Online", () => ui.OnBattleButton((int)MatchController.GameType.Versus));
        ui.coopButton = Scenes.Button(battle, "CoopButton", () => ui.OnBattleButton((int)MatchController.GameType.Coop));
        ui.deathmatchButton = Scenes.Button(battle, "DeathmatchButton", () => ui.OnBattleButton((int)MatchController.GameType.Deathmatch));
        Scenes.Child(content.transform.Find("Crew").gameObject, "CrewPanel");

        var godfather = Scenes.Child(content.transform.Find("Clans").gameObject, "GodfatherUI");
        ui.godfatherUI = godfather.AddComponent<GodfatherUI>();
        ui.godfatherUI.notificationsBadge = Scenes.Child(godfather, "NotificationsBadge", false);
        ui.godfatherUI.notificationsCountText = Scenes.Text(godfather, "NotificationsCountText");

        var popups = Scenes.Child(canvas, "Popups");
        popups.AddComponent<PopupController>();
        var generic = AddPopup(canvas, "GenericPopup", PopupType.Generic);
        Scenes.Text(generic, "TitleText");
        Scenes.Text(generic, "DescriptionText");
        Scenes.Text(Scenes.Button(generic, "PrimaryButton", () => PopupController.main.Pop()).gameObject, "PrimaryText");
        generic.AddComponent<GenericPopup>();

        // These need what is built above. MenuShops must run before MenuSlotsCrew, because
        // MenuSlotsCrew renames the Slots page that MenuShops looks up by its first name.
        MenuSocial.Layout(canvas);
        MenuShops.Layout(canvas);
        MenuSlotsCrew.Layout(canvas);
        // The canvas is switched on only after every area has added its parts, so the scripts find
        // their children when they wake.
        canvas.SetActive(true);
    }

    /// <summary>
    /// A hidden popup under "Popups"; PopupController finds it by its type when the canvas wakes.
    /// </summary>
    public static GameObject AddPopup(GameObject canvas, string name, PopupType type)
    {
        // Popups is found as a direct child of the canvas, so this works only after Layout has
        // created it. Before that, Find returns null and .gameObject throws.
        var popup = Scenes.Child(canvas.transform.Find("Popups").gameObject, name, false);
        popup.AddComponent<Popup>().type = type;
        return popup;
    }
}
