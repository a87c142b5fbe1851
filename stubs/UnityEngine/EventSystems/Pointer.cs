// Stand-in for the Unity engine's event system: the drag and drop handler interfaces and the
// pointer data handed to them. The host's `drag` line calls them as the event system would.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        // The pointer in screen pixels.
        public Vector2 position { get; set; }

        // The GameObject being dragged.
        public GameObject pointerDrag { get; set; }
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}
