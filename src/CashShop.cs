/*
 * Builds a cash shop with three fixed offers. Awake caches the item grid, the price-plate grid,
 * the price-plate prefab, the resource confirmation popup and three item prefabs. Refresh then
 * clears both grids, refills the inherited content list and creates one item and one price plate
 * per entry. Item i uses prefab i, so the order of the content list decides which visual each
 * offer gets. Clicking an item plays a sound and, if the popup was found, fills the popup with
 * that item's content and shows it as a resource purchase.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LocalizedString;

public class CashShop : Shop
{
	Transform grid = null;
	Transform pricePlateGrid = null;
	Object pricePlate = null;
	ArrayList shopItems = new ArrayList();

	void Awake()
	{
		grid = this.transform.FindDeepChild("ShopCashGrid");
		pricePlateGrid = this.transform.FindDeepChild("CashGridPlates");
		pricePlate = GSResources.Load("Prefabs/UI/Shop/PricePlates/PricePlateContainerChip");
		popup = GameObject.Find("Popups").transform.FindChild("ResourcesConfirmationPopup").gameObject;
		// Loads ShopCashItem1 to ShopCashItem3; AddItems indexes this list by content position, so
		// it must hold at least as many prefabs as InitDefaultItems adds.
		for (int c = 0; c < 3; c++)
		{
			shopItems.Add(GSResources.Load("Prefabs/UI/Shop/ShopCash/ShopCashItem" + (c + 1)));
		}
	}

	void Clear()
	{
		foreach (Transform child in grid)
		{
			Destroy(child.gameObject);
		}
		foreach (Transform child in pricePlateGrid)
		{
			Destroy(child.gameObject);
		}
	}

	protected override void AddItems()
	{
		for (int i = 0; i < content.Count; ++i)
		{
			GameObject newItem = Instantiate(shopItems[i] as Object) as GameObject;
			GameObject newPlate = Instantiate(pricePlate) as GameObject;
			// Plates go into their own grid in the same order as the items, so plate i lines up
			// with item i.
			newPlate.transform.SetParent(pricePlateGrid, false);
			newPlate.transform.FindDeepChild("PriceText").GetComponent<Text>().text = content[i].price;
			newItem.transform.SetParent(grid, false);
			newItem.GetComponent<CashShopItem>().Init(this,content[i]);
		}
	}

	public override void Refresh()
	{
		Clear();
		InitDefaultItems();
		AddItems();
	}

	public override void OnClick(ShopItem item)
	{
		AudioManager.Instance.PlaySound(AudioManager.SoundClip.SelectCard);
		if (popup)
		{
			popup.GetComponent<ResourceConfirmationPopup>().Init(item.GetContent());
			PopupController.main.Show(PopupType.ResourcePurchase);
		}
	}

	private void InitDefaultItems()
	{
		// Cleared first so that repeated Refresh calls replace the three offers instead of
		// appending more.
		content.Clear();
		content.Add(new ShopItem.Content(
			"vice_exchange_small",
			"Small amount".T("SHOP_CASH_1_TITLE"),
			"Get small amount of cash".T("SHOP_CASH_1_DESCRIPTION"),
			360,
			"20",
			20,
			"cash_iap_a"
		));
		content.Add(new ShopItem.Content(
			"vice_exchange_medium",
			"Medium amount".T("SHOP_CASH_2_TITLE"),
			"Get medium amount of cash".T("SHOP_CASH_2_DESCRIPTION"),
			1800,
			"90",
			90,
			"cash_iap_b"
		));
		content.Add(new ShopItem.Content(
			"vice_exchange_big",
			"Big amount".T("SHOP_CASH_3_TITLE"),
			"Get big amount of cash".T("SHOP_CASH_3_DESCRIPTION"),
			4400,
			"200",
			200,
			"cash_iap_c"
		));
	}
}
