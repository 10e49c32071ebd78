/*
 * Creates card views from prefabs and receives their selection callbacks; the virtual hooks are
 * empty in this class. CreateCrewCard instantiates the prefab, parents it while keeping its local
 * layout, and binds the card with this controller, so later selections come back through
 * OnCardSelection.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrewController : MonoBehaviour 
{
    [HideInInspector]
    public GameObject cardPopup;

    public GameObject unlockedCardPrefab;
    public GameObject lockedCardPrefab;

    public GameObject CreateCrewCard(Card card, GameObject prefabObj, Transform parent = null, bool deckCard = false)
    {
        // A null card is logged and yields null instead of a view.
        if (card == null)
        {
            Debug.LogError("Card doesn't exists!");
            return null;
        }

        GameObject cardObject = GameObject.Instantiate(prefabObj);

        if (parent != null)
            cardObject.transform.SetParent(parent, false);

        // The prefab must carry a BasicCardInfo or a subclass of it.
        BasicCardInfo info = cardObject.GetComponent<BasicCardInfo>();
        info.SetCard(card, this, deckCard);
        return cardObject;
    }

    public virtual void OnCardSelection(BasicCardInfo info)
    {
    }

    public virtual void OnUse()
    {
    }

    public virtual void OnInfo(BasicCardInfo info)
    {
    }

    public virtual void Deselect()
    {
    }
}
