/*
 * Fills a cash shop entry's image, title and quantity text from its content, taking the sprite
 * from the shop spritesheet by image path.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashShopItem : ShopItem
{
	public override void UpdateItem()
	{
		transform.Find("CashIapImage").GetComponent<Image>().sprite = (new Spritesheet(Spritesheet.Name.Shop)).GetSprite(GetImagePath());
		transform.Find("TitleText").GetComponent<Text>().text = content.title;
		transform.Find("ItemAmount/QuantityText").GetComponent<Text>().text = content.value.ToString();
	}

	public override string GetImagePath()
	{
		return content.imagePath;
	}
}
