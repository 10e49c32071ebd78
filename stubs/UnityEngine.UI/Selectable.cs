// Stand-in for Unity's UnityEngine.UI.Selectable (engine is not rebuilt).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        public virtual void Select()
        {
            // Unity also returns while the event system is already selecting; this stub skips that
            // check.
            if (EventSystem.current == null)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
