using LocalizedString;
using Lockstep;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unit info popup for an owned card, with its stats and, when opened from the crew, the upgrade.
/// Like LockedCrewInfoPopup, it is redrawn on every enable, so SetCard comes before it is shown.
/// </summary>
public class CrewInfoPopup : CardStatsHandler
{
    private BasicCardInfo info;
    private bool upgradable;

    private Text title;
    private Text description;
    private Text rarity;
    private Text type;
    private Text summonCost;
    private Text upgradeCost;
    private Image image;
    private GameObject upgradeButton;

    private bool initialized;

    void OnEnable()
    {
        Init();
        UpdatePanel();
    }

    private void Init()
    {
        if (!initialized)
        {
            title = transform.FindDeepChild("TitleText").GetComponent<Text>();
            description = transform.FindDeepChild("DescriptionText").GetComponent<Text>();
            rarity = transform.FindDeepChild("RarityValueText").GetComponent<Text>();
            type = transform.FindDeepChild("TypeValueText").GetComponent<Text>();
            summonCost = transform.FindDeepChild("SummonCostText").GetComponent<Text>();
            image = transform.FindDeepChild("UnitImage").GetComponent<Image>();
            upgradeButton = transform.FindDeepChild("UpgradeButton").gameObject;
            upgradeCost = transform.FindDeepChild("UpgradeButton/PrimaryText").GetComponent<Text>();
            stats = transform.FindDeepChild("StatsGrid").gameObject;

            initialized = true;
        }
    }

    /// <summary>
    /// Shops pass upgradable false: there the card is only looked at.
    /// </summary>
    public void SetCard(BasicCardInfo info, bool upgradable)
    {
        this.info = info;
        this.upgradable = upgradable;
        card = info.card;
    }

    private void UpdatePanel()
    {
        title.text = "Level".T("CARD_LEVEL") + " " + card.level + " " + card.data.title;
        description.text = card.data.description;
        summonCost.text = card.data.summonCost.ToInt().ToString();
        rarity.text = CardDisplayUtil.GetRarityName(card.data.rarity);
        type.text = CardDisplayUtil.GetUnitDisplayTypeName(card.data.displayType);
        image.sprite = card.data.icon;

        bool canUpgrade = upgradable && !card.IsMaxLevel() && card.count >= card.GetUpgCount();
        upgradeButton.SetActive(canUpgrade);
        if (canUpgrade)
        {
            upgradeCost.text = UpgradeUtils.UpgradeTables[card.data.rarity][card.level + 1].reqCash.ToString();
        }

        UpdateStats(card.level);
    }

    /// <summary>
    /// Spends the cards and cash the next level needs, then shows the level-up popup, which
    /// animates from the values before the upgrade.
    /// </summary>
    public void OnUpgrade()
    {
        Player player = Singleton<GameContext>.Instance.Player;
        UpgradeUtils.Upgrade upgrade = UpgradeUtils.UpgradeTables[card.data.rarity][card.level + 1];
        if (!player.HaveCash(upgrade.reqCash, true))
        {
            return;
        }

        int prevCount = card.count;
        int prevLevel = card.level;
        int prevUpgCount = card.GetUpgCount();

        player.DeductCash(upgrade.reqCash);
        card.count -= upgrade.reqCards;
        card.level++;
        player.AddXp(upgrade.xpReward);
        ViceAchievements.Instance.RecordProgress(ViceAchievements.Type.CardUpgrade, new CardCollectionProgressValue(card));
        player.SaveState();

        // The crew panel is filled again, so the tile this popup was opened from is drawn anew.
        Singleton<GameContext>.Instance.ui.SetDirty();
        Singleton<GameContext>.Instance.ui.Refresh();
        UpdatePanel();

        PopupController.main.Show(PopupType.UnitLevelUp).GetComponent<UnitLevelUpPopup>().SetCard(card, prevCount, prevLevel, prevUpgCount);
    }
}
