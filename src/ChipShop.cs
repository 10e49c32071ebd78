/*
 * Builds the chip shop from in-app purchase data. Refresh clears four grids and rebuilds content
 * from config entries that are marked enabled and whose store product is available. It then places
 * one item and one price plate per entry: the first three go to the top grids and the rest to the
 * bottom grids. Titles, descriptions and prices come from the store product's localized metadata,
 * while amount and icon come from the config. Clicking an item opens the in-app purchase
 * confirmation popup with that item's content.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Collections;
public class ChipShop : Shop
{
	Transform topGrid = null;
	Transform bottomGrid = null;
	Transform topGridPlates = null;
	Transform bottomGridPlates = null;
	GameObject pricePlate = null;

	[HideInInspector]
	public bool itemsCreated = false;
	ArrayList shopItems = new ArrayList();

	void Awake()
	{
		topGrid = this.transform.FindDeepChild("TopChipGrid");
		bottomGrid = this.transform.FindDeepChild("BottomChipGrid");
		topGridPlates = this.transform.FindDeepChild("TopChipGridPlates");
		bottomGridPlates = this.transform.FindDeepChild("BottomChipGridPlates");
		pricePlate = GSResources.Load("Prefabs/UI/Shop/PricePlates/PricePlateContainer") as GameObject;
		shopItem = GSResources.Load("Prefabs/UI/Shop/ShopChipItem");
		popup = GameObject.Find("Popups").transform.FindChild("IAPConfirmationPopup").gameObject;
	}

	void Clear()
	{
		foreach (Transform child in topGrid)
		{
			Destroy(child.gameObject);
		}
		foreach (Transform child in bottomGrid)
		{
			Destroy(child.gameObject);
		}
		foreach (Transform child in topGridPlates)
		{
			Destroy(child.gameObject);
		}
		foreach (Transform child in bottomGridPlates)
		{
			Destroy(child.gameObject);
		}
	}

	protected override void AddItems()
	{
		for (int i = 0; i < content.Count; ++i)
		{
			GameObject newPlate = Instantiate(pricePlate);
			GameObject newItem = Instantiate(shopItems[i] as GameObject);
			// Indices 0 to 2 fill the top row; with five entries, indices 3 and 4 land in the
			// bottom row.
			if(i < 3)
			{
				newPlate.transform.SetParent(topGridPlates, false);
				newItem.transform.SetParent(topGrid, false);
			}
			else
			{
				newPlate.transform.SetParent(bottomGridPlates, false);
				newItem.transform.SetParent(bottomGrid, false);
			}
			
			newPlate.transform.FindDeepChild("PriceText").GetComponent<Text>().text = content[i].price;
			newItem.GetComponent<ChipShopItem>().Init(this, content[i]);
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
			popup.GetComponent<IAPConfirmationPopup>().Init(item.GetContent());
			PopupController.main.Show(PopupType.IAP);
		}
	}

	
	private void InitDefaultItems()
	{
		content.Clear();
		
		JSONObject inappConfig = Singleton<GameContext>.Instance.Config.GetInappConfig();
		// With no config, content stays empty and shopItems keeps its earlier prefabs, so AddItems
		// creates nothing.
		if(inappConfig != null)
		{
			foreach(JSONObject obj in Singleton<GameContext>.Instance.Config.GetInappConfig().list)
			{
				// Only the exact string "true" enables an entry.
				if(obj["enabled"].str == "true")
				{
					string productId = obj["id"].str;

					Product product = Singleton<GameContext>.Instance.InappController.GetProduct(productId);
					// Products the controller doesn't return, or reports as unavailable, are
					// dropped, so later entries move up and take lower prefab indices.
					if(product != null && product.availableToPurchase)
					{
						// int.Parse throws if the config amount is not an integer string.
						content.Add(new ShopItem.Content(
							productId,
							product.metadata.localizedTitle,
							product.metadata.localizedDescription,
							int.Parse(obj["amount"].str),
							product.metadata.localizedPriceString,
							(float)product.metadata.localizedPrice,
							obj["icon"].str
						));		
					}	
				}
			}

			// Prefabs are reloaded to match the filtered count: entry c gets ShopChipItem(c+1), so
			// AddItems' index into shopItems stays in range.
			shopItems.Clear();
			for(int c = 0; c < content.Count; c++)
			{							
				shopItems.Add(GSResources.Load("Prefabs/UI/Shop/ShopChip/ShopChipItem" + (c + 1)));
			}
		}
	}
}
