/*
 * Confirmation popup that buys the item's value in cash, paid with chips. Init must run before the
 * popup is enabled for its text to show.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceConfirmationPopup : MonoBehaviour
{
    ShopItem.Content content;

    void OnEnable() {
        UpdateInfo();
    }

    public void Init(ShopItem.Content content) {
        this.content = content;
    }

    public void OnPurchase() {

        Player player = GameContext.Instance.Player;

        // The popup closes before the chip check, so it also closes when the player can't pay, and
        // in that case nothing else happens.
        PopupController.main.Pop();

        // priceValue is cast down to an int, so any fraction is dropped: 49.9 becomes 49.
        if(player.HaveChips((int) content.priceValue) == true)
        {
            GameContext.Instance.GA.LogEvent(GAWrapper.EventCategory.Cash, "Buy", content.value.ToString(), 1);

            player.PayChips((int) content.priceValue);
            player.AddCash(content.value);
            player.SaveState();
            GameContext.Instance.ui.SetDirty();
            GameContext.Instance.ui.Refresh();
        }
        
    }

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
