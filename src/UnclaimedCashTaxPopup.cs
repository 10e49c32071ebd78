using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tribute waiting for the player: cash from the goons, or chips from one sender.
/// </summary>
public class UnclaimedCashTaxPopup : MonoBehaviour
{
    private bool chips;

    public void SetupCash(int amount)
    {
        chips = false;
        Setup(amount);
        transform.FindDeepChild("NameText").gameObject.SetActive(false);
    }

    public void SetupChips(int amount, string playerName)
    {
        chips = true;
        Setup(amount);
        GameObject nameText = transform.FindDeepChild("NameText").gameObject;
        nameText.SetActive(true);
        nameText.GetComponent<Text>().text = playerName;
    }

    private void Setup(int amount)
    {
        transform.FindDeepChild("AmountText").GetComponent<Text>().text = amount.ToString();
        transform.FindDeepChild("IconImageCash").gameObject.SetActive(!chips);
        transform.FindDeepChild("IconImageChips").gameObject.SetActive(chips);
    }

    /// <summary>
    /// The popup closes first, because claiming chips may at once show it again for the next
    /// sender.
    /// </summary>
    public void OnClaim()
    {
        GetComponent<Popup>().Pop();
        if (chips)
        {
            Singleton<GameContext>.Instance.Player.gf.OnClaimChipsTax();
        }
        else
        {
            Singleton<GameContext>.Instance.Player.gf.OnClaimCashTax();
        }
    }
}
