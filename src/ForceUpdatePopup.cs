/*
 * Button handler that sends the player to the shop through the scene's Startup object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForceUpdatePopup : MonoBehaviour
{
    public void OnButtonClick()
    {
        FindObjectOfType<Startup>().GoToShop();
    }
}
