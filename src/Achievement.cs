/*
 * Tracks one achievement made of ordered tiers, each with its own progress tracker, chip and
 * experience reward, and description built from a config entry. LoadConfig must run first, because
 * until it does RecordProgress, Serialize and Deserialize do nothing. Every progress value goes to
 * all tiers, and skulls counts the tiers passed in order, advancing one tier at a time with a
 * popup for each. Serialize and Deserialize save skulls together with each tier's progress,
 * matched by tier position.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalizedString;

public class Achievement
{
    public struct Tier
    {
        public string description;
        public int chips;
        public int experience;
        public IAchievementProgress progress;
    }

    public bool isLoaded { get; private set; }
    public string icon { get; private set; }
    public string achievementId { get; private set; }
    public string name { get; private set; }
    /// <summary>
    /// Number of tiers passed so far; while it is below tiers.Length it is also the index of the
    /// next tier to complete.
    /// </summary>
    public int skulls { get; private set; }
    public Tier[] tiers { get; private set; }    

    public Achievement()
    {       
        isLoaded = false;
    }

    public void LoadConfig(JSONObject config)
    {        
        icon = config["icon"].str;
        JSONObject nameJson = config["name"];
        achievementId = nameJson["value"].str;
        name = achievementId.T(nameJson["key"].str);
        // Reset before LoadTiers, which raises it to one past the highest tier already complete at
        // load time.
        skulls = 0;
        var tiersList = config["tiers"].list;
        LoadTiers(tiersList, config["type"].str);

        isLoaded = true;
    }

    public void RecordProgress(IAchievementProgressValue progressValue)
    {
        if (isLoaded)
        {
            for (int i = 0; i < tiers.Length; i++)
            {
                tiers[i].progress.RecordProgress(progressValue);
            }

            // One value can finish several tiers: with count goals 10 and 50, going from 8 to 55
            // shows two popups and moves skulls from 0 to 2. A later tier that is already done
            // waits until the tiers before it are done.
            while (tiers.Length > skulls && tiers[skulls].progress.IsCompleted())
            {
                // The popup must run before the increment, because it reads tiers[skulls] as the
                // tier just completed.
                // A popup that fails must not stop the event that recorded the progress; SilentReward
                // pays the tier later.
                try
                {
                    ShowAchievementPopup();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
                skulls++;
            }
        }
    }

    /// <summary>
    /// Builds the per-tier reward key from a tier index, e.g. id "a" and 2 give "a_2"; the popup
    /// and SilentReward both build keys this way.
    /// </summary>
    public string GetAchievementId(int numSkulls)
    {
        return string.Format("{0}_{1}", achievementId, numSkulls);
    }

    public JSONObject Serialize()
    {
        if (!isLoaded)
        {
            return null;
        }

        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("skulls", skulls);
        JSONObject progressJson = new JSONObject(JSONObject.Type.ARRAY);
        for (int i = 0; i < tiers.Length; i++)
        {
            progressJson.Add(tiers[i].progress.Serialize());
        }
        json.AddField("progress", progressJson);
        return json;
    }

    public void Deserialize(JSONObject json)
    {
        if (!isLoaded)
        {
            return;
        }

        // The stored skulls replaces the value LoadTiers computed, and progress entries are
        // matched to tiers by position.
        skulls = (int)json.GetField("skulls").n;
        var progressArray = json["progress"].list;
        for (int i = 0; i < progressArray.Count; i++)
        {
            tiers[i].progress.Deserialize(progressArray[i]);
        }
    }

    void LoadTiers(System.Collections.Generic.List<JSONObject> tiersList, string type)
    {
        tiers = new Tier[tiersList.Count];
        for (int i = 0; i < tiersList.Count; i++)
        {
            tiersList[i].GetField(ref tiers[i].chips, "chips");
            tiersList[i].GetField(ref tiers[i].experience, "exp");
            var goalJson = tiersList[i].GetField("goal");

            tiers[i].progress = AchievementProgressFactory.Instance.CreateProgressByType(type, goalJson);
            tiers[i].description = AchievementProgressFactory.Instance.GetDescriptionByType(type, goalJson);

            // A tracker can already be complete when built, as a card collection seeded from the
            // player's cards is; skulls becomes the index plus one, e.g. tier 1 complete gives 2.
            if (tiers[i].progress.IsCompleted())
            {
                skulls = i + 1;
            }
        }
    }

    void ShowAchievementPopup()
    {
        var prefab = GSResources.Load<GameObject>("Prefabs/UI/Popups/AchievementPopup");
        var canvas = GameObject.Find("Canvas");
        // Without a Canvas or an initialized player no popup is built, and RecordProgress still
        // advances skulls.
        if (canvas == null || !GameContext.Instance.Player.IsInitialized())
        {
            return;
        }
        var achievementPopup = GameObject.Instantiate( prefab, canvas.transform, false);
        achievementPopup.transform.FindDeepChild("Title").GetComponent<Text>().text = name;
        achievementPopup.transform.FindDeepChild("Description").GetComponent<Text>().text = tiers[skulls].description;
        achievementPopup.transform.FindDeepChild("Icon").GetComponent<Image>().sprite = new Spritesheet(Spritesheet.Name.UI).GetSprite(icon);
        achievementPopup.transform.FindDeepChild("Chips").GetComponent<Text>().text = tiers[skulls].chips.ToString();
        achievementPopup.transform.FindDeepChild("XP").GetComponent<Text>().text = tiers[skulls].experience.ToString();

        var popupComponent = achievementPopup.GetComponent<AchievementPopup>();
        popupComponent.achievementId = GetAchievementId(skulls);
        popupComponent.chipsReward = tiers[skulls].chips;
        popupComponent.experienceReward = tiers[skulls].experience;

        // Lights the skull images up to the tier just completed, e.g. skulls 1 turns Skull1 and
        // Skull2 white.
        for (int i = 0; i < skulls + 1; i++)
        {
            Image skull = achievementPopup.transform.FindDeepChild(string.Format("Skull{0}", i + 1)).GetComponent<Image>();
            skull.color = Color.white;
        }
    }

    
}
