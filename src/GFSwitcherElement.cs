using System;
using UnityEngine;

/// <summary>
/// One tab button of the godfather panel; its button calls OnClick.
/// </summary>
public class GFSwitcherElement : MonoBehaviour
{
    public GoonsPanel.GoonTabs tab;

    public event Action<GoonsPanel.GoonTabs> onTabSelected;

    public void OnClick()
    {
        if (onTabSelected != null)
        {
            onTabSelected(tab);
        }
    }
}
