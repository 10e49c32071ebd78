/*
 * Confirmation popup for a store purchase. Init stores the item, enabling the popup fills in its
 * text and image, and OnPurchase either grants chips at once or starts a store purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPConfirmationPopup : MonoBehaviour
{
    ShopItem.Content content;

    void OnEnable() {
        UpdateInfo();
    }

    public void Init(ShopItem.Content content) {
        this.content = content;
    }

    public void OnPurchase() {

        // Editor builds and non-mobile debug builds skip the store. They add the chips directly
        // and set an unsent gift of 5% rounded, so 1000 chips give a gift of 50.
        if(Application.isEditor || (Debug.isDebugBuild && !Application.isMobilePlatform))
        {
            Player player = GameContext.Instance.Player;
            player.AddChips(content.value);

            var gift = Mathf.RoundToInt(content.value * 0.05f);
            GameContext.Instance.Player.gf.SetUnsentChipsGift(gift);

            GameContext.Instance.ui.Refresh();
            PopupController.main.Pop();
        }
        else
        {
            GameContext.Instance.ui.ShowSpinner();
            
            // InappController hides the spinner when the store answers, and grants chips only when paid.
            GameContext.Instance.InappController.BuyProductID(content.id);
        }


    }

    /// <summary>
    /// Leaves the popup unchanged if Init was not called before it was enabled; a later Init shows
    /// only on the next enable.
    /// </summary>
    void UpdateInfo() {


        if(content != null)
        {


            transform.FindDeepChild("TitleText").GetComponent<Text>().text = content.title;
            transform.FindDeepChild("DescriptionText").GetComponent<Text>().text = content.description;
            transform.FindDeepChild("IllustrationImage").GetComponent<Image>().sprite = new Spritesheet(Spritesheet.Name.Shop).GetSprite(content.imagePath);

            transform.FindDeepChild("PrimaryText").GetComponent<Text>().text = content.price;
        }
    }
}
