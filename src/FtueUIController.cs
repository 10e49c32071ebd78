using UnityEngine;

/// <summary>
/// Base for tutorials that run over the main menu.
/// </summary>
public abstract class FtueUIController : FtueController
{
    /// <summary>
    /// Turns swiping between the menu pages on or off; the tab buttons still change pages.
    /// </summary>
    protected void SetScrollEnabled(bool enabled)
    {
        MenuButtons menuButtons = GameObject.Find("HudBottomLayout").GetComponent<MenuButtons>();
        menuButtons.snap.GetComponent<ScrollRectEx>().isDragEnabled = enabled;
    }
}
