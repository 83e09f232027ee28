// Stand-in for the Unity engine's UI components, with only the members that src/ and the host call.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Button : Component
    {
    }

    public class Image : Component
    {
        public Color color;
    }

    public class Slider : Component
    {
        private float _value, _maxValue = 1;

        /// <summary>
        /// The listener that the scene wires to the slider; it runs when the value changes.
        /// </summary>
        public Action<float> onValueChanged;

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                this.value = _value;
            }
        }

        /// <summary>
        /// Kept within 0 and maxValue.
        /// </summary>
        public float value
        {
            get { return _value; }
            set
            {
                float clamped = Math.Clamp(value, 0, _maxValue);
                if (clamped != _value)
                {
                    _value = clamped;
                    onValueChanged?.Invoke(clamped);
                }
            }
        }
    }
}
