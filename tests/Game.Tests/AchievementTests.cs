/*
 * Checks achievements and their progress kinds by feeding progress values and reading back skulls,
 * progress text and saved state. Config builds achievement configs as JSON text, and CardAt builds
 * loose cards. Each test gets a new instance, whose constructor resets the engine host and gives
 * GameContext a new Player. The card tests take their ids from that player's starting cards, and
 * one test works through the shared ViceAchievements instance.
 */
using UnityEngine;
using Xunit;

public class AchievementTests
{
    public AchievementTests()
    {
        UnityHost.Reset();
        GameContext.Instance.Player = new Player();
    }

    /// <summary>
    /// Tier i, counting from 0, gets 10*(i+1) chips, i+1 exp and goals[i] spliced in unquoted, so
    /// each goal must already be JSON: "1", "2", "5" give goals 1, 2 and 5 worth 10, 20 and 30
    /// chips.
    /// </summary>
    static JSONObject Config(string type, params string[] goals)
    {
        var tiers = "";
        for (int i = 0; i < goals.Length; i++)
        {
            tiers += (i > 0 ? "," : "") + "{\"chips\":" + (10 * (i + 1)) + ",\"exp\":" + (i + 1) + ",\"goal\":" + goals[i] + "}";
        }
        return new JSONObject("{\"icon\":\"soldier\",\"name\":{\"value\":\"soldier\",\"key\":\"ACH_SOLDIER\"},\"type\":\"" + type + "\",\"tiers\":[" + tiers + "]}");
    }

    /// <summary>
    /// A card object apart from the player's own that shares only the id, with the given level and
    /// unlocked flag; the progress kinds are expected to go by id.
    /// </summary>
    static Card CardAt(string id, int level, bool unlocked)
    {
        return new Card(id, new JSONObject("{\"level\":" + level + "}"), unlocked);
    }

    [Fact]
    public void OneValueCompletesSeveralTiersInARow()
    {
        var achievement = new Achievement();
        achievement.LoadConfig(Config("MatchWins", "1", "2", "5"));
        // A value of 3 against goals 1, 2 and 5 passes two tiers, and the third tier already shows
        // 3 of 5, so the value reaches every tier and not only the next open one.
        achievement.RecordProgress(new CountProgressValue(3));
        Assert.Equal(2, achievement.skulls);
        Assert.Equal("3/5", achievement.tiers[2].progress.GetProgressText());
        Assert.Equal("soldier_2", achievement.GetAchievementId(achievement.skulls));

        // 3 plus 4 makes 7 against the goal of 5, yet the text stops at 5/5 and the fraction at 1,
        // so progress is expected to be capped at the goal.
        achievement.RecordProgress(new CountProgressValue(4));
        Assert.Equal(3, achievement.skulls);
        Assert.Equal("5/5", achievement.tiers[2].progress.GetProgressText());
        Assert.Equal(1f, achievement.tiers[2].progress.GetProgress());
    }

    [Fact]
    public void UnloadedAchievementIgnoresProgressAndSerializesNull()
    {
        var achievement = new Achievement();
        // With no LoadConfig there are no tiers; recording must not throw, and a caller of
        // Serialize has to allow for null.
        achievement.RecordProgress(new CountProgressValue(3));
        Assert.Null(achievement.Serialize());
    }

    [Fact]
    public void StreakResetsUntilReachedAndThenStays()
    {
        var streak = new StreakProgress(3);
        streak.RecordProgress(new CountProgressValue(1));
        streak.RecordProgress(new CountProgressValue(1));
        // A 1 extends the streak and a 0 ends it, so 1, 1, 0 drops back to 0 rather than keeping
        // 2; once the target is reached, a 0 no longer resets it.
        streak.RecordProgress(new CountProgressValue(0));
        Assert.Equal("0/3", streak.GetProgressText());

        for (int i = 0; i < 3; i++)
        {
            streak.RecordProgress(new CountProgressValue(1));
        }
        streak.RecordProgress(new CountProgressValue(0));
        Assert.True(streak.IsCompleted());
    }

    [Fact]
    public void CountProgressWithZeroTargetIsFull()
    {
        // A target of 0 counts as done and gives a fraction of 1 rather than a 0/0 result.
        var count = new CountProgress(0);
        Assert.True(count.IsCompleted());
        Assert.Equal(1f, count.GetProgress());
    }

