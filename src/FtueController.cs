/*
 * Base for tutorial scenes. Awake collects every FtuePopup under FtueCanvas, including inactive
 * ones. Update counts delay seconds that are not spent in a cutscene, then calls StartFtue once
 * and FtueUpdate every frame after. Subclasses show and hide hints by id.
 */
using UnityEngine;

public abstract class FtueController : MonoBehaviour
{

    public float delay = 3.5f;
    protected int activePopup = -1;
    protected FtuePopup[] popups;
    float launchTime;
    bool hasLaunched;

    private GameObject cutsceneScreen = null;

    protected virtual void Awake()
    {
        GameObject ftueCanvas = GameObject.Find("FtueCanvas");
        if (ftueCanvas != null)
        {
            popups = ftueCanvas.GetComponentsInChildren<FtuePopup>(true);
        }

        GameObject windows = GameObject.Find("Windows");
        if (windows != null)
        {
            cutsceneScreen = windows.transform.FindChild("Cutscenes").gameObject;
        }
    }

    protected virtual void Start()
    {
        launchTime = 0f;
        hasLaunched = false;
    }

    protected virtual void Update()
    {
        // The timer pauses while the cutscene screen is active, so cutscene time does not count
        // toward delay.
        if (cutsceneScreen != null && cutsceneScreen.activeSelf)
        {
            return;
        }

        // At the default 3.5 and 60 fps, launch happens after about 210 frames.
        if (launchTime < delay)
        {
            launchTime += Time.deltaTime;
        }
        else
        {
            if (!hasLaunched)
            {
                StartFtue();
                hasLaunched = true;
            }

            FtueUpdate();
        }
    }

    /// <summary>
    /// A linear search where the first match wins; it returns null for an unknown id, so ShowPopup
    /// or HidePopup with that id throws NullReferenceException.
    /// </summary>
    protected FtuePopup GetPopupById(int popupId)
    {
        for (var i = 0; i < popups.Length; i++)
        {
            if (popups[i].popupId == popupId)
            {
                return popups[i];
            }
        }

        return null;
    }

    protected void ShowPopup(int popupId)
    {
        // Records the last id shown; HidePopup does not reset it.
        activePopup = popupId;
        GetPopupById(popupId).gameObject.SetActive(true);
    }

    protected void HidePopup(int popupId)
    {
        GetPopupById(popupId).gameObject.SetActive(false);
    }

    protected abstract void StartFtue();
    protected abstract void FtueUpdate();
}
