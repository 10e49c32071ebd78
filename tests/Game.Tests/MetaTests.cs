/*
 * Drives the game's meta features end to end through its menus against an in-process GameServer:
 * each test starts the client on its own temporary device folder, acts through button clicks or
 * direct calls, lets Unity time pass with UnityHost.Run, and then checks popup text, saved chips
 * or the server's records. Start can be called again in the middle of a test; it restarts on the
 * same device, and that is how the tests check what survives a restart. Chip counts are always
 * read back from the saved player state rather than from memory. The FakeFacebook statics are
 * reset in the constructor so that one test's Facebook login or friends never reach another test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Achievements, level-up, godfather, goons, search, friends and name change, through the example's
/// menu layout and the game-server stand-in.
/// </summary>
public class MetaTests
{
    /// <summary>
    /// Each test runs on a fresh instance, so every test gets its own server with its own users and
    /// notifications.
    /// </summary>
    readonly GameServer server = new GameServer();
    /// <summary>
    /// The random folder name keeps each test's saved state apart from other tests. The path stays
    /// the same across Start calls within one test, so a restart sees what was saved before it.
    /// </summary>
    readonly string device = Path.Combine(Path.GetTempPath(), "MetaTests", Path.GetRandomFileName());

    public MetaTests()
    {
        // These statics outlive the instance, so they are cleared to mean not logged in and no
        // friends unless a test sets them.
        FakeFacebook.userId = null;
        FakeFacebook.friendIds = new List<string>();
        FakeFacebook.friendsUsingAppIds = new List<string>();
    }

    /// <summary>
    /// Starts (or restarts) the game on this test's device and runs until the menu is up and the
    /// server's answers are in.
    /// </summary>
    string Start()
    {
        Host.StartToMenu(server, device);
        // Lets the menu come up and the server's replies arrive before the credentials are read.
        // The returned userid is what the tests use as "me" on the server.
        UnityHost.Run(0.5f, 0.1f);
        return GameContext.Instance.Network.GetCredentials().userid;
    }

    static int SavedChips()
    {
        // Saves first so that the reading includes changes still only in memory, such as a reward
        // that was just paid. The "chips" number is then cast to an int.
        GameContext.Instance.Player.SaveState();
        return (int)new JSONObject(PlayerPrefs.GetString("player"))["chips"].n;
    }

    static GameObject Popup(PopupType type)
    {
        return PopupController.main.GetFirstPopup(type).gameObject;
    }

    static string Text(GameObject parent, string path)
    {
        return parent.transform.FindDeepChild(path).GetComponent<Text>().text;
    }

    static void Click(GameObject parent, string path)
    {
        Click(parent.transform.FindDeepChild(path));
    }

    static void Click(Component target)
    {
        // The click handler runs directly rather than through pointer input. The short run
        // afterwards lets any server round trip or delayed UI the click started finish before the
        // caller asserts.
        target.GetComponent<Button>().onClick.Invoke();
        UnityHost.Run(0.3f, 0.1f);
    }

    [Fact]
    public void MatchWinCompletesATierWhosePopupPaysOnceEvenAfterARestart()
    {
        string me = Start();
        int chips = SavedChips();
        GameContext.Instance.Player.ReceiveRewardsFromMatch(WonMatch(me));
        var popup = Object.FindObjectOfType<AchievementPopup>();
        Assert.Equal("Soldier", Text(popup.gameObject, "Title"));
        // The tier's popup is up, but its chips are not yet paid.
        Assert.Equal(chips, SavedChips());

        // Closing the popup is what pays the tier: 5 chips.
        popup.gameObject.SetActive(false);
        Assert.Equal(chips + 5, SavedChips());
        // SilentReward followed by a restart must not pay the same tier again, so the total stays
        // at chips + 5.
        ViceAchievements.Instance.SilentReward();
        Start();
        Assert.Equal(chips + 5, SavedChips());

        var screen = GameObject.Find("Canvas").transform.Find("Achievements").gameObject;
        var rows = screen.transform.Find("Content");
        // A stray child is placed under Content before the screen is shown. The row count matches
        // the number of achievements only if showing the screen leaves exactly one row per
        // achievement.
        new GameObject("SceneRow").transform.SetParent(rows, false);
        screen.SetActive(true);
        Assert.Equal(ViceAchievements.Instance.achievements.Length, rows.childCount);
        // The first achievement shows one win of its ten.
        Assert.Equal("1/10", Text(rows.GetChild(0).gameObject, "ProgressText"));
    }

    [Fact]
    public void AFailingAchievementPopupLeavesTheMatchRewardsInPlaceAndTheTierIsPaidAtTheNextStart()
    {
        string me = Start();
        string resources = Resources.folderPath;
        // Pointing resource loading at the empty device folder makes the loads during the reward
        // fail, and this is how the achievement popup is made to fail. The match rewards must
        // still come back non-null.
        Resources.folderPath = device;
        try
        {
            Assert.NotNull(GameContext.Instance.Player.ReceiveRewardsFromMatch(WonMatch(me)));
        }
        finally
        {
            // Restored in finally because folderPath is static and the other tests rely on it.
            Resources.folderPath = resources;
        }
        // The win is still counted toward the first achievement even though its popup failed.
        Assert.Equal(1, ViceAchievements.Instance.achievements[0].skulls);
        int chips = SavedChips();
        Start();
        // The tier left unpaid by the failed popup is paid once at the next start: +5 chips.
        Assert.Equal(chips + 5, SavedChips());
    }

    /// <summary>
    /// Builds the compressed match payload that ReceiveRewardsFromMatch reads: a one-player list
    /// holding me, the Player0Won result and a skulls list of [0]. It is compressed and placed
    /// under "data".
    /// </summary>
    static JSONObject WonMatch(string me)
    {
        var match = new JSONObject();
        match.AddField("players", new List<string> { me }.FromEnumerable(null));
        match.AddField("result", (int)MatchController.GameResult.Player0Won);
        match.AddField("skulls", new List<int> { 0 }.FromEnumerable(n => new JSONObject(n)));
        var data = new JSONObject();
        data.AddField("data", NetworkUtils.Compress(match.ToString()));
        return data;
    }

    [Fact]
    public void LevelUpShowsItsPopup()
    {
        Start();
        // 20 xp is enough for one level-up. The popup first shows the old level "1", and
        // OnLevelEvent moves it to "2".
        GameContext.Instance.Player.AddXp(20);

        var popup = Popup(PopupType.LevelUp);
        Assert.True(popup.activeSelf);
        Assert.Equal("1", Text(popup, "LevelText"));
        popup.GetComponent<LevelUpPopup>().OnLevelEvent();
        Assert.Equal("2", Text(popup, "LevelText"));
    }

    [Fact]
    public void UnclaimedGodfatherTaxAndChipGiftShowAndArePaid()
    {
        string me = Start();
        string goon = server.AddUser("Bruno");
        // Bruno is made my goon on the server and owes me 40 cash as gang tax. The restart lets
        // the pending tax be fetched as the game starts.
        server.users[goon].godfather = me;
        var tax = new JSONObject();
        tax.AddField("cash", 40);
        server.Notify(me, "GangTax", goon, tax);
        Start();

        var popup = Popup(PopupType.UnclaimedCashTax);
        Assert.True(popup.activeSelf);
        Assert.Equal("40", Text(popup, "AmountText"));
        Click(popup, "ClaimButton");
        // The assertion expects a fresh player's 100 cash plus the 40 that was claimed.
        Assert.Equal(140, GameContext.Instance.Player.GetCash());
        Assert.False(popup.activeSelf);

        var gift = new JSONObject();
        gift.AddField("chips", 4);
        gift.AddField("name", "Don");
        server.Notify(me, "GangTax", server.AddUser("Don"), gift);
        int chips = SavedChips();
        // A second notification, a 4-chip gift from Don, is picked up by refetching the gang info
        // without a restart. The same popup object shows it and pays it.
        GameContext.Instance.Network.gfNetwork.GetGangInfo(null);
        UnityHost.Run(0.3f, 0.1f);
        Assert.Equal("Don", Text(popup, "NameText"));
        Click(popup, "ClaimButton");
        Assert.Equal(chips + 4, SavedChips());
    }

    [Fact]
    public void GodfatherLogListsARequestWithItsNameAndAcceptingJoinsTheGang()
    {
        string me = Start();
        string goon = server.AddUser("Sal");
        server.RequestGang(goon, me);
        // Refetching picks up Sal's pending request, and the godfather badge then counts 1.
        GameContext.Instance.Network.gfNetwork.GetGangInfo(null);
        UnityHost.Run(0.3f, 0.1f);
        Assert.Equal("1", GameContext.Instance.ui.godfatherUI.notificationsCountText.text);

        Click(GameContext.Instance.ui.godfatherUI.gameObject, "LogButton");
        var log = Popup(PopupType.GodfatherLog);
        var message = log.GetComponentInChildren<LogMessage>();
        Assert.Equal("Sal", message.nameText.text);
        Click(message.gameObject, "ProfileButton");
        Assert.Equal("Sal", Text(Popup(PopupType.Profile), "NameText"));
        // Accepting is recorded on both sides: the server makes me Sal's godfather, and the local
        // gang holds exactly Sal.
        Click(message.gameObject, "Yes");
        Click(log, "CloseButton");
        Assert.False(log.activeSelf);
        Assert.Equal(me, server.users[goon].godfather);
        Assert.Equal(new[] { goon }, GameContext.Instance.Player.gf.gangIds);
    }

    [Fact]
    public void GoonsPanelIsFilledFromTheGangSortedAndTapped()
    {
        string me = Start();
        foreach (string name in new[] { "Tony", "Al" })
        {
            // The second argument to AddUser is the level, as the search test's profile shows.
            // Both goons here are level 3.
            server.users[server.AddUser(name, 3)].godfather = me;
        }
        var gift = new JSONObject();
        gift.AddField("chips", 3);
        // Only Tony has unclaimed tax (3 chips), so tapping his card should open the tax popup
        // instead of a profile.
        server.Notify(me, "GangTax", server.users.Values.First(user => user.name == "Tony").userid, gift);
        GameContext.Instance.Network.gfNetwork.GetGangInfo(null);
        UnityHost.Run(0.5f, 0.1f);

        var panel = Object.FindObjectOfType<GoonsPanel>();
        var cards = panel.GetComponentsInChildren<GoonCard>();
        // Before sorting, the cards follow gang order. The third card is an empty slot, and
        // looking up an id that is not in the gang gives null.
        Assert.Equal(new[] { "Tony", "Al" }, cards.Take(2).Select(card => card.GetGoon().name));
        Assert.Null(cards[2].GetGoon());
        Assert.Null(panel.GetGoonCard("nobody"));
        Click(panel.gameObject, "SortBtn");
        Assert.Equal("Al", panel.GetComponentsInChildren<GoonCard>()[0].GetGoon().name);
        var stats = panel.transform.FindDeepChild("StatsGrid").GetComponentsInChildren<GoonStat>(true);
        Assert.Equal("Al", Text(stats[0].gameObject, "Name"));
        // The stats grid shows a goon's time as a single digit followed by "s".
        Assert.Matches("^[0-9]s$", Text(stats[1].gameObject, "TimeText"));

        // Cached player states are emptied before the cards are tapped.
        GameContext.Instance.Network.playerStates.Clear();
        // cards was captured before the sort and holds the same components, so cards[0] is still
        // Tony's card even though Al is now shown first.
        Click(cards[0]);
        var tax = Popup(PopupType.UnclaimedCashTax);
        Assert.Equal("3", Text(tax, "AmountText"));
        Assert.Equal("Tony", Text(tax, "NameText"));
        Click(cards[1]);
        Assert.Equal("Al", Text(Popup(PopupType.Profile), "NameText"));
        // The empty slot's AddNew button opens the goon search.
        Click(cards[2].gameObject, "AddNew");
        Assert.Equal("Search for goons", Text(Popup(PopupType.SearchUser), "TitleText"));
    }

    [Fact]
    public void SearchListsMatchingUsersAndOpensAProfile()
    {
        Start();
        // Level 7 is what the profile should show.
        server.AddUser("Vincenzo", 7, 300);
        var godfather = GameContext.Instance.ui.godfatherUI.gameObject;
        Click(godfather, "SearchButton");
        var search = Popup(PopupType.SearchUser);

        // Two characters are refused with a generic popup. Three characters, in lower case, find
        // the single user Vincenzo.
        search.GetComponent<SearchUserPopup>().SetText("vi");
        Click(search, "SearchButton");
        Assert.Equal("Search text should be at least 3 characters", Text(Popup(PopupType.Generic), "DescriptionText"));

        search.GetComponent<SearchUserPopup>().SetText("vin");
        Click(search, "SearchButton");
        var results = search.GetComponentsInChildren<SearchResult>();
        Assert.Single(results);
        Click(results[0]);
        var profile = Popup(PopupType.Profile);
        Assert.Equal("Vincenzo", Text(profile, "NameText"));
        Assert.Equal("7", Text(profile, "LevelText"));
    }

    [Fact]
    public void InviteAndInstallCheckPayChipsThatSurviveARestart()
    {
        Start();
        int chips = SavedChips();
        // Setting a Facebook user id makes the fake SDK act as logged in, with two friends who can
        // be invited.
        FakeFacebook.userId = "fb-me";
        FakeFacebook.friendIds = new List<string> { "fb-1", "fb-2" };
        Click(GameContext.Instance.ui.godfatherUI.gameObject, "InviteButton");
        Assert.True(GameObject.Find("FriendInviteRewardPopup").activeSelf);

        FakeFacebook.friendsUsingAppIds = new List<string> { "fb-2" };
        Start();
        // The expected total is 2 chips for inviting the two friends plus 5 when one of them uses
        // the app at the next start. Because it is read from saved state, it also shows the chips
        // survived the restart.
        Assert.Equal(chips + 2 + 5, SavedChips());
        Assert.Equal("You received 5 chips because one or more of your invited friends joined the game", Text(GameObject.Find("FriendInviteRewardPopup"), "Message"));
    }

    [Fact]
    public void NameChangeClosesItsPopupAndShowsTheNameInTheHud()
    {
        Start();
        var hud = GameObject.Find("Canvas/Hud");
        // The settings popup is looked up before it is opened, so the test can check that it is
        // still showing after the name popup closes.
        var settings = Popup(PopupType.Settings);
        Click(hud, "SettingsButton");
        Click(hud, "NameButton");
        var popup = Popup(PopupType.NameChange);
        popup.GetComponent<NameChange>().SetName("Tony");
        Click(popup, "ConfirmButton");

        Assert.False(popup.activeSelf);
        Assert.True(settings.activeSelf);
        Assert.Equal("Tony", Text(hud, "NameText"));
    }

    [Fact]
    public void SettingsSaveTheSoundsAndFacebookLogoutTurnsItsButtonsBack()
    {
        Start();
        FakeFacebook.userId = "fb-me";
        Click(GameObject.Find("Canvas/Hud"), "SettingsButton");
        var settings = Popup(PopupType.Settings);
        // SFXOnBtn turns sounds off. The assertions after the popup closes expect both the live
        // flag and the saved pref to be off.
        Click(settings, "SFXOnBtn");
        // With a Facebook user set, logging in swaps the On button for the Off button, and logging
        // out swaps them back.
        Click(settings, "FacebookOnBtn");
        Assert.True(settings.transform.Find("FacebookOffBtn").gameObject.activeSelf);
        Click(settings, "FacebookOffBtn");
        Assert.True(settings.transform.Find("FacebookOnBtn").gameObject.activeSelf);
        Assert.False(settings.transform.Find("FacebookOffBtn").gameObject.activeSelf);
        Click(settings, "CloseButton");

        Assert.False(AudioManager.Instance.soundsEnabled);
        Assert.Equal(0, PlayerPrefs.GetInt("soundsEnabled"));
        // The AudioManager singleton and its pref outlive this test, so sounds are turned back on.
        AudioManager.Instance.SetSoundsEnabled(true);
    }

    [Fact]
    public void LostConnectionOffersReloginBackOffersExitAndAnOldVersionIsSentToTheStore()
    {
        string me = Start();
        var ui = GameContext.Instance.ui;
        // The server drops my session, and the client must offer a relogin. Tapping it reloads the
        // game to the menu with a new UI instance, and the popup is hidden there.
        server.DropConnection(me);
        UnityHost.Run(0.3f, 0.1f);
        Assert.NotNull(GameObject.Find("Canvas/ForceReloginPopup"));
        Click(GameObject.Find("Canvas"), "ForceReloginPopup/Button");
        UnityHost.Run(2f, 0.1f);
        Assert.True(Program.MenuIsUp());
        Assert.NotSame(ui, GameContext.Instance.ui);
        Assert.False(GameObject.Find("Canvas").transform.Find("ForceReloginPopup").gameObject.activeSelf);

        // The name is changed just before quitting. The assertion after ExitButton shows that the
        // quit path saves the player.
        GameContext.Instance.Player.SetName("Tony");
        UnityHost.PressKey(KeyCode.Escape);
        UnityHost.Step(0.1f);
        Assert.True(GameObject.Find("Canvas/ExitPopup").activeSelf);
        Click(GameObject.Find("Canvas"), "ExitPopup/ExitButton");
        Assert.True(UnityHost.hasQuit);
        Assert.Equal("Tony", new JSONObject(PlayerPrefs.GetString("player"))["name"].str);

        // The server now requires a version above the client's BALANCE_VERSION, so the start stops
        // before the player is initialized and shows ForceUpdatePopup.
        server.minVersion = MatchController.BALANCE_VERSION + 1;
        Start();
        Assert.False(GameContext.Instance.Player.IsInitialized());
        Assert.NotNull(GameObject.Find("Canvas/ForceUpdatePopup"));
    }
}
