using UnityEngine;

/// <summary>
/// Asks whether to leave the match for the main menu.
/// </summary>
public class ReturnToMainMenuPopup : MonoBehaviour
{
    public void OnCancel()
    {
        gameObject.SetActive(false);
    }
}
