// Stand-in for Unity's UnityEngine.UI.Slider (engine is not rebuilt): the value is held, kept within the range 0 to 1 as in Unity.
using System;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        float valueHeld;

        public float value
        {
            get { return valueHeld; }
            set { valueHeld = Math.Clamp(value, 0f, 1f); }
        }

        // The range is 0 to 1, so the normalized value is the value.
        public float normalizedValue
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