    [Fact]
    public void CardCollectionCountsDistinctUnlockedCardsFromTheOwnedOnes()
    {
        var player = GameContext.Instance.Player;
        var ids = new System.Collections.Generic.List<string>(player.cards.Keys);
        player.cards[ids[0]].unlocked = false;
        player.cards[ids[1]].unlocked = false;
        var owned = System.Linq.Enumerable.Count(player.cards.Values, c => c.unlocked);

        // The progress starts from the player's unlocked cards, so its text begins at owned and it
        // needs one more distinct card.
        var collection = new CardCollectionProgress(owned + 1);
        Assert.Equal(owned + "/" + (owned + 1), collection.GetProgressText());
        // ids[0] was just locked, so recording it adds nothing.
        collection.RecordProgress(new CardCollectionProgressValue(player.cards[ids[0]]));
        Assert.False(collection.IsCompleted());

        var reloaded = new CardCollectionProgress(owned + 1);
        // The reloaded copy must carry over which cards were counted: ids[2] is either counted
        // already or locked and adds nothing, while an unlocked card with id ids[0] is new and
        // completes the goal.
        reloaded.Deserialize(collection.Serialize());
        reloaded.RecordProgress(new CardCollectionProgressValue(player.cards[ids[2]]));
        Assert.False(reloaded.IsCompleted());
        reloaded.RecordProgress(new CardCollectionProgressValue(CardAt(ids[0], 1, true)));
        Assert.True(reloaded.IsCompleted());
    }

    [Fact]
    public void CardUpgradeCountsDistinctCardsAtTheLevel()
    {
        var ids = new System.Collections.Generic.List<string>(GameContext.Instance.Player.cards.Keys);
        // Goal: 2 distinct cards at level 3 or above.
        var upgrades = new CardUpgradeProgress(3, 2);
        Assert.Equal("0/2", upgrades.GetProgressText());

        // Level 2 counts nothing, ids[1] at level 3 counts once, and the same id again at level 4
        // does not count twice, giving 1/2 and 0.5.
        upgrades.RecordProgress(new CardCollectionProgressValue(CardAt(ids[0], 2, true)));
        upgrades.RecordProgress(new CardCollectionProgressValue(CardAt(ids[1], 3, true)));
        upgrades.RecordProgress(new CardCollectionProgressValue(CardAt(ids[1], 4, true)));
        Assert.Equal("1/2", upgrades.GetProgressText());
        Assert.Equal(0.5f, upgrades.GetProgress());

        // A second id at level 5 is above the goal and still counts.
        upgrades.RecordProgress(new CardCollectionProgressValue(CardAt(ids[2], 5, true)));
        Assert.True(upgrades.IsCompleted());
    }

    [Fact]
    public void SerializeAndDeserializeKeepSkullsAndProgress()
    {
        var achievement = new Achievement();
        achievement.LoadConfig(Config("SafeOpening", "2", "4"));
        achievement.RecordProgress(new CountProgressValue(3));

        // The saved state goes through text and back, so only what survives JSON text is kept.
        var saved = new JSONObject(achievement.Serialize().ToString());
        var reloaded = new Achievement();
        // The config is loaded first and the saved state restored into it; one more unit then
        // makes 4 and passes the second goal.
        reloaded.LoadConfig(Config("SafeOpening", "2", "4"));
        reloaded.Deserialize(saved);

        Assert.Equal(1, reloaded.skulls);
        Assert.Equal("3/4", reloaded.tiers[1].progress.GetProgressText());
        reloaded.RecordProgress(new CountProgressValue(1));
        Assert.Equal(2, reloaded.skulls);
    }

    [Fact]
    public void SavedEntriesBeyondTheLoadedAchievementsAreSkipped()
    {
        var achievements = ViceAchievements.Instance;
        achievements.Initialize();
        achievements.achievements[0].RecordProgress(new CountProgressValue(1));
        var saved = achievements.Serialize();
        // The copied first entry makes the saved list one longer than the loaded achievements;
        // Deserialize must skip it and still restore the first.
        saved.Add(saved.list[0]);

        achievements.Initialize();
        achievements.Deserialize(saved);
        Assert.Equal(1, achievements.achievements[0].skulls);
        // A ViceAchievements that was never initialized has no achievements, so every saved entry
        // lies beyond them; the call only has to finish without throwing.
        new ViceAchievements().Deserialize(saved);
    }

    [Fact]
    public void FactoryBuildsProgressByTypeAndNothingForAnUnknownType()
    {
        var factory = AchievementProgressFactory.Instance;
        // CardUpgrades takes an object goal with level and count, which the description puts in
        // words, while WinStreak takes a plain number.
        var goal = new JSONObject("{\"level\":4,\"count\":2}");

        Assert.IsType<StreakProgress>(factory.CreateProgressByType("WinStreak", new JSONObject(3)));
        Assert.IsType<CardUpgradeProgress>(factory.CreateProgressByType("CardUpgrades", goal));
        Assert.Equal("Upgrade 2 cards to level 4", factory.GetDescriptionByType("CardUpgrades", goal));
        // An unknown type gives null progress and an empty description, not an exception.
        Assert.Null(factory.CreateProgressByType("Unknown", new JSONObject(3)));
        Assert.Equal(string.Empty, factory.GetDescriptionByType("Unknown", new JSONObject(3)));
    }
}
