/*
 * A panel shown or hidden by activating its game object, raising the matching event after each
 * change; subclasses may override Show and Hide.
 */
using System;
using UnityEngine;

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
