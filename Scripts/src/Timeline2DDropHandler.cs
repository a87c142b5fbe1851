/*
 * Completes a drop of a 2D player token in its Dragging state. It hides the advance interaction,
 * resets the token to Waiting, lets its CanvasGroup block raycasts again, and requests
 * advance-and-earn for the current player.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.GameScreen;

public class Timeline2DDropHandler : MonoBehaviour, IDropHandler {

    // Use this for initialization
    public void Start()
    {
    }

	public void OnDrop(PointerEventData eventData)
    {
        if (Player2DTokenDragHandler.draggedObject == null || Player2DTokenDragHandler.draggedObject.DragState != DragState.Dragging)
        {
            return;
        }

        AdvanceInteractionManager.Instance.Hide();

        Player2DTokenDragHandler.draggedObject.DragState = DragState.Waiting;
        Player2DTokenDragHandler.draggedObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
        MessageManager.Instance.RequestAdvanceAndEarn(GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer, AchievementsManager.Instance);

        TutorialScreenManager.Instance.DisableAnims();
    }

}
