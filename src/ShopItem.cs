/*
 * One entry in a shop. Init stores its shop and content and redraws the item, and a click passes
 * the item back to its shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
	public class Content
	{
		public string id;
		public string title;
		public string description;
		public int value;
		public float priceValue;
		public string price;
		public string imagePath;

        

		public Content(string id, string title, string description, int amount, string price, float priceValue, string imagePath)
		{
			this.id = id;
			// The title is cut at the first '(', so "Gold (x2)" becomes "Gold " with the trailing
			// space kept.
			this.title = title.Split('(')[0];
			this.description = description;
			this.value = amount;
			this.price = price;
			this.priceValue = priceValue;
			this.imagePath = imagePath;
		}
	}

	protected Shop shop;
	protected Content content;

	public virtual void Init(Shop shop, Content content)
	{
		this.shop = shop;
		this.content = content;
		// Subclasses override UpdateItem to draw the item; the base version does nothing.
		this.UpdateItem();
	}

	public virtual void OnClick()
	{
		shop.OnClick(this);
	}

	public Content GetContent()
	{
		return content;
	}

	public virtual string GetImagePath() {
		return content.imagePath;
	}

	public virtual void UpdateItem()
	{
		return;
	}
}
