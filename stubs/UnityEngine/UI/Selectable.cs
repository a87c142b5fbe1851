// Stand-in for the Unity engine's UI: Button and Toggle. The host's `press` line invokes a
// button's onClick, or flips a toggle.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        public bool interactable { get; set; } = true;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn { get; set; }
    }
}
