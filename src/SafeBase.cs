using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LocalizedString;

/// <summary>
/// A safe slot in the menu: the safe it shows, its open button and the unlock popup it opens.
/// </summary>
public class SafeBase : MonoBehaviour
{
    /// <summary>
    /// UI sprite name of each safe type.
    /// </summary>
    public static readonly Dictionary<Safe.Type, string> Icons = new Dictionary<Safe.Type, string>
    {
        { Safe.Type.Regular, "safe_regular" },
        { Safe.Type.Reinforced, "safe_reinforced" },
        { Safe.Type.Titanium, "safe_titanium" },
        { Safe.Type.Golden, "safe_golden" },
        { Safe.Type.Skull, "safe_skull" }
    };

    public Safe safe;

    protected Text open;
    protected GameObject openBtn;
    protected GameObject safeUnlockPopup;

    protected virtual void Awake()
    {
        openBtn = transform.FindDeepChild("OpenButton").gameObject;
        open = transform.FindDeepChild("OpenText").GetComponent<Text>();
    }

    /// <summary>
    /// Shows the shared safe popup filled for this safe; subclasses then set up the controls their
    /// safe needs.
    /// </summary>
    protected virtual void ShowUnlockPopup()
    {
        safeUnlockPopup = PopupController.main.Show(PopupType.SafePopup).gameObject;

        SafePopup popup = safeUnlockPopup.GetComponent<SafePopup>();
        popup.SetSafeImageState(SafePopup.SafeImageState.Normal);
        popup.safeItem = this;

        safeUnlockPopup.transform.FindDeepChild("BriefcaseImage").GetComponent<Image>().sprite = new Spritesheet(Spritesheet.Name.UI).GetSprite(Icons[safe.type]);
        safeUnlockPopup.transform.FindDeepChild("TitleText").GetComponent<Text>().text = safe.type.ToString().T("SAFE_TYPE_" + safe.type.ToString().ToUpper()) + " " + "Safe".T("SAFE");
        safeUnlockPopup.transform.FindDeepChild("ArenaText").GetComponent<Text>().text = ArenaUtil.Arenas[safe.city].name;
        safeUnlockPopup.transform.FindDeepChild("Gold/ValueText").GetComponent<Text>().text = SafeUtils.GetGoldMinString(safe.type, safe.city);
    }
}
