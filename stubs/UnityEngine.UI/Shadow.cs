// Stand-in for Unity's UnityEngine.UI.Shadow and Outline (engine is not rebuilt): the effect values are held, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow
    {
    }
}
