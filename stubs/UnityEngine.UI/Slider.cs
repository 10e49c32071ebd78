// Stand-in for Unity's UnityEngine.UI.Slider (engine is not rebuilt): the value is held, kept within its range as in Unity.
using System;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;

        float valueHeld;

        public float value
        {
            get { return valueHeld; }
            set { valueHeld = Math.Clamp(value, minValue, maxValue); }
        }

        public float normalizedValue
        {
            get { return minValue == maxValue ? 0f : (value - minValue) / (maxValue - minValue); }
            set { this.value = minValue + (maxValue - minValue) * value; }
        }
    }
}
