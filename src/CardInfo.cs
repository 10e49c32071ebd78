/*
 * Full card view built on BasicCardInfo. UpdateInfo adds level, summon cost and card-count
 * progress according to the update mask, then refreshes the upgrade visuals and the purchase price
 * on every call. Selection sets the child Animator's selected flag and brings the card to the
 * front, and deselection clears it and the buttons value. UpdateCount computes upgradeAvailable,
 * which SetUpgradeVisuals reads to toggle the upgrade icon and hue cycling on the progress fill.
 */
using UnityEngine;
using UnityEngine.UI;
using Lockstep;

public class CardInfo : BasicCardInfo {

    public override void UpdateInfo()
    {
        base.UpdateInfo();

        if ((updateTypes & UpdateTypes.Level) != 0)
        {
            UpdateLevel(card.level);
        }

        if ((updateTypes & UpdateTypes.Cost) != 0)
        {
            UpdateCost(card.data.summonCost.ToInt());
        }

        if ((updateTypes & UpdateTypes.Count) != 0)
        {
            UpdateCount(card.count, card.data.rarity, card.level, card.GetUpgCount());
        }

        // Runs even when Count is masked out, in which case it uses the upgradeAvailable value
        // left by an earlier UpdateCount.
        SetUpgradeVisuals();
        UpdatePurchaseCost();
    }

    public override void OnSelected(bool reorder = true)
    {
        base.OnSelected(reorder);
        transform.GetComponentInChildren<Animator>().SetBool("selected", this.selected == true);

        // With reorder false the card keeps its place among its siblings.
        if (!reorder)
            return ;

        // For deck cards the parent moves to the end of its sibling list, otherwise the card
        // itself; in Unity UI the last sibling draws on top.
        if (deckCard)
        {

            transform.parent.SetAsLastSibling();
        }
        else
        {
            transform.SetAsLastSibling();
        }
    }

    public override void OnDeselect()
    {
        base.OnDeselect();
        transform.GetComponentInChildren<Animator>().SetBool("selected", selected);
        transform.GetComponentInChildren<Animator>().SetInteger("buttons", 0);
        SetAnimationValue("buttons", 0);
    }

    public override void SetAnimationValue(string animation, int value)
    {
        transform.GetComponentInChildren<Animator>().SetInteger(animation, value);
    }

    public void UpdateLevel(int level)
    {
        Transform level_txt = transform.FindDeepChild("LevelTxt");
        level_txt.GetComponent<Text>().text = LocalizedString.StringExtension.T("Level", "CARD_LEVEL") + " " + level;
    }

    public void UpdateCost(int cost)
    {
        Transform summonCost = transform.FindDeepChild("Cost");
        summonCost.GetComponent<Text>().text = cost.ToString();
    }

    public void UpdateCount(int count, Rarity rarity, int level, int upgradeCount)
    {
        Transform cardCount = transform.FindDeepChild("XpSlider/CardCount");
        // Cleared first so a card without a CardCount child never shows an upgrade.
        upgradeAvailable = false;
        Slider xpSlider = transform.FindDeepChild("XpSlider").GetComponent<Slider>();
        if (cardCount)
        {
            // An upgradeCount of 0 is shown as max level, with the Max label and a full bar, and
            // skips the division below.
            if (upgradeCount == 0)
            {
                cardCount.GetComponent<Text>().text = LocalizedString.StringExtension.T("Max", "COUNT_MAX");
                xpSlider.value = 1;
            }
            else
            {
                // The count string is looked up for level + 1, the requirement of the next level.
                cardCount.GetComponent<Text>().text = CardDisplayUtil.GetCardCountString(rarity, count, level + 1);
                // For example, holding 6 of 12 required cards sets the bar to 0.5.
                xpSlider.value = (float)count / (float)upgradeCount;
            }
            // An upgrade is offered only when the bar reads full and the card is not at max level.
            upgradeAvailable = xpSlider.value >= 1;
            upgradeAvailable = upgradeAvailable && !card.IsMaxLevel();
        }
        SetUpgradeVisuals();
        Transform fillArea = transform.FindDeepChild("XpSlider/Fill Area");
        // The fill is hidden at zero progress.
        if (fillArea)
            fillArea.gameObject.SetActive(xpSlider.value > 0);
    }

    void UpdatePurchaseCost()
    {
        Transform purchaseCost = this.transform.FindChild("PricePlate/PriceText");
        // Only views with a price plate show a price, fetched for a single card from the player's
        // shop helper.
        if (purchaseCost)
        {
            purchaseCost.GetComponent<Text>().text = GameContext.Instance.Player.shopHelper.GetCardPriceString(card.id, ShopHelper.CardAmount.One);
        }
    }

    public void SetUpgradeVisuals()
    {
        Transform icon = transform.FindDeepChild("XpSlider/UpgradeIcon");
        Transform fillArea = transform.FindDeepChild("XpSlider/Fill Area");

        // Hue cycling is changed only while the fill is active, so at zero progress it keeps its
        // earlier state.
        if (fillArea && fillArea.gameObject.activeSelf)
        {
            HSVController ctrl = fillArea.GetComponentInChildren<HSVController>();
            if (ctrl)
            {
                ctrl.CycleHue = upgradeAvailable;
            }
        }

        if (icon)
        {
            icon.gameObject.SetActive(upgradeAvailable);
        }
    }
}
