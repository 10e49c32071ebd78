/*
 * On close, grants the free green chips through the tracker found once in Awake on the main menu's
 * SlotsBG child, then pops this popup.
 */
using UnityEngine;

public class FreeGreenChips : MonoBehaviour
{
    private FreeGreenChipsTracker tracker;

    private void Awake()
    {
        tracker = Singleton<GameContext>.Instance.ui.mainMenu.transform.FindDeepChild("SlotsBG").GetComponent<FreeGreenChipsTracker>();
    }

    public void Close()
    {
        tracker.TakeFreeGreenChips();
        GetComponent<Popup>().Pop();
    }
}
