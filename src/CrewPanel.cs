using UnityEngine;

/// <summary>
/// The crew screen: one card is selected at a time, and its info opens the unit info popup with
/// the upgrade offered.
/// </summary>
public class CrewPanel : CrewController
{
    public enum Sort
    {
        Name,
        Rarity,
        Cost,
    }

    private BasicCardInfo selected;

    void Awake()
    {
        cardPopup = GameObject.Find("Popups").transform.FindChild("UnitInfoPopup").gameObject;
    }

    public override void OnCardSelection(BasicCardInfo info)
    {
        if (selected != null && selected != info)
        {
            selected.OnDeselect();
        }
        selected = info;
    }

    public override void OnInfo(BasicCardInfo info)
    {
        cardPopup.GetComponent<CrewInfoPopup>().SetCard(info, true);
        PopupController.main.Show(PopupType.UnitInfo);
    }

    public override void Deselect()
    {
        if (selected != null)
        {
            selected.OnDeselect();
            selected = null;
        }
    }
}
