/*
 * Moves a puzzle piece with the pointer through Unity's begin, drag and end callbacks, while the
 * static draggedObject marks which piece owns the active gesture. DragState goes from TriggerDist
 * at begin, to Dragging once the pointer travels DragTriggerDist along an allowed axis, and back
 * to Waiting at release. While dragging, the piece is laid onto a ground plane and a short ray
 * from it finds a Board-layer cell. The piece is parented to that cell only while
 * BoardController.PlacePiece accepts it there. On release, that parent decides whether the piece
 * is committed, shown with the place button, or tweened back to where it started.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;

public class PuzzlePieceDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Pointer position at begin; OnDrag measures the trigger distance from it on each axis
    /// separately.
    /// </summary>
    private Vector3 startMousePosition;
    /// <summary>
    /// Public because PuzzlePieceDropHandler reads it and resets it to Waiting when it handles a
    /// drop.
    /// </summary>
    [HideInInspector]
    public DragState DragState;
    /// <summary>
    /// None never starts a drag, since both trigger checks need Both or a matching axis; in Idle,
    /// OnBeginDrag also stops early for it.
    /// </summary>
    public DragTriggerDir DragTriggerDir = DragTriggerDir.None;
    /// <summary>
    /// Parent and local position captured by StartDragging, so an off-board release can reparent
    /// the piece and tween it back.
    /// </summary>
    private Transform startTransform;
    private Vector3 startLocalPosition;
    /// <summary>
    /// Static and shared by every piece and by PuzzlePieceDropHandler; it holds the last piece to
    /// begin a drag and is not cleared here.
    /// </summary>
    public static PuzzlePieceDragHandler draggedObject = null;
    /// <summary>
    /// Place button transition saved at begin when not Idle; an off-board release replays it.
    /// </summary>
    private string currentPlaceTransition;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A piece still in TriggerDist or Dragging blocks any new gesture; an earlier piece in
        // Waiting is simply replaced.
        if (draggedObject != null && draggedObject.DragState != DragState.Waiting)
        {
            return;
        }

        TutorialScreenManager.Instance.Hide();

        startMousePosition = Input.mousePosition;
        this.DragState = DragState.TriggerDist;

        draggedObject = this;

        // A parent with CircleRotatorDragHandler receives the same begin event, and OnDrag keeps
        // forwarding movement to it while the state is TriggerDist.
        if (draggedObject.transform.parent != null && draggedObject.transform.parent.GetComponent<CircleRotatorDragHandler>() != null)
        {
            draggedObject.transform.parent.GetComponent<CircleRotatorDragHandler>().OnBeginDrag(eventData);
        }

        var gameData = GameHolder.Instance.GetCurrentGameData().Data;
        // Index 1 whenever the current player is not PlayerOneID; it selects the
        // PlayerBoardManagers entry.
        int interactingPlayer = 0;
        if (gameData.CurrentPlayer != gameData.PlayerOneID)
        {
            interactingPlayer = 1;
        }

        // A transition remembered by an earlier drag is not replayed for this one.
        currentPlaceTransition = null;
        if (MainGameScreenManager.Instance.InteractionState == InteractionState.Idle)
        {
            if (DragTriggerDir == DragTriggerDir.None)
            {
                return;
            }

            PuzzleCircleManager.Instance.DraggedParent = draggedObject.transform.parent;
            // (interactingPlayer + 1) % 2 maps 0 to 1 and 1 to 0, so the current player's board
            // enters and the other one exits.
            MainGameScreenManager.Instance.PlayerBoardManagers[interactingPlayer].GetComponent<zfTransformTweener>().StartTransition("Enter", null, false);
            MainGameScreenManager.Instance.PlayerBoardManagers[(interactingPlayer + 1) % 2].GetComponent<zfTransformTweener>().StartTransition("Exit", null, false);
        }
        else
        {
            // Saved so OnEndDrag can restore the button's transition if the piece goes back to
            // where it started.
            currentPlaceTransition = MainGameScreenManager.Instance.PlayerBoardManagers[interactingPlayer].PlaceButton.CurrentTransition;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Only the piece that began the active gesture reacts to movement.
        if (draggedObject != this)
        {
            return;
        }

        if (this.DragState == DragState.TriggerDist)
        {
            
            // With DragTriggerDist 20 and a move of (25, 5), only the horizontal test passes, so a
            // Vertical-only piece keeps waiting.
            Vector3 diff = (Input.mousePosition - startMousePosition);
            if (Math.Abs(diff.x) >= ParameterHolder.Instance.DragTriggerDist)
            {
                if (this.DragTriggerDir == DragTriggerDir.Both || this.DragTriggerDir == DragTriggerDir.Horizontal)
                {
                    // No drag starts while ManipulationButton is manipulating or while a 2D player
                    // token is in its Dragging state.
                    if (!ManipulationButton.Manipulating)
                    {
                        if (Player2DTokenDragHandler.draggedObject == null || Player2DTokenDragHandler.draggedObject.DragState != DragState.Dragging) {
                            StartDragging();
                            this.DragState = DragState.Dragging;
                        }
                    }
                }
            }

            // A drag already started by the horizontal check is not started again.
            if (this.DragState == DragState.TriggerDist && Math.Abs(diff.y) >= ParameterHolder.Instance.DragTriggerDist)
            {
                if (this.DragTriggerDir == DragTriggerDir.Both || this.DragTriggerDir == DragTriggerDir.Vertical)
                {
                    if (!ManipulationButton.Manipulating)
                    {
                        if (Player2DTokenDragHandler.draggedObject == null || Player2DTokenDragHandler.draggedObject.DragState != DragState.Dragging)
                        {
                            StartDragging();
                            this.DragState = DragState.Dragging;
                        }
                    }
                }
            }

            // Forwarded even on the call where the trigger fires, because the state checked here
            // was TriggerDist when this branch was entered.
            if (draggedObject.transform.parent != null && draggedObject.transform.parent.GetComponent<CircleRotatorDragHandler>() != null)
            {
                draggedObject.transform.parent.GetComponent<CircleRotatorDragHandler>().OnDrag(eventData);
            }
        }
        else if (this.DragState == DragState.Dragging)
        {
            // Bonus pieces, with an index at or above BONUSPIECEBASEID, get 1.5 times the vertical
            // displacement off desktop.
            int pieceIndex = draggedObject.GetComponent<PieceHandler>().PieceIndex;
            float multiplier = 1f;
            if (pieceIndex >= PieceController.BONUSPIECEBASEID)
            {
                multiplier = 1.5f;
            }

            Vector3 rayStart;
            // On the listed desktop players the ray starts at the pointer. Elsewhere it is shifted
            // by DragDisplacement scaled to the screen: a y of 0.1 on a screen 1000 px high moves
            // it 100 px, or 150 px for a bonus piece.
            if (Application.platform == RuntimePlatform.MetroPlayerX86
                || Application.platform == RuntimePlatform.MetroPlayerX64
                || Application.platform == RuntimePlatform.WindowsPlayer
                || Application.platform == RuntimePlatform.LinuxPlayer
                || Application.platform == RuntimePlatform.OSXPlayer)
            {
                rayStart = Input.mousePosition;
            }
            else
            {
                rayStart = new Vector3(
                    Input.mousePosition.x + Screen.width * ParameterHolder.Instance.DragDisplacement.x,
                    Input.mousePosition.y + ParameterHolder.Instance.DragDisplacement.y * Screen.height * multiplier,
                    Input.mousePosition.z);
            }

            Ray ray = Camera.main.ScreenPointToRay(rayStart);

            if (MainGameScreenManager.Instance.InteractionState == InteractionState.Idle)
            {
                var gameData = GameHolder.Instance.GetCurrentGameData().Data;
                var dragPiece = gameData.AllPieces[draggedObject.GetComponent<PieceHandler>().PieceIndex];
                float enter;
                // The piece is placed 2 units short of the ground hit along the camera ray, so it
                // sits nearer the camera; if the plane is missed, the piece keeps its position.
                if (MainGameScreenManager.Instance.GroundPlane.Raycast(ray, out enter))
                {
                    draggedObject.transform.position = ray.GetPoint(enter - 2);
                }

                // The probe runs along the piece's local down axis, reversed for a flipped piece,
                // and reaches Board colliders up to 3 units away.
                Vector3 projectionVector = -draggedObject.transform.up;

                if (dragPiece.Flipped)
                {
                    projectionVector *= -1f;
                }

                Ray projectedRay = new Ray(draggedObject.transform.position, projectionVector);
                Debug.DrawRay(projectedRay.origin, projectedRay.direction * 3);

                int layerMask = 1 << LayerMask.NameToLayer("Board");

                var currentPiece = gameData.AllPieces[draggedObject.GetComponent<PieceHandler>().PieceIndex];

                RaycastHit hit;
                if (Physics.Raycast(projectedRay, out hit, 3f, layerMask))
                {
                    var cell = hit.transform.GetComponent<BoardPieceCollider>();

                    // Re-evaluated on every move: the piece stays parented to a cell only while
                    // PlacePiece accepts it there, and OnEndDrag reads that parent's Board layer
                    // as the outcome.
                    if (BoardController.PlacePiece(gameData, gameData.CurrentPlayer, currentPiece, new Coordinate {X=cell.X, Y=cell.Y }, true, MessageManager.Instance, AchievementsManager.Instance))
                    {
                        draggedObject.transform.position = hit.transform.position;
                        draggedObject.transform.SetParent(hit.transform);
                    }
                    else
                    {
                        draggedObject.transform.SetParent(null);
                    }
                }
                else
                {
                    draggedObject.transform.SetParent(null);
                }
            }
            else
            {
                // Outside Idle the piece moves over the current player's own board plane, 0.5
                // units toward the camera.
                var gameData = GameHolder.Instance.GetCurrentGameData().Data;

                // Flip state here comes from the piece at PieceToPlace, while the placement test
                // below uses the dragged piece's own index.
                var currentPiece = gameData.AllPieces[MainGameScreenManager._.PieceToPlace];

                int interactingPlayer = 0;
                // In this branch player 1 is chosen only when the current player equals
                // PlayerTwoID.
                if (gameData.CurrentPlayer == gameData.PlayerTwoID)
                {
                    interactingPlayer = 1;
                }

                float enter;
                if (MainGameScreenManager.Instance.PlayerBoardManagers[interactingPlayer].GroundPlane.Raycast(ray, out enter))
                {
                    draggedObject.transform.position = ray.GetPoint(enter - 0.5f);
                }

                Vector3 projectionVector = -draggedObject.transform.up;

                if (currentPiece.Flipped)
                {
                    projectionVector *= -1f;
                }

                Ray projectedRay = new Ray(draggedObject.transform.position, projectionVector);
                Debug.DrawRay(projectedRay.origin, projectedRay.direction * 3);

                int layerMask = 1 << LayerMask.NameToLayer("Board");

                RaycastHit hit;
                if (Physics.Raycast(projectedRay, out hit, 3f, layerMask))
                {
                    var cell = hit.transform.GetComponent<BoardPieceCollider>();

                    if (BoardController.PlacePiece(gameData, gameData.CurrentPlayer, gameData.AllPieces[draggedObject.GetComponent<PieceHandler>().PieceIndex], new Coordinate { X = cell.X, Y = cell.Y }, true, MessageManager.Instance, AchievementsManager.Instance))
                    {
                        draggedObject.transform.position = hit.transform.position;
                        draggedObject.transform.SetParent(hit.transform);
                    }
                    else
                    {
                        draggedObject.transform.SetParent(null);
                    }
                }
                else
                {
                    draggedObject.transform.SetParent(null);
                }
            }
        }
    }

    /// <summary>
    /// Runs once, when the trigger distance is reached. It records the origin, turns off the
    /// piece's BoxCollider until release, and hides the advance interaction.
    /// </summary>
    void StartDragging()
    {
        if (draggedObject != this)
        {
            return;
        }

        TutorialScreenManager._.DisableAnims();

        SoundManager.Instance.Play("TilePutDown");

        startTransform = draggedObject.transform.parent;

        if (MainGameScreenManager._.InteractionState == InteractionState.Idle)
        {
            // In Idle the parent the piece leaves is recorded as EmptyCircleSpot.
            MainGameScreenManager._.EmptyCircleSpot = startTransform;
        }

        startLocalPosition = draggedObject.transform.localPosition;

        draggedObject.GetComponent<BoxCollider>().enabled = false;

        AdvanceInteractionManager.Instance.Hide();
    }
    

    public void OnEndDrag(PointerEventData eventData)
    {
        // A release from a piece that does not own the gesture only resets its own state.
        if (draggedObject != this)
        {
            DragState = DragState.Waiting;
            return;
        }

        if (DragTriggerDir == DragTriggerDir.None)
        {
            DragState = DragState.Waiting;
            return;
        }

        // Released before the trigger distance: nothing was moved, so there is nothing to undo.
        if (this.DragState == DragState.TriggerDist)
        {
            this.DragState = DragState.Waiting;
            return;
        }

        // Each outcome below ends by running this, either directly or when the return tween
        // completes.
        Action aftermovement = () =>
        {
            DragState = DragState.Waiting;
        };

        // Reached when the state was already reset during the drop, for example by
        // PuzzlePieceDropHandler.OnDrop, so only the collider and the release sound remain.
        if (this.DragState == DragState.Waiting)
        {
            draggedObject.GetComponent<BoxCollider>().enabled = true;
            SoundManager.Instance.Play("ReleaseTile");

            aftermovement();
        }
        else 
        {
            var gameData = GameHolder.Instance.GetCurrentGameData().Data;

            // True when the last OnDrag left the piece parented to a Board-layer cell, which
            // happens only when PlacePiece accepted it.
            bool placing = draggedObject.transform.parent != null && draggedObject.transform.parent.gameObject.layer == LayerMask.NameToLayer("Board");

            // In Idle, a piece released on an accepted cell is committed at once through
            // InteractionPlacePiece.
            if (placing && MainGameScreenManager.Instance.InteractionState == InteractionState.Idle)
            {
                int pieceIndex = draggedObject.GetComponent<PieceHandler>().PieceIndex;

                PuzzleCircleManager.Instance.ClearDragging();

                draggedObject.DragState = DragState.Waiting;
                draggedObject.GetComponent<BoxCollider>().enabled = true;
                MainGameScreenManager.Instance.InteractionPlacePiece(
                    GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer,
                    pieceIndex
                    ,false);

                TutorialScreenManager.Instance.DisableAnims();

                aftermovement();
            }
            else if (placing && MainGameScreenManager.Instance.InteractionState == InteractionState.PiecePlacing)
            {
                int interactingPlayer = 0;
                if (gameData.CurrentPlayer == gameData.PlayerTwoID)
                {
                    interactingPlayer = 1;
                }

                draggedObject.DragState = DragState.Waiting;
                draggedObject.GetComponent<BoxCollider>().enabled = true;
                draggedObject.transform.localPosition = Vector3.zero;

                PuzzleCircleManager.Instance.HidePriceTags();

                MainGameScreenManager.Instance.PlayerBoardManagers[interactingPlayer].PlaceButton.StartTransition("Enter", null, true);

                aftermovement();
            }
            else if (!placing)
            {
                // The collider stays off during the return tween, and DragState stays Dragging
                // until it completes, so OnBeginDrag refuses new gestures until then.
                this.GetComponent<BoxCollider>().enabled = false;

                int interactingPlayer = 0;
                if (gameData.CurrentPlayer == gameData.PlayerTwoID)
                {
                    interactingPlayer = 1;
                }

                draggedObject.transform.SetParent(startTransform);
                Go.to(draggedObject.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().localPosition(startLocalPosition).onComplete((AbstractGoTween tween) =>
                {
                    draggedObject.GetComponent<BoxCollider>().enabled = true;
                    aftermovement();
                }));

                // Make Place Button Pop Back
                if (GameHolder._.GetCurrentGameData().LocalPlayers.Contains(gameData.CurrentPlayer) && MainGameScreenManager.Instance.InteractionState == InteractionState.Idle)
                {
                    AdvanceInteractionManager.Instance.Show();
                }

                // Null when the drag began in Idle, so no button transition is replayed then.
                if (currentPlaceTransition != null)
                {
                    MainGameScreenManager.Instance.PlayerBoardManagers[interactingPlayer].PlaceButton.StartTransition(currentPlaceTransition, null, true);
                }
            }
            else
            {
                // Should not be possible, but hey
                aftermovement();
            }
        }
    }
}
