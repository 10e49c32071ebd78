/*
 * Name entry popup: each time it is enabled it clears the stored name and focuses the input field
 * in the next Update. SetName stores the entered text, and OnConfirm applies names of three or
 * more characters, saves the player and closes.
 */
using LocalizedString;
using UnityEngine.UI;
using UnityEngine;

public class NameChange : MonoBehaviour
{
    private bool focus;
    private InputField input;
    private string strName = string.Empty;

    private void Awake()
    {
        input = transform.FindDeepChild("InputField").GetComponent<InputField>();
    }

    private void Update()
    {
        // Focus is applied once, on the first Update after enabling.
        if (focus)
        {
            input.Select();
            input.ActivateInputField();
            focus = false;
        }
    }

    private void OnEnable()
    {
        strName = string.Empty;
        focus = true;
    }

    public void SetName(string strName)
    {
        this.strName = strName;
    }

    /// <summary>
    /// An empty name only refocuses the field; one or two characters show a message and keep the
    /// popup open.
    /// </summary>
    public void OnConfirm()
    {
        if (strName.Length > 0)
        {
            if (strName.Length > 2)
            {
                Singleton<GameContext>.Instance.ui.SetPlayersName(strName);
                Singleton<GameContext>.Instance.Player.SaveState();

                GetComponent<Popup>().Pop();
            }
            else
            {
                Singleton<GameContext>.Instance.ui.ShowMessage("Name should be at least 3 characters".T("MIN_NAME_LENGTH"));
            }
        }
        else
        {
            input.Select();
            input.ActivateInputField();
        }
    }
}
