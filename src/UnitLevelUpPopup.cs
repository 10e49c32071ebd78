/*
 * Level-up popup for a unit card. SetCard stores the card with its count, level and upgrade count
 * from before the upgrade; UpdateInfo shows the card at that previous level, rebuilds the model
 * previews and asks the CardStatsHandler base for stats at that level. The AddStat override builds
 * each stat row, showing the old value, the change and the computed new value, with a start delay
 * that grows per upgraded row so they animate one after another. OnCardCallback refreshes the card
 * display.
 */
using Lockstep;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UnitLevelUpPopup : CardStatsHandler
{
    /// <summary>
    /// These previous values are what the card display and the stats start from.
    /// </summary>
    private int iPrevCardCount;
    private int iPrevLevel;
    private int iPrevCardUpgCount;
    /// <summary>
    /// Counts upgraded stat rows so each one gets a later animation start.
    /// </summary>
    private int iDelayCounter;

    /// <summary>
    /// The nth upgraded row starts after 0.5 + n × 0.3 seconds, e.g. 0.8, 1.1 and 1.4 seconds for
    /// the first three.
    /// </summary>
    private const float cfStartDelay = 0.5f;
    private const float cfDelayPerCount = 0.3f;

    private Text title;
    private Transform unitPlaceholder;
    private Transform statsGrid;
    private Image unitShadow;

    private CardInfo info;

    private void Awake()
    {
        info = transform.FindChild("UnlockedCrewCard").GetComponent<CardInfo>();

        title = transform.FindChild("TitleText").GetComponent<Text>();
        // stats comes from CardStatsHandler; AddStat creates rows under it.
        stats = transform.FindDeepChild("StatsGrid").gameObject;
        unitPlaceholder = transform.FindDeepChild("UnitPlaceholder");
        unitShadow = transform.FindDeepChild("UnitShadow").GetComponent<Image>();
    }

    public void SetCard(Card card, int prevCardCount, int prevLevel, int prevCardUpgCount)
    {
        iPrevCardCount = prevCardCount;
        iPrevLevel = prevLevel;
        iPrevCardUpgCount = prevCardUpgCount;

        this.card = card;

        title.text = card.GetName();
        UpdateInfo();
        iDelayCounter = 0;
    }

    public void UpdateInfo()
    {
        info.SetCard(card, null, false, BasicCardInfo.UpdateTypes.All);
        info.UpdateLevel(iPrevLevel);
        info.UpdateCount(iPrevCardCount, card.data.rarity, iPrevLevel, iPrevCardUpgCount);

        AddPrefab();
        UpdateStats(iPrevLevel);
    }

    public void OnCardCallback()
    {
        info.UpdateInfo();
    }

    /// <summary>
    /// The number before any % in value and upgradedValue is parsed as a float, so both must start
    /// with a number. Example: "12%" and "3%", additive, give final "15%" and change "+3%".
    /// </summary>
    protected override void AddStat(string name, string value, Sprite image = null, string upgradedValue = "", bool additive = true)
    {
        GameObject stat = Instantiate(statPrefab, stats.transform, false);

        string strFinalValue = string.Empty;
        float fDelay = 0f;

        // Rows without an upgraded value keep delay 0, which UnitLevelUpStat treats as no
        // animation, and an empty final value.
        if (upgradedValue != string.Empty)
        {
            char[] splitChars = { '%' };

            string[] strChunks = value.Split(splitChars);
            string[] strUpgradeChunks = upgradedValue.Split(splitChars);

            iDelayCounter++;
            fDelay = cfStartDelay + iDelayCounter * cfDelayPerCount;

            if (additive)
            {
                strFinalValue = (float.Parse(strChunks[0]) + float.Parse(strUpgradeChunks[0])).ToString() + (value.Contains("%") ? "%" : string.Empty);
            }
            else
            {
                // Non-additive stats subtract, e.g. "2" and "0.5" give "1.5" and the change
                // "-0.5".
                strFinalValue = (float.Parse(strChunks[0]) - float.Parse(strUpgradeChunks[0])).ToString() + (value.Contains("%") ? "%" : string.Empty);
            }

            upgradedValue = (additive ? "+" : "-") + upgradedValue;
        }

        stat.GetComponent<UnitLevelUpStat>().SetUpgradeValues(name, value, upgradedValue, strFinalValue, image, fDelay);
    }

    private void AddPrefab()
    {
        // Clears models from a previous card; the destroyed children go away at the end of the
        // frame.
        foreach (Transform child in unitPlaceholder)
        {
            Destroy(child.gameObject);
        }

        unitShadow.enabled = false;
        // One model per variation, scaled by 50 and placed 50 local units apart along x.
        for (int i = 0; i < info.card.data.variations.Length; i++)
        {
            GameObject model = Instantiate(info.card.GetPrefab(i), unitPlaceholder, false);

            model.transform.localScale = Vector3.one * 50f;
            model.transform.localPosition = new Vector3(50 * i, 0f, 0f);

            // Only a child named Visual is checked for animators; a model without it stays
            // unanimated.
            Transform visuals = model.transform.FindDeepChild("Visual");

            if (visuals != null)
            {
                SpineAnimator animator = visuals.GetComponent<SpineAnimator>();

                if (animator)
                {
                    SetSpineAnimations(animator);
                }

                SpellAnimator spellAnimator = visuals.GetComponent<SpellAnimator>();

                if (spellAnimator)
                {
                    SetSpellAnimation(spellAnimator);
                }
            }
        }
    }

    /// <summary>
    /// Loops the first animation found on track 0: progress then idle for spells and buildings,
    /// move_90 then idle for troops; other types, or models with neither animation, are left alone.
    /// </summary>
    private void SetSpineAnimations(SpineAnimator animator)
    {
        if (info.card.type == CardType.Spell)
        {
            if (animator.HasAnimation("progress"))
            {
                animator.SetAnimation(0, "progress", true);
            }
            else if (animator.HasAnimation("idle"))
            {
                animator.SetAnimation(0, "idle", true);
            }
        }
        else if (info.card.type == CardType.Troop)
        {
            if (animator.HasAnimation("move_90"))
            {
                animator.SetAnimation(0, "move_90", true);
            }
            else if (animator.HasAnimation("idle"))
            {
                animator.SetAnimation(0, "idle", true);
            }
        }
        else if (info.card.type == CardType.Building)
        {
            if (animator.HasAnimation("progress"))
            {
                animator.SetAnimation(0, "progress", true);
            }
            else if (animator.HasAnimation("idle"))
            {
                animator.SetAnimation(0, "idle", true);
            }
        }
    }

    private void SetSpellAnimation(SpellAnimator animator)
    {
        animator.AnimateForDisplay();
    }
}
