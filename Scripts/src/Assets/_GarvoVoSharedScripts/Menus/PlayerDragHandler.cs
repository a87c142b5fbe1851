using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a lobby player: the drag starts once the pointer has gone DragTriggerDist in an allowed
/// direction, the player follows the pointer, and unless a seat took it (PlayerDropHandler) it
/// goes back where it was.
/// </summary>
public class PlayerDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public DragTriggerDir DragTriggerDir = DragTriggerDir.Both;
    [HideInInspector]
    public DragState DragState = DragState.Waiting;

    private Vector2 startPointer;
    private Transform startParent;
    private Vector3 startLocalPosition;

    public void OnBeginDrag(PointerEventData eventData)
    {
        startPointer = eventData.position;
        startParent = transform.parent;
        startLocalPosition = transform.localPosition;
        DragState = DragState.TriggerDist;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (DragState == DragState.TriggerDist)
        {
            Vector2 move = eventData.position - startPointer;
            bool horizontal = System.Math.Abs(move.x) >= ParameterHolder.Instance.DragTriggerDist
                && (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Horizontal);
            bool vertical = System.Math.Abs(move.y) >= ParameterHolder.Instance.DragTriggerDist
                && (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Vertical);
            if (horizontal || vertical)
            {
                DragState = DragState.Dragging;
            }
        }
        if (DragState == DragState.Dragging)
        {
            transform.position = new Vector3(eventData.position.x, eventData.position.y, 0f);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // A seat that took the player has moved it already.
        if (transform.parent == startParent)
        {
            transform.localPosition = startLocalPosition;
        }
        DragState = DragState.Waiting;
    }
}
