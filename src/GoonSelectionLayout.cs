using UnityEngine;

/// <summary>
/// Overlay shown over the goon card the player tapped. Over an empty slot it opens the user search
/// for a goon to fill it.
/// </summary>
public class GoonSelectionLayout : MonoBehaviour
{
    public GoonCard card;

    private GoonsPanel panel;

    public void SetPanel(GoonsPanel panel)
    {
        this.panel = panel;
    }

    void OnEnable()
    {
        if (card != null && card.GetGoon() == null)
        {
            PopupController.main.Show(PopupType.SearchUser).GetComponent<SearchUserPopup>().SetSearchTarget(true);
        }
    }
}
