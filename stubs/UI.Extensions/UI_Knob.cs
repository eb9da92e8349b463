// Stand-in for Unity UI Extensions' UI_Knob (headless): holds knobValue and its OnValueChanged event; nothing turns.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class UI_Knob : Selectable
    {
        [Serializable]
        public class KnobFloatValueEvent : UnityEvent<float>
        {
        }

        public float knobValue;
        public KnobFloatValueEvent OnValueChanged = new KnobFloatValueEvent();
    }
}
