// Stand-in for Unity's UnityEngine.UI.ScrollRect (engine is not rebuilt): the scroll position is held, nothing is dragged or drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition;
    }
}
