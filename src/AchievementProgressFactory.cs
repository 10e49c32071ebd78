/*
 * Turns an achievement type string and a tier's goal JSON into the matching progress tracker and
 * localized description. Both methods read the goal the same way for each type: a plain number for
 * most types, and an object with level and count for CardUpgrades. An unknown type gives a null
 * tracker and an empty description.
 */
using LocalizedString;

public class AchievementProgressFactory : Singleton<AchievementProgressFactory>
{
    public IAchievementProgress CreateProgressByType(string type, JSONObject goalJson)
    {
        IAchievementProgress progress = null;

        switch (type)
        {
            // These three types share CountProgress, with the goal number as the target count.
            case "MatchWins":
            case "SlotSpins":
            case "SafeOpening":

                progress = new CountProgress((int)goalJson.n);
                break;

            case "CardUpgrades":
                int level = (int)goalJson.GetField("level").n;
                int cards = (int)goalJson.GetField("count").n;
                progress = new CardUpgradeProgress(level, cards);
                break;

            case "WinStreak":
                progress = new StreakProgress((int)goalJson.n);
                break;

            case "CardsCollection":
                progress = new CardCollectionProgress((int)goalJson.n);
                break;

            default:
                break;
        }

        return progress;
    }

    public string GetDescriptionByType(string type, JSONObject goalJson)
    {
        var description = string.Empty;
        switch (type)
        {
            case "MatchWins":
                // T is called on the text with a key and the values for its placeholders, e.g. a
                // goal of 10 fills {0} with 10.
                description = "Win {0} matches".T("ACHIEVEMENT_SOLDIER_DESCRIPTION", (int)goalJson.n);
                break;

            case "SlotSpins":
                description = "Spin any slots {0} times".T("ACHIEVEMENT_CAPO_DESCRIPTION", (int)goalJson.n);
                break;

            case "SafeOpening":
                description = "Open {0} safes".T("ACHIEVEMENT_DON_DESCRIPTION", (int)goalJson.n);
                break;

            case "CardUpgrades":
                int level = (int)goalJson.GetField("level").n;
                int cards = (int)goalJson.GetField("count").n;
                // Exactly one card picks the singular wording; any other count, zero included,
                // uses the plural text with count first and level second.
                if (cards == 1)
                {
                    description = "Upgrade a card to level {0}".T("ACHIEVEMENT_UNDERBOSS_SINGULAR_DESCRIPTION", level);
                }
                else
                {
                    description = "Upgrade {0} cards to level {1}".T("ACHIEVEMENT_UNDERBOSS_PLURAL_DESCRIPTION", cards, level);
                }
                break;

            case "WinStreak":
                description = "Win {0} battles in a row".T("ACHIEVEMENT_CONSIGLIERE_DESCRIPTION", (int)goalJson.n);
                break;

            case "CardsCollection":
                description = "Collect {0} types of cards".T("ACHIEVEMENT_BOSS_DESCRIPTION", (int)goalJson.n);
                break;

            default:
                break;
        }

        return description;
    }

}
