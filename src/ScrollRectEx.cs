using UnityEngine.UI;

/// <summary>
/// Scroll view whose dragging can be turned off.
/// </summary>
public class ScrollRectEx : ScrollRect
{
    public bool isDragEnabled = true;

    public void ResetPosition()
    {
        horizontalNormalizedPosition = 0f;
    }
}
