using System;
using UnityEngine;

/// <summary>
/// A panel that is shown and hidden by a controller and tells listeners when it happens.
/// </summary>
public class ExPanel : MonoBehaviour
{
    public event Action OnPanelShown;
    public event Action OnPanelHide;

    public virtual void Show()
    {
        gameObject.SetActive(true);
        if (OnPanelShown != null)
        {
            OnPanelShown();
        }
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
        if (OnPanelHide != null)
        {
            OnPanelHide();
        }
    }
}
