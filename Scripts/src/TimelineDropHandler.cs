/*
 * Completes a drop of a PlayerTokenDragHandler token in its Dragging state. It resets the token to
 * Waiting, re-enables its BoxCollider, and requests advance-and-earn for the current player.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TimelineDropHandler : MonoBehaviour, IDropHandler {

    // Use this for initialization
    public void Start()
    {
    }

	public void OnDrop(PointerEventData eventData)
    {
        if (PlayerTokenDragHandler.draggedObject == null || PlayerTokenDragHandler.draggedObject.DragState != DragState.Dragging)
        {
            return;
        }

        PlayerTokenDragHandler.draggedObject.DragState = DragState.Waiting;
        PlayerTokenDragHandler.draggedObject.GetComponent<BoxCollider>().enabled = true;
        MessageManager.Instance.RequestAdvanceAndEarn(GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer, AchievementsManager.Instance);
    }

}
