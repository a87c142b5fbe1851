// Stand-in for the Unity engine: Canvas (marks a UI tree; the host takes the position of an object
// under a canvas as its screen point) and CanvasGroup (a fade and raycast switch for a UI subtree;
// the host's `screen` line leaves out texts under a group with alpha 0).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool blocksRaycasts { get; set; } = true;
    }
}
