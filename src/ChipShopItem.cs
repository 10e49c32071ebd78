/*
 * Shows a chip shop entry's icon from the shop spritesheet, its title, and its content value in
 * the cost text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChipShopItem : ShopItem
{
	public override void UpdateItem()
	{
		transform.Find("ChipIapImage").GetComponent<Image>().sprite = (new Spritesheet(Spritesheet.Name.Shop)).GetSprite(content.imagePath);
		transform.Find("TitleText").GetComponent<Text>().text = content.title;
		transform.Find("CostText").GetComponent<Text>().text = content.value.ToString();
	}
}
