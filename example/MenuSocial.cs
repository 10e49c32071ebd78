/*
 * Adds the godfather, social and account popups to the menu canvas and hooks their buttons to the
 * godfather screen and the HUD. It needs MenuScene to have set UI.godfatherUI, created the Hud
 * child and created the Popups holder before it runs. Row templates such as log messages, goon
 * cards, goon stats and search results are built under the separate "SocialPrefabs" root and
 * stored in fields of the panels that copy them. At finds or creates each path step, and Texts
 * puts a Text at the end of every path it is given.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's meta and social parts: achievements, level-up, the godfather log and goons, user
/// search and profiles, friend invites, settings, name change and the exit, relogin and update
/// popups. Only the children their scripts look up; the rows they instantiate are kept under an
/// inactive root, as prefabs.
/// </summary>
public static class MenuSocial
{
    public static void Layout(GameObject canvas)
    {
        var prefabs = Scenes.Root("SocialPrefabs");
        var hud = canvas.transform.Find("Hud").gameObject;
        // This reads the godfather UI that MenuScene assigned earlier and throws if Layout has not
        // set it yet.
        var godfather = canvas.GetComponent<UI>().godfatherUI.gameObject;

        var achievements = Scenes.Child(canvas, "Achievements", false);
        Scenes.Child(achievements, "Content").AddComponent<RectTransform>();
        achievements.AddComponent<AchievementsController>();

        var levelUp = MenuScene.AddPopup(canvas, "LevelUpPopup", PopupType.LevelUp);
        Texts(levelUp, "LevelText");
        foreach (string stat in new[] { "StatsPanelHitpoints", "StatsPanelDamage" })
        {
            // Each stat adds four texts, so the loop makes eight. Shared path parts such as
            // MainTowerPanel/StatsGrid/StatsPanelHitpoints are created once by At and reused by
            // the later paths.
            Texts(levelUp, "MainTowerPanel/StatsGrid/" + stat + "/ValueText", "MainTowerPanel/StatsGrid/" + stat + "/ValueAddText",
                "TowerPanel/StatsGrid/" + stat + "/ValueText", "TowerPanel/StatsGrid/" + stat + "/ValueAddText");
        }
        levelUp.AddComponent<LevelUpPopup>();

        var log = MenuScene.AddPopup(canvas, "GodfatherLogPopup", PopupType.GodfatherLog);
        At(log, "Viewport/Content");
        // At finds the Viewport made on the line before, so Content and NoMessageText are siblings
        // inside it.
        Scenes.Child(At(log, "Viewport"), "NoMessageText", false);
        var logPopup = log.AddComponent<GodfatherLogPopup>();
        logPopup.logMessagePrefab = Scenes.Child(prefabs, "LogMessage");
        Texts(logPopup.logMessagePrefab, "Name", "LevelText", "Message");
        // The Yes and No answer buttons sit in a hidden group inside each log message.
        var answers = Scenes.Child(logPopup.logMessagePrefab, "Buttons", false);
        answers.AddComponent<RectTransform>();
        var logMessage = logPopup.logMessagePrefab.AddComponent<LogMessage>();
        Scenes.Button(answers, "No", logMessage.OnNo);
        Scenes.Button(answers, "Yes", logMessage.OnYes);
        Scenes.Button(logPopup.logMessagePrefab, "ProfileButton", logMessage.OnProfileButton);
        Scenes.Button(log, "CloseButton", logPopup.Close);
        Scenes.Button(godfather, "LogButton", () =>
        {
            // The popup is shown first and then filled by Setup.
            PopupController.main.Show(PopupType.GodfatherLog);
            logPopup.Setup();
        });

        // The godfather screen's tab that the godfather tutorial's glow (GlowAnimatorCreator) copies.
        Scenes.Button(At(godfather, "GodfatherBG/Godfather/Tabs"), "ButtonMyGF").gameObject.AddComponent<Image>();

        var goons = Scenes.Child(godfather, "GoonsPanel");
        var panel = goons.AddComponent<GoonsPanel>();
        var tabs = Scenes.Child(goons, "Buttons");
        // Only Stats and Goons get tab buttons, named "StatsTab" and "GoonsTab". Each switcher
        // carries its tab and handles its own button's clicks.
        foreach (GoonsPanel.GoonTabs tab in new[] { GoonsPanel.GoonTabs.Stats, GoonsPanel.GoonTabs.Goons })
        {
            var tabButton = Scenes.Button(tabs, tab + "Tab");
            var switcher = tabButton.gameObject.AddComponent<GFSwitcherElement>();
            switcher.tab = tab;
            tabButton.onClick.AddPersistentListener(switcher.OnClick);
        }
        At(goons, "GoonsGridPanel/GoonsGrid").AddComponent<LooseGridLayout>();
        At(goons, "StatsGridPanel/StatsGrid").AddComponent<LooseGridLayout>();
        Scenes.Text(Scenes.Button(goons, "SortBtn", () => panel.OnSort()).gameObject, "Text");
        Scenes.Child(goons, "GoonSelectionLayout", false).AddComponent<GoonSelectionLayout>();
        panel.goonPrefab = Scenes.Child(prefabs, "GoonCard");
        // These paths share UserPanel, which At creates once and then reuses for the other texts.
        Texts(panel.goonPrefab, "UserPanel/CashText", "UserPanel/ChipText", "UserPanel/NameText", "UserPanel/LevelText");
        At(panel.goonPrefab, "UserPanel/Gift");
        At(panel.goonPrefab, "UserPanel/UserImage").AddComponent<Image>();
        var goonCard = panel.goonPrefab.AddComponent<GoonCard>();
        panel.goonPrefab.AddComponent<Button>().onClick.AddPersistentListener(goonCard.OnClick);
        // The card and its AddNew child are separate buttons with separate handlers.
        At(panel.goonPrefab, "AddNew").AddComponent<Button>().onClick.AddPersistentListener(goonCard.OnAddNew);
        panel.statPrefab = Scenes.Child(prefabs, "GoonStat");
        Texts(panel.statPrefab, "Cash/Text", "Chip/Text", "Name", "Rep/Text", "LevelText", "TimeText");
        panel.statPrefab.AddComponent<GoonStat>();

        var search = MenuScene.AddPopup(canvas, "SearchUserPopup", PopupType.SearchUser);
        Texts(search, "TitleText", "YourIDText");
        At(search, "Viewport/Content");
        var searchPopup = search.AddComponent<SearchUserPopup>();
        Scenes.Button(search, "SearchButton", searchPopup.OnSearch);
        // Show's result is used directly to reach the search popup and set its target.
        Scenes.Button(godfather, "SearchButton", () => PopupController.main.Show(PopupType.SearchUser).GetComponent<SearchUserPopup>().SetSearchTarget());
        searchPopup.result = Scenes.Child(prefabs, "SearchResult");
        Texts(searchPopup.result, "NameText", "RepText", "XpIcon/XpText");
        Scenes.Child(searchPopup.result, "BG").AddComponent<Image>();
        // Clicking a search result row opens its profile through SearchResult.
        searchPopup.result.AddComponent<Button>().onClick.AddPersistentListener(searchPopup.result.AddComponent<SearchResult>().OnProfileClick);

        var profile = MenuScene.AddPopup(canvas, "ProfilePopup", PopupType.Profile);
        Texts(profile, "NameText", "LevelText", "RepText");
        profile.AddComponent<PlayerProfile>();

        var tax = MenuScene.AddPopup(canvas, "UnclaimedCashTaxPopup", PopupType.UnclaimedCashTax);
        Texts(tax, "NameText", "AmountText");
        Scenes.Child(tax, "IconImageCash");
        Scenes.Child(tax, "IconImageChips");
        Scenes.Button(tax, "ClaimButton", tax.AddComponent<UnclaimedCashTaxPopup>().OnClaim);

        // Like the exit, relogin and update popups below, this one is hidden directly under the
        // canvas and gets no PopupType.
        var inviteReward = Scenes.Child(canvas, "FriendInviteRewardPopup", false);
        Scenes.Text(inviteReward, "Message");
        var friends = Scenes.Child(godfather, "Friends");
        Scenes.Button(friends, "InviteButton", friends.AddComponent<FriendsInvite>().SendFriendInvites);
        friends.AddComponent<FriendsInviteInstallCheck>();

        var settings = MenuScene.AddPopup(canvas, "SettingsPopup", PopupType.Settings);
        var settingsPopup = settings.AddComponent<SettingsPopup>();
        // The on and off buttons for music share one handler, as do the SFX buttons, while
        // Facebook login and logout have separate handlers.
        Scenes.Button(settings, "MusicOnBtn", settingsPopup.OnMusicClick);
        Scenes.Button(settings, "MusicOffBtn", settingsPopup.OnMusicClick);
        Scenes.Button(settings, "SFXOnBtn", settingsPopup.OnSoundsClick);
        Scenes.Button(settings, "SFXOffBtn", settingsPopup.OnSoundsClick);
        Scenes.Button(settings, "FacebookOnBtn", settingsPopup.OnFacebookLoginClick);
        Scenes.Button(settings, "FacebookOffBtn", settingsPopup.OnFacebookLogoutClick);
        // This closes through the Popup component that AddPopup put on the settings object.
        Scenes.Button(settings, "CloseButton", () => settings.GetComponent<Popup>().Pop());
        Scenes.Button(hud, "SettingsButton", () => PopupController.main.Show(PopupType.Settings));

        // The input field hands its text to NameChange.SetName as the player types (the host's part).
        var nameChange = MenuScene.AddPopup(canvas, "NameChangePopup", PopupType.NameChange);
        Scenes.Child(nameChange, "InputField").AddComponent<InputField>();
        Scenes.Button(nameChange, "ConfirmButton", nameChange.AddComponent<NameChange>().OnConfirm);
        Scenes.Button(hud, "NameButton", () => PopupController.main.Show(PopupType.NameChange));

        var exit = Scenes.Child(canvas, "ExitPopup", false);
        Scenes.Button(exit, "ExitButton", exit.AddComponent<ExitPopup>().OnExit);
        var relogin = Scenes.Child(canvas, "ForceReloginPopup", false);
        Scenes.Button(relogin, "Button", relogin.AddComponent<ForceReloginPopup>().OnButtonClick);
        var update = Scenes.Child(canvas, "ForceUpdatePopup", false);
        Scenes.Button(update, "Button", update.AddComponent<ForceUpdatePopup>().OnButtonClick);
    }

    /// <summary>
    /// The object at a path under parent, made along the way where missing.
    /// </summary>
    static GameObject At(GameObject parent, string path)
    {
        // Each step looks for a direct child and creates it when it is missing. parent moves down
        // one level per segment, and the last one is returned.
        foreach (string name in path.Split('/'))
        {
            Transform child = parent.transform.Find(name);
            parent = child != null ? child.gameObject : Scenes.Child(parent, name);
        }
        return parent;
    }

    /// <summary>
    /// Each path is resolved with At, so missing parents along it are created before the Text goes
    /// on its last object.
    /// </summary>
    static void Texts(GameObject parent, params string[] paths)
    {
        foreach (string path in paths)
        {
            At(parent, path).AddComponent<Text>();
        }
    }
}
