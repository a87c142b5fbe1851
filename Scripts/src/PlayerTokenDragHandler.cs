/*
 * Lets a token be dragged across the ground plane once the pointer has moved far enough along an
 * allowed axis, then returns it to where it started. OnBeginDrag records the start pointer and
 * token positions and sets the shared draggedObject. OnDrag waits in TriggerDist until the pointer
 * passes DragTriggerDist on an axis that DragTriggerDir permits, then follows the pointer.
 * OnEndDrag snaps or tweens the token back and resets the state to Waiting.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.GameScreen;

public class PlayerTokenDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{

    private Vector3 startMousePosition;
    private Vector3 startPosition;
    private float startDistance;
    [HideInInspector]
    public DragState DragState;

    public DragTriggerDir DragTriggerDir = DragTriggerDir.None;
    /// <summary>
    /// Static, so it is shared by every handler and points at whichever token began dragging last.
    /// </summary>
    public static PlayerTokenDragHandler draggedObject;


    public void OnBeginDrag(PointerEventData eventData)
    {
        startMousePosition = Input.mousePosition;
        DragState = DragState.TriggerDist;
        draggedObject = this;
        startPosition = draggedObject.transform.position;
        startDistance = Vector3.Distance(startPosition, Camera.main.transform.position);
    }


    public void OnDrag(PointerEventData eventData)
    {

        if (DragState == DragState.TriggerDist)
        {
            // Screen-space pixel offset; with DragTriggerDist 20, DragTriggerDir Vertical and an
            // offset of (25, 5), x passes but is not allowed and y is below 20, so the state stays
            // TriggerDist.
            Vector3 dist = (Input.mousePosition - startMousePosition);
            // The horizontal axis is checked first; y is still checked when x passed the threshold
            // but only vertical dragging is allowed.
            if (Math.Abs(dist.x) >= ParameterHolder.Instance.DragTriggerDist)
            {
                if (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Horizontal)
                {
                    StartDragging();
                    DragState = DragState.Dragging;
                }
            }
            // Re-checking the state keeps a drag already started by the x test from starting a
            // second time and playing the sound twice.
            if (DragState == DragState.TriggerDist && Math.Abs(dist.y) >= ParameterHolder.Instance.DragTriggerDist)
            {
                if (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Vertical)
                {
                    StartDragging();
                    DragState = DragState.Dragging;
                }
            }
        }        
        else if (DragState == DragState.Dragging)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float dist;
            if (MainGameScreenManager.Instance.GroundPlane.Raycast(ray, out dist))
            {
                // Places the token 2 units short of the plane hit along the ray, on the camera
                // side of the plane; if the ray misses, the token stays where it was.
                draggedObject.transform.position = ray.GetPoint(dist-2f);
            }
        }
    }

    private void StartDragging()
    {
        SoundManager.Instance.Play("TilePutDown");
        // The token's collider stays off for the rest of the drag and OnEndDrag turns it back on.
        draggedObject.GetComponent<BoxCollider>().enabled = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // If the threshold was never reached the token is put back at once, otherwise it tweens
        // home over GUIMovementDuration.
        if (DragState == DragState.TriggerDist)
        {
            SoundManager.Instance.Play("ReleaseTile");
            draggedObject.transform.position = startPosition;
        }
        else {
            Go.to(draggedObject.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig()
                .position(startPosition, false)
                );
        }
        DragState = DragState.Waiting;
        GetComponent<BoxCollider>().enabled = true;
    }
}
