// Stand-in for the Unity engine's UI: Slider. It holds its value between minValue and maxValue;
// setting a new value calls onValueChanged, as Unity does. Dragged (the host's `drag` line), the
// pointer's x along the slider's length, centred on its screen point, sets the value. The host's
// `screen` line prints its value.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour, IDragHandler
    {
        private float current;

        public float minValue { get; set; }

        public float maxValue { get; set; } = 1f;

        public bool wholeNumbers { get; set; }

        // The slider's length on the screen in pixels (in Unity, its RectTransform's width).
        public float length { get; set; } = 400f;

        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

        public float value
        {
            get { return current; }
            set
            {
                float v = System.Math.Min(System.Math.Max(value, minValue), maxValue);
                if (wholeNumbers)
                {
                    v = (float)System.Math.Round(v);
                }
                if (v == current)
                {
                    return;
                }
                current = v;
                onValueChanged.Invoke(v);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            float t = Mathf.Clamp01((eventData.position.x - transform.position.x) / length + 0.5f);
            value = minValue + (maxValue - minValue) * t;
        }
    }
}
