/*
 * Draws a safe shop item. Its sprite comes from the content's image path, and its name is the
 * localized safe type followed by the localized word for safe.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalizedString;

public class SafeShopItem : ShopItem
{
    public override void UpdateItem() {
        transform.Find("SafeIapImage").GetComponent<Image>().sprite = new Spritesheet(Spritesheet.Name.UI).GetSprite(content.imagePath);

        Safe.Type type = SafeUtils.IdMap[content.id];
        transform.Find("SafeNameText").GetComponent<Text>().text = type.ToString().T("SAFE_TYPE_" + type.ToString().ToUpper()) + " " + "Safe".T("SAFE");
    }

}
