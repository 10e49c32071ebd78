// Stand-in for Unity's UnityEngine.UI.Image (engine is not rebuilt): values are held, nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;

        float fillAmountValue = 1f;

        public float fillAmount
        {
            get { return fillAmountValue; }
            set { fillAmountValue = Math.Clamp(value, 0f, 1f); }
        }
    }
}
