using System;
using UnityEngine;

/// <summary>
/// A tutorial hint on the FtueCanvas. FtueController shows and hides it by activating its object,
/// so the events follow OnEnable and OnDisable.
/// </summary>
public class FtuePopup : MonoBehaviour
{
    public int popupId;

    public event Action<FtuePopup> onFtuePopupShown;
    public event Action<FtuePopup> onFtuePopupHid;

    void OnEnable()
    {
        if (onFtuePopupShown != null)
        {
            onFtuePopupShown(this);
        }
    }

    void OnDisable()
    {
        if (onFtuePopupHid != null)
        {
            onFtuePopupHid(this);
        }
    }
}
