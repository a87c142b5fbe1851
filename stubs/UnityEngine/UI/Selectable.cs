// Stand-in for the Unity engine's UI: Button, Toggle and InputField. The host's `press` line invokes a
// button's onClick, or flips a toggle (which calls its onValueChanged); `type` fills an input field.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        public bool interactable { get; set; } = true;
    }

    // Setting isOn to a new value calls onValueChanged with it, as Unity does.
    public class Toggle : MonoBehaviour
    {
        private bool on;

        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
