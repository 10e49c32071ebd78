// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup (engine is not rebuilt): the layout values are held, children are not moved.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = Vector2.zero;
    }
}
