/*
 * Handles drops while a puzzle piece is in its Dragging state and finishes the gesture before
 * PuzzlePieceDragHandler.OnEndDrag runs. In Idle it commits the piece through
 * InteractionPlacePiece. In PiecePlacing it snaps a piece resting on a Board cell and brings in
 * the place button. Resetting DragState to Waiting here sends OnEndDrag down its plain release
 * branch.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.GameScreen;

public class PuzzlePieceDropHandler : MonoBehaviour, IDropHandler
{
    public void Start()
    {
    }

    public void OnDrop(PointerEventData eventData)
    {
        // Drops are ignored unless a piece has passed its trigger distance and is still dragging.
        if (PuzzlePieceDragHandler.draggedObject == null || PuzzlePieceDragHandler.draggedObject.DragState != DragState.Dragging)
        {
            return;
        }

        // Unlike OnEndDrag, this Idle branch commits without checking that the piece sits on a
        // Board cell.
        if (MainGameScreenManager.Instance.InteractionState == InteractionState.Idle)
        {
            int pieceIndex = PuzzlePieceDragHandler.draggedObject.GetComponent<PieceHandler>().PieceIndex;

            PuzzleCircleManager.Instance.ClearDragging();

            PuzzlePieceDragHandler.draggedObject.DragState = DragState.Waiting;
            PuzzlePieceDragHandler.draggedObject.GetComponent<BoxCollider>().enabled = true;

            MainGameScreenManager.Instance.InteractionPlacePiece(
                GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer,
                pieceIndex
                ,false);
        }
        else if (MainGameScreenManager.Instance.InteractionState == InteractionState.PiecePlacing)
        {
            var gameData = GameHolder.Instance.GetCurrentGameData().Data;

            int interactingPlayer = 0;
            if (gameData.CurrentPlayer == gameData.PlayerTwoID)
            {
                interactingPlayer = 1;
            }

            // A piece off the board is left in Dragging here, so OnEndDrag still tweens it back.
            if (PuzzlePieceDragHandler.draggedObject.transform.parent != null && PuzzlePieceDragHandler.draggedObject.transform.parent.gameObject.layer == LayerMask.NameToLayer("Board"))
            {
                PuzzlePieceDragHandler.draggedObject.DragState = DragState.Waiting;
                PuzzlePieceDragHandler.draggedObject.transform.localPosition = Vector3.zero;

                PuzzleCircleManager.Instance.HidePriceTags();

                MainGameScreenManager.Instance.PlayerBoardManagers[interactingPlayer].PlaceButton.StartTransition("Enter", null, true);
            }
        }
    }
}
