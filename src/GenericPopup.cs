/*
 * Fills a reusable popup's title, description and button label; the three Text components are
 * looked up by child name in Awake, so Setup must run after Awake.
 */
using LocalizedString;
using UnityEngine;
using UnityEngine.UI;

public class GenericPopup : MonoBehaviour
{
    private Text btnText;
    private Text titleText;
    private Text descriptionText;

    private void Awake()
    {
        btnText = transform.FindDeepChild("PrimaryText").GetComponent<Text>();
        titleText = transform.FindDeepChild("TitleText").GetComponent<Text>();
        descriptionText = transform.FindDeepChild("DescriptionText").GetComponent<Text>();
    }

    public void Setup(string title, string description, string button = null)
    {
        titleText.text = title;
        descriptionText.text = description;

        // A null label falls back to the localized "Ok"; an empty string is not null, so it is
        // kept and the button shows no text.
        if (button != null)
        {
            btnText.text = button;
        }
        else
        {
            btnText.text = "Ok".T("GENERIC_BUTTON_OK");
        }
    }
}
