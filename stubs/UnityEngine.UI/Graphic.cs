// Stand-in for Unity's UnityEngine.UI.Graphic (engine is not rebuilt): values are held, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;
    }
}
