/*
 * Base for shops. It holds the content list and the last shown popup, and has empty virtual
 * methods that subclasses override.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Shop : MonoBehaviour
{
    public List<ShopItem.Content> content = new List<ShopItem.Content>();
    [HideInInspector] public GameObject popup;

    protected UnityEngine.Object shopItem;

    protected virtual void AddItems() {
        
    }

    public virtual void Refresh() {
        return;
    }

    public virtual void OnClick(ShopItem item) {
        return;
    }
}
