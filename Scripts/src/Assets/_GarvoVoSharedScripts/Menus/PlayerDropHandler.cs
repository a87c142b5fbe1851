using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A seat of the lobby: Content is the player sitting in it (a child of the seat), Empty shows
/// while nobody does. A dragged lobby player dropped here takes the seat.
/// </summary>
public class PlayerDropHandler : MonoBehaviour, IDropHandler
{
    public GameObject Content;
    public GameObject Empty;

    /// <summary>
    /// Forgets a Content that has left the seat and shows Empty accordingly.
    /// </summary>
    public void CheckContent()
    {
        if (Content != null && Content.transform.parent != transform)
        {
            Content = null;
        }
        Empty.SetActive(Content == null);
    }

    public void OnDrop(PointerEventData eventData)
    {
        var drag = eventData.pointerDrag.GetComponent<PlayerDragHandler>();
        if (drag == null || drag.DragState != DragState.Dragging)
        {
            return;
        }
        FindObjectOfType<NewGameManager>(true).PlayerDropped(eventData.pointerDrag, this);
    }
}
