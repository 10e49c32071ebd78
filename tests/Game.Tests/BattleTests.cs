/*
 * Plays whole matches through the game's own scenes against an in-process GameServer, stepping
 * simulated time with UnityHost.Run(seconds, step) and then reading the MatchController, the
 * player's hand, the score UI and the game-over panel. The constructor starts a new device in a
 * fresh temp folder and runs two seconds before a test uses the menu. Each test then sets a match
 * type and loads a scene through StartMatch, or presses the menu's online button. The end rules
 * are also checked by calling GetGameResultFromMatch directly, with hqsAlive and crownTowersAlive
 * set by hand and chosen times. Dispose clears Debug.isDebugBuild because that flag is static and
 * outlives the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lockstep;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using GameResult = MatchController.GameResult;

public class BattleTests : IDisposable
{
    /// <summary>
    /// One server per test instance; the bot-match test registers a user on it and reads its saved
    /// matches and notifications.
    /// </summary>
    readonly GameServer server = new GameServer();

    public BattleTests()
    {
        // A new Guid folder per test, so no state saved by an earlier test is loaded at start.
        Host.StartGame(server, Path.Combine(Path.GetTempPath(), "BattleTests-" + Guid.NewGuid().ToString("N")));
        // Two seconds in 0.05 s steps, 40 steps, for startup before a test touches the menu.
        UnityHost.Run(2f, 0.05f);
    }

    public void Dispose()
    {
        Debug.isDebugBuild = false;
    }

    /// <summary>
    /// The match type is set before the scene loads, then half a second, 10 steps, runs before the
    /// match controller is read from GameContext.
    /// </summary>
    static MatchController StartMatch(MatchController.MatchType type, string scene)
    {
        GameContext.Instance.matchType = type;
        GameContext.Instance.GameLoader.LoadMatchScene(scene);
        UnityHost.Run(0.5f, 0.05f);
        return GameContext.Instance.mc;
    }

    static void DestroyHq(MatchController mc, int team)
    {
        // Single throws unless the team has exactly one headquarters; the damage equals its
        // current health.
        var hq = mc.defaultBuildings.Select(b => b.GetComponent<CrownBuilding>()).Single(c => c.team == team && c.headquarters);
        hq.TakeDamage(hq.health, 0);
    }

    static Button Find(string path)
    {
        return GameObject.Find("Canvas").transform.FindDeepChild(path).GetComponent<Button>();
    }

    [Fact]
    public void TrainingBattlePlaysACardAndEndsWithThePanel()
    {
        var mc = StartMatch(MatchController.MatchType.Training, "game");
        var me = mc.players[0];
        var hand = me.GetHandController().GetHand();
        Assert.Equal(4, me.hand.Distinct().Count());

        // Fifteen seconds of play before the card is tried, so there is energy to pay for it.
        UnityHost.Run(15f, 0.05f);
        // The slot's card, the energy and the object count are taken before the spawn so the
        // changes can be checked after it.
        int played = me.hand[0];
        Card card = hand[0].card;
        long energy = me.energy;
        int objects = mc.simulator.objects.Count;
        hand[0].TryToSpawn(new Vector3(0f, -5f, 0f));
        UnityHost.Run(0.2f, 0.05f);
        Assert.NotEqual(played, me.hand[0]);
        Assert.Same(me.GetCardFromHand(0), hand[0].card);
        // Energy must drop by the summon cost, allowing up to one FixedMath.One back for what the
        // 0.2 s after the spawn may refill.
        Assert.InRange(me.energy, energy - card.GetSummonCost(), energy - card.GetSummonCost() + FixedMath.One);
        Assert.True(mc.simulator.objects.Count > objects);

        // 300 s in 0.5 s steps, 600 steps, is left for the match to end on its own; only that some
        // result was reached is checked.
        UnityHost.Run(300f, 0.5f);
        Assert.NotEqual(GameResult.None, mc.GetResult());
        Assert.NotNull(GameOverPanel.gameOverPanel);
    }

    [Fact]
    public void GameEndRulesForVersusCoopAndDeathmatch()
    {
        var mc = StartMatch(MatchController.MatchType.Offline, "game");
        Assert.True(GameObject.Find("Panel_Player_2").activeSelf);
        // One array entry per player, set by hand so the rules can be checked at chosen seconds
        // without playing.
        mc.hqsAlive = new[] { true, true };
        mc.crownTowersAlive = new[] { 3, 2 };
        // At 3 towers to 2 nothing is decided one second before overtime, and at the overtime
        // second the player with more towers wins.
        Assert.Equal(GameResult.None, mc.GetGameResultFromMatch(MatchController.GameType.Versus, MatchController.SECONDS_BEFORE_OVERTIME - 1));
        Assert.Equal(GameResult.Player0Won, mc.GetGameResultFromMatch(MatchController.GameType.Versus, MatchController.SECONDS_BEFORE_OVERTIME));
        // With equal towers the match runs on to SECONDS_BEFORE_MATCH_OVER and ends there as a 1v1
        // draw.
        mc.crownTowersAlive = new[] { 2, 2 };
        Assert.Equal(GameResult.None, mc.GetGameResultFromMatch(MatchController.GameType.Versus, MatchController.SECONDS_BEFORE_MATCH_OVER - 1));
        Assert.Equal(GameResult.Draw1v1, mc.GetGameResultFromMatch(MatchController.GameType.Versus, MatchController.SECONDS_BEFORE_MATCH_OVER));
        // Both headquarters down is a draw even at 10 s.
        mc.hqsAlive = new[] { false, false };
        Assert.Equal(GameResult.Draw1v1, mc.GetGameResultFromMatch(MatchController.GameType.Versus, 10));

        // The HQ falls: the towers captured at the end do not add to the three it scores.
        DestroyHq(mc, 1);
        UnityHost.Run(4f, 0.05f);
        Assert.Equal(GameResult.Player0Won, mc.GetResult());
        Assert.Equal("3", GameObject.Find("Canvas/Score/Player_1").GetComponent<Text>().text);
        Assert.NotNull(GameOverPanel.gameOverPanel.transform.Find("SkullShelfRed"));

        mc = StartMatch(MatchController.MatchType.Offline, "coop");
        mc.hqsAlive = new[] { true, true, true, true };
        // Players 0 and 3 win together when player 1 has one tower fewer, so the teams are 0 with
        // 3 and 1 with 2, and the win flags are combined with |.
        mc.crownTowersAlive = new[] { 4, 3, 4, 4 };
        Assert.Equal(GameResult.Player0Won | GameResult.Player3Won, mc.GetGameResultFromMatch(MatchController.GameType.Coop, MatchController.SECONDS_BEFORE_MATCH_OVER));
        mc.crownTowersAlive = new[] { 4, 4, 4, 4 };
        Assert.Equal(GameResult.Draw2v2, mc.GetGameResultFromMatch(MatchController.GameType.Coop, MatchController.SECONDS_BEFORE_MATCH_OVER));
        // With the headquarters of 0 and 3 gone, the other pair wins.
        DestroyHq(mc, 0);
        DestroyHq(mc, 3);
        UnityHost.Run(4f, 0.05f);
        Assert.Equal(GameResult.Player1Won | GameResult.Player2Won, mc.GetResult());
        Assert.NotNull(GameOverPanel.gameOverPanel.transform.Find("SkullShelfBlue"));

        mc = StartMatch(MatchController.MatchType.Offline, "deathmatch");
        // One fallen headquarters out of four does not end a deathmatch.
        DestroyHq(mc, 3);
        UnityHost.Run(0.5f, 0.05f);
        Assert.Equal(GameResult.None, mc.GetResult());
        // With no Run between them, players 1 and 2 fall in the same step.
        DestroyHq(mc, 1);
        DestroyHq(mc, 2);
        UnityHost.Run(4f, 0.05f);
        Assert.Equal(GameResult.Player0Won, mc.GetResult());
        int[] skulls;
        mc.GetSkullsFromMatch(out skulls, 4, MatchController.GameType.Deathmatch);
        // Skulls go by finishing order: the winner 3, the pair that fell together 2 each, and
        // player 3, out first, 0.
        Assert.Equal(new[] { 3, 2, 2, 0 }, skulls);
        // The notification is written for player 0, the player these tests control.
        Assert.Equal("You got 1st place", mc.gameNotificationResult);
        Assert.NotNull(GameOverPanel.gameOverPanel.transform.Find("SkullShelf3"));

        // At the timeout the survivors are placed by the crown towers they hold, most first.
        mc = StartMatch(MatchController.MatchType.Offline, "deathmatch");
        mc.hqsAlive = new[] { true, true, false, false };
        // Players 2 and 3 are out; 1 tower against 3 puts player 1 first and player 0 second.
        mc.crownTowersAlive = new[] { 1, 3, 0, 0 };
        Assert.Equal(GameResult.Player1Won, mc.GetGameResultFromMatch(MatchController.GameType.Deathmatch, MatchController.SECONDS_BEFORE_MATCH_OVER));
        Assert.Equal("You got 2nd place", mc.gameNotificationResult);
        mc.GetSkullsFromMatch(out skulls, 4, MatchController.GameType.Deathmatch);
        // Here the two players already out get 1 skull each, the winner 3 and the runner-up 2.
        Assert.Equal(new[] { 2, 3, 1, 1 }, skulls);

        // The last two headquarters fall in the same step: their players share first place.
        mc = StartMatch(MatchController.MatchType.Offline, "deathmatch");
        mc.hqsAlive = new[] { true, true, false, false };
        // With two headquarters standing the deathmatch goes on.
        Assert.Equal(GameResult.None, mc.GetGameResultFromMatch(MatchController.GameType.Deathmatch, 10));
        mc.hqsAlive = new[] { false, false, false, false };
        // Both remaining ones gone in one call give both players win flags.
        Assert.Equal(GameResult.Player0Won | GameResult.Player1Won, mc.GetGameResultFromMatch(MatchController.GameType.Deathmatch, 10));
        Assert.Equal("You share 1st/2nd place", mc.gameNotificationResult);
    }

    [Fact]
    public void BotMatchFromTheBattleButtonGrantsItsRewardsOnceAndPaysTheGodfatherOnReturn()
    {
        var player = GameContext.Instance.Player;
        // A godfather account on the test server, so its cut and its notification can be checked
        // on return.
        string godfather = server.AddUser("Don");
        player.gf.SetGodfatherId(godfather);
        // The online button shows the search popup first; six seconds later the game has started a
        // FakeOnline match against an AI player in the game scene.
        Find("Arena/Online").onClick.Invoke();
        Assert.True(GameContext.Instance.ui.searchingForMatchPopup.activeSelf);
        UnityHost.Run(6f, 0.05f);

        var mc = GameContext.Instance.mc;
        Assert.Equal(MatchController.MatchType.FakeOnline, GameContext.Instance.matchType);
        Assert.Equal("game", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("AI 1"));
        // Cash is read just before the win, so the checks below measure only this match's reward.
        int cash = player.GetCash();
        DestroyHq(mc, 1);
        UnityHost.Run(4f, 0.05f);

        int victoryCash = ArenaUtil.Arenas[0].victoryCash;
        Assert.Equal(cash + victoryCash, player.GetCash());
        Assert.Single(player.safeController.safes);
        // The win is stored both on the server under the match id and in PlayerPrefs under player,
        // with the new cash.
        Assert.True(server.savedMatches.ContainsKey(GameContext.Instance.Match["matchId"].str));
        Assert.Contains("\"cash\":" + (cash + victoryCash), PlayerPrefs.GetString("player"));
        // Two more seconds must not pay the reward a second time.
        UnityHost.Run(2f, 0.05f);
        Assert.Equal(cash + victoryCash, player.GetCash());
        // Collecting the won safe adds no cash: it waits unopened in the safe panel.
        UnityEngine.Object.FindObjectOfType<ReceivedSafeReward>().OnCollect();

        GameOverPanel.gameOverPanel.transform.Find("ReturnToMenu").GetComponent<Button>().onClick.Invoke();
        UnityHost.Run(0.5f, 0.05f);
        // The godfather's cut of the victory cash comes off only on the return to the menu, with
        // one notification for the godfather.
        int cut = GodfatherUtil.GetGodfatherCut(victoryCash);
        Assert.Equal(cash + victoryCash - cut, player.GetCash());
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Single(server.users[godfather].notifications);
        Assert.Single(player.safeController.safes);
    }

    [Fact]
    public void TutorialBattleCompletesItsPartAndGrantsTheTutorialSafe()
    {
        var ftue = Singleton<FtueFlow>.Instance;
        // At the Battle1 part the online button starts a tutorial match.
        ftue.currentPart = FtueFlow.FtuePart.Battle1;
        Find("Arena/Online").onClick.Invoke();
        UnityHost.Run(0.5f, 0.05f);
        Assert.Equal(MatchController.MatchType.Ftue, GameContext.Instance.matchType);

        DestroyHq(GameContext.Instance.mc, 1);
        UnityHost.Run(4f, 0.05f);
        // Winning moves the tutorial to CardUpgrade and gives exactly one safe, a TutorialSafe for
        // tutorial battle 0, shown as the panel's single reward.
        Assert.Equal(FtueFlow.FtuePart.CardUpgrade, ftue.currentPart);
        var safe = Assert.IsType<TutorialSafe>(Assert.Single(GameContext.Instance.Player.safeController.safes));
        Assert.Equal(0, safe.tutorialBattle);
        Assert.Equal(1, GameOverPanel.gameOverPanel.transform.Find("Rewards/List").childCount);

        // The progress comes back with the player on the next start.
        UnityHost.Reset();
        // The part is set back to Intro by hand, so CardUpgrade after startup can only come from
        // the saved player.
        ftue.currentPart = FtueFlow.FtuePart.Intro;
        SceneManager.LoadScene("startup");
        UnityHost.Run(2f, 0.05f);
        Assert.Equal(FtueFlow.FtuePart.CardUpgrade, ftue.currentPart);
    }

    [Fact]
    public void BattleVisualsFollowTheirObjects()
    {
        // The godfather tutorial lays a glowing copy, with no button, over the godfather tab.
        Singleton<FtueFlow>.Instance.currentPart = FtueFlow.FtuePart.Godfather;
        // Start is called by hand after setting the part; two steps follow before the overlay is
        // checked.
        Singleton<FtueFlow>.Instance.Start();
        UnityHost.Run(0.1f, 0.05f);
        var tab = GameObject.Find("Canvas").transform.FindDeepChild("GodfatherBG/Godfather/Tabs/ButtonMyGF");
        // The glow is the tab's next sibling; with no Button and raycastTarget off it does not
        // take the tap meant for the tab.
        var glow = tab.parent.GetChild(tab.GetSiblingIndex() + 1);
        Assert.True(glow.GetComponent<GlowPulse>() && !glow.GetComponent<Button>() && !glow.GetComponent<Image>().raycastTarget);
        // The part goes back to Finished, as the constructor left it, before the match starts.
        Singleton<FtueFlow>.Instance.currentPart = FtueFlow.FtuePart.Finished;

        var mc = StartMatch(MatchController.MatchType.Offline, "game");
        // Player 0's side towers in left-to-right order, so towers[0] is the leftmost.
        var towers = mc.defaultBuildings.Select(b => b.GetComponent<CrownBuilding>()).Where(c => c.team == 0 && !c.headquarters).OrderBy(c => c.position.x).ToArray();
        // A new tower plays appear, with idle queued after it.
        var state = towers[0].GetComponent<SkeletonAnimation>().state.GetCurrent(0);
        Assert.Equal("appear", state.Animation.Name);
        Assert.Equal("idle", state.Next.Animation.Name);

        // A bullet flying right plays the right-facing animation; one flying left mirrors it.
        foreach (int direction in new[] { 0, 1 })
        {
            var bullet = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Objects/Bullet")).GetComponent<Bullet>();
            // Direction 0 fires from the left tower to the right one and must not flip; direction
            // 1 fires leftwards and must set flipX; both use move_90.
            bullet.Setup(towers[direction], towers[1 - direction], 0);
            var skeleton = bullet.GetComponent<SkeletonAnimation>();
            Assert.Equal("move_90", skeleton.state.GetCurrent(0).Animation.Name);
            Assert.Equal(direction == 1, skeleton.skeleton.flipX);
        }

        var me = mc.players[0];
        // Ten seconds for energy before the first unit card in hand is played.
        UnityHost.Run(10f, 0.05f);
        var unitCard = me.GetHandController().GetHand().First(h => h.card.type == CardType.Unit);
        unitCard.TryToSpawn(new Vector3(0f, -5f, 0f));
        UnityHost.Run(0.2f, 0.05f);
        var unit = UnityEngine.Object.FindObjectOfType<Unit>();
        // The killed unit leaves a ghost whose parent is at the unit's position.
        unit.TakeDamage(unit.health, 1);
        UnityHost.Run(0.2f, 0.05f);
        var ghost = UnityEngine.Object.FindObjectOfType<GhostContent>();
        Assert.Equal(unit.transform.position, ghost.transform.parent.position);
        // One step after KillObject the ghost object must be gone.
        ghost.KillObject();
        UnityHost.Step(0.05f);
        Assert.Null(GameObject.Find("Ghost(Clone)"));
    }

    [Fact]
    public void DebugKeysAutoPlayCardsAndChangeTheSpeed()
    {
        // Dispose sets the flag back after the test.
        Debug.isDebugBuild = true;
        var mc = StartMatch(MatchController.MatchType.Offline, "game");
        // Each key is held for exactly one step, Equals before N.
        foreach (KeyCode key in new[] { KeyCode.Equals, KeyCode.N })
        {
            UnityHost.PressKey(key);
            UnityHost.Step(0.05f);
            UnityHost.ReleaseKey(key);
        }
        UnityHost.Run(20f, 0.05f);
        // Twenty seconds must leave player 0 with recorded card use though the test plays no card
        // itself.
        Assert.NotEmpty(mc.players[0].GetCardUsage());

        uint step = mc.stepManager.SimStep;
        // Holding Comma through one second of 0.05 s steps must advance the simulation by 30 to 42
        // steps.
        UnityHost.PressKey(KeyCode.Comma);
        UnityHost.Run(1f, 0.05f);
        Assert.InRange(mc.stepManager.SimStep - step, 30u, 42u);
    }
}
