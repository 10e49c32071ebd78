using UnityEngine;

/// <summary>
/// The battle HUD canvas.
/// </summary>
public class MatchCanvas : MonoBehaviour
{
    public void ShowGoToMenuPopup(bool show)
    {
        GetComponentInChildren<ReturnToMainMenuPopup>(true).gameObject.SetActive(show);
    }
}
