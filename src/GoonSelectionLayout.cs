using UnityEngine;

/// <summary>
/// Overlay shown over the goon card the player tapped.
/// </summary>
public class GoonSelectionLayout : MonoBehaviour
{
    public GoonCard card;

    private GoonsPanel panel;

    public void SetPanel(GoonsPanel panel)
    {
        this.panel = panel;
    }
}
