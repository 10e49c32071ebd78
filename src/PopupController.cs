using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the "Popups" object. Shown popups form a stack, so Pop closes the one shown last.
/// </summary>
public class PopupController : MonoBehaviour
{
    public static PopupController main;

    private Popup[] popups;
    private List<Popup> shown = new List<Popup>();

    void Awake()
    {
        main = this;
        // Hidden popups are inactive, so inactive children are included.
        popups = GetComponentsInChildren<Popup>(true);
    }

    void OnDestroy()
    {
        if (main == this)
        {
            main = null;
        }
    }

    public Popup GetFirstPopup(PopupType type)
    {
        foreach (Popup popup in popups)
        {
            if (popup.type == type)
            {
                return popup;
            }
        }
        return null;
    }

    public Popup Show(PopupType type)
    {
        Popup popup = GetFirstPopup(type);
        shown.Remove(popup);
        shown.Add(popup);
        popup.Show();
        return popup;
    }

    public void Hide(PopupType type)
    {
        foreach (Popup popup in shown.ToArray())
        {
            if (popup.type == type)
            {
                Pop(popup);
            }
        }
    }

    public void Pop()
    {
        if (shown.Count > 0)
        {
            Pop(shown[shown.Count - 1]);
        }
    }

    public void Pop(Popup popup)
    {
        shown.Remove(popup);
        popup.Hide();
    }
}
