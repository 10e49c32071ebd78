/*
 * Shows the menu pages that are on screen and hides the rest, checked every frame against the
 * horizontal scroll position; disabling the component shows every page again.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuHider : MonoBehaviour
{
    private ScrollRectEx scroll;
    private RectTransform content;
    private List<MenuContent> menus = new List<MenuContent>();
    
    void Awake()
    {
        scroll = GetComponent<ScrollRectEx>();
        content = transform.FindDeepChild("Content").GetComponent<RectTransform>();
    }
    
    void Start()
    {
        // The child order under Content sets the page index that Update uses.
        foreach (Transform t in content)
        {
            menus.Add(t.GetComponent<MenuContent>());
        }
    }
    
    void OnDisable()
    {
        foreach (MenuContent menu in menus)
        {
            menu.Show();
        }
    }
    
    void Update()
    {
        int pageIndex = 0;
        float scrollPos = scroll.horizontalNormalizedPosition;
        
        foreach (MenuContent menu in menus)
        {
            // If true, page is visible
            bool pageVisible = pageIndex == Mathf.FloorToInt((scrollPos + 0.0075f) * 4f) || pageIndex == Mathf.CeilToInt((scrollPos - 0.0075f) * 4f);
            
            // Turn page off and on
            if (pageVisible && !menu.Enabled)
            {
                menu.Show();
            }
            else if (!pageVisible && menu.Enabled)
            {
                menu.Hide();
            }
            
            pageIndex++;
        }
    }
}
