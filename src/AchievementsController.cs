/*
 * Fills a scrolling list with one row per achievement each time the panel is enabled. Rows are
 * rebuilt from the prefab only when their count differs from the achievement array; otherwise the
 * existing rows are reused. Each row's title, tier texts, skull icons, progress bar and icon are
 * then rewritten by index, and the list is scrolled back to its start.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsController : MonoBehaviour
{
    private GameObject listContent;
    private GameObject achievementPrefab;

    void Awake()
    {
        listContent = transform.FindDeepChild("Content").gameObject;
        achievementPrefab = GSResources.Load<GameObject>("Prefabs/UI/Achievement");
    }

    void OnEnable()
    {
        // Rows are matched to achievements by position, so any count mismatch forces a full
        // rebuild.
        if (listContent.transform.childCount != ViceAchievements.Instance.achievements.Length)
        {
            for (int i = 0; i < listContent.transform.childCount; i++)
                Destroy(listContent.transform.GetChild(i).gameObject);
            // Destroy waits for the end of the frame; the old rows must not be counted below.
            listContent.transform.DetachChildren();

            for (int i = 0; i < ViceAchievements.Instance.achievements.Length; i++)
                Instantiate(achievementPrefab, listContent.transform, false);
        }

        for (int i = 0; i < listContent.transform.childCount; i++)
        {
            Transform row = listContent.transform.GetChild(i);
            Achievement data = ViceAchievements.Instance.achievements[i];

            Text title = row.FindChild("Title").GetComponent<Text>();
            title.text = data.name;

            int tierIdx = data.skulls;

            // The skull count selects the tier to show, clamped to the last tier when it reaches
            // the tier count; with 3 tiers and 3 skulls, tierIdx 3 becomes 2.
            if (tierIdx >= data.tiers.Length)
                tierIdx = data.tiers.Length - 1;

            Text description = row.FindChild("Description").GetComponent<Text>();
            description.text = data.tiers[tierIdx].description;

            Text chips = row.FindChild("Chips").GetComponent<Text>();
            chips.text = data.tiers[tierIdx].chips.ToString();

            Text xp = row.FindChild("XP").GetComponent<Text>();
            xp.text = data.tiers[tierIdx].experience.ToString();

            for (int s = 0; s < 3; s++)
            {
                Image image = row.FindChild(string.Format("Skull{0}", s + 1)).GetComponent<Image>();

                // Skull1 to Skull3 are white for each earned skull and black otherwise; with 2
                // skulls, Skull1 and Skull2 are white and Skull3 black.
                if (s < data.skulls)
                    image.color = Color.white;
                else
                    image.color = Color.black;
            }

            Slider progress = row.FindChild("Progress").GetComponent<Slider>();
            progress.normalizedValue = data.tiers[tierIdx].progress.GetProgress();

            Text progressText = progress.transform.FindChild("ProgressText").GetComponent<Text>();
            progressText.text = data.tiers[tierIdx].progress.GetProgressText();

            Sprite icon = new Spritesheet(Spritesheet.Name.UI).GetSprite(data.icon);
            row.FindDeepChild("Icon").GetComponent<Image>().sprite = icon;
        }

        // Setting the content's anchored y back to 0 undoes any earlier scrolling.
        var trans = listContent.GetComponent<RectTransform>();
        Vector2 pos = trans.anchoredPosition;
        pos.y = 0;
        trans.anchoredPosition = pos;
    }
}
