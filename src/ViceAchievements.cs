/*
 * Holds the game's achievements, loaded from a checksummed config resource, and routes progress,
 * saving and reward payout to them. Initialize must run before RecordProgress or Serialize do
 * anything; if the resource is missing or its checksum does not match, isLoaded stays false. The
 * Type values index the achievements array, so the config list must follow the enum order.
 * SilentReward pays, for every passed tier, any reward the player does not report as already
 * given.
 */
using UnityEngine;

public class ViceAchievements : Singleton<ViceAchievements>
{

    public enum Type : int
    {
        MatchWin = 0,
        SlotsSpin = 1,
        CardUpgrade = 2,
        WinStreak = 3,
        CardCollection = 4,
        SafeOpening = 5
    }

    public struct Tiers
    {
        public string description;
        public int chips;
        public int experience;
    }

    public Achievement[] achievements;
    public bool isLoaded { get; private set; }

    public ViceAchievements()
    {
        isLoaded = false;
    }

    public void Initialize()
    {
        isLoaded = false;
        LoadAchievements();
   }

    public void SilentReward()
    {
        var player = GameContext.Instance.Player;
        for (int i = 0; i < achievements.Length; i++)
        {            
            // Only tiers below skulls are paid, also bounded by tiers.Length since a restored
            // skulls can exceed it; the ids match those the popup assigns.
            for (int j = 0; j < achievements[i].skulls && j < achievements[i].tiers.Length; j++)
            {
                var achievementId = achievements[i].GetAchievementId(j);
                if (!player.IsAchievementRewarded(achievementId))
                {
                    player.GiveAchievementReward(achievementId,
                                                 achievements[i].tiers[j].chips,
                                                 achievements[i].tiers[j].experience);
                }
            }
        }
        if(GameContext.Instance.ui != null)
        {
            GameContext.Instance.ui.Refresh(UI.RefreshTypes.Default);
        }
    }

    public void RecordProgress(Type type, IAchievementProgressValue progressValue)
    {
        if (isLoaded)
        {
            achievements[(int)type].RecordProgress(progressValue);
            // The social report always uses the second tier's progress fraction, whichever tier is
            // current.
            ViceSocial.Instance.RecordProgress(type, achievements[(int)type].tiers[1].progress.GetProgress());
        }
    }

    public JSONObject Serialize()
    {
        if (isLoaded)
        {
            JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
            for (int i = 0; i < achievements.Length; i++)
            {
                json.Add(achievements[i].Serialize());
            }
            return json;
        }
        else
        {
            return null;
        }
    }

    public void Deserialize(JSONObject json)
    {
        var achievementsArray = json.list;
        // Entries past the loaded achievements, or all of them when none loaded, are not restored.
        for (int i = 0; isLoaded && i < achievementsArray.Count && i < achievements.Length; i++)
        {
            achievements[i].Deserialize(achievementsArray[i]);
        }
    }

    /// <summary>
    /// On a missing asset or failed check, achievements is left as it was and isLoaded stays false.
    /// </summary>
    void LoadAchievements()
    {
        var textAsset = GSResources.Load<TextAsset>("Data/achievements");
        if(textAsset != null)
        {
            var json = new JSONObject(textAsset.text);
            if (IsConfigValid(json))
            {
                var achievementsList = json["achievements"].list;

                achievements = new Achievement[achievementsList.Count];

                for (int i = 0; i < achievementsList.Count; i++)
                {
                    achievements[i] = new Achievement();
                    achievements[i].LoadConfig(achievementsList[i]);
                }

                isLoaded = true;
            }
        }
    }

    bool IsConfigValid(JSONObject json)
    {
        if (json.HasField("achievements") && json.HasField("checksum"))
        {
            var checksum = json.GetField("checksum").str;

            // The checksum field is removed from the parsed object before re-serializing, so the
            // hash covers only the rest of the config, with a fixed salt appended.
            json.RemoveField("checksum");

            var configString = json.ToString() + "CONFIG_CHECKSUM_SALT";

            return configString.ToHash() == checksum;
        }
        return false;
    }
}
