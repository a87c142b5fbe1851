/*
 * Lets the player drag a 2D token along an arc from FromTransform to ToTransform. A drag starts in
 * TriggerDist and switches to Dragging only after the pointer has moved DragTriggerDist on an
 * allowed axis. While dragging, x follows the pointer between the two ends and y rises to a hump
 * halfway along. When the drag ends at the target, the handler asks for an advance for the current
 * player and puts the token back at the start; otherwise the token is tweened back.
 */
using Assets.Scripts.GameScreen;
using UnityEngine;
using UnityEngine.EventSystems;

public enum DragState
{
    Waiting,
    TriggerDist,
    Dragging
}

public enum DragTriggerDir
{
    Vertical, 
    Horizontal,
    Both,
    None
}

public class Player2DTokenDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private Vector3 startMousePosition;
    public Transform ToTransform;
    public Transform FromTransform;
    private float startEndYPosition = 0.0f;
    [SerializeField] private float YDisplacement;
    private float startXPosition = 0.0f;

    public DragTriggerDir DragTriggerDir = DragTriggerDir.None;
    [HideInInspector]
    public DragState DragState = DragState.Waiting;
    /// <summary>
    /// Static, so it is shared by every handler; OnBeginDrag sets it and OnEndDrag tweens it back.
    /// </summary>
    public static Player2DTokenDragHandler draggedObject = null;

    public void Setup()
    {
        transform.position = FromTransform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        TutorialScreenManager.Instance.Hide();
        startMousePosition = Input.mousePosition;
        DragState = DragState.TriggerDist;
        draggedObject = this;

        startXPosition = FromTransform.position.x;
        startEndYPosition = FromTransform.position.y;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // During tutorial steps up to 18, except 14, movement is ignored and the state stays at
        // TriggerDist.
        if (MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep <= 18 && MainGameScreenManager.Instance.TutorialStep != 14) { return; }

        if (DragState == DragState.TriggerDist)
        {
            Vector3 mouseVector = (Input.mousePosition - startMousePosition);
            // X is tested first; if it passes but only Vertical is allowed, y is not tested on
            // this event.
            if (System.Math.Abs(mouseVector.x) >= ParameterHolder.Instance.DragTriggerDist)
            {
                if (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Horizontal)
                {
                    StartDragging();
                    DragState = DragState.Dragging;
                }
            }
            else if (System.Math.Abs(mouseVector.y) >= ParameterHolder.Instance.DragTriggerDist)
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
            float newXPos = Input.mousePosition.x;
            float newYPos = 0;

            // At either clamp y falls back to the start height, so the arc meets the ends at the
            // same height.
            if (newXPos < startXPosition)
            {
                newXPos = startXPosition;
                newYPos = startEndYPosition;
            }
            else if (newXPos > ToTransform.position.x)
            {
                newXPos = ToTransform.position.x;
                newYPos = startEndYPosition;
            }
            else
            {
                float fromPos = newXPos - startXPosition;
                float totalDiff = ToTransform.position.x - startXPosition;
                // Forms a tent that peaks at the midpoint, e.g. start 100, target 300 and pointer
                // 250 give 0.75, then (1 - 0.75) * 2 = 0.5 of YDisplacement.
                float percentage = fromPos / totalDiff;
                if (percentage > 0.5f)
                {
                    percentage = (1 - percentage) * 2.0f;
                }
                else
                {
                    percentage *= 2.0f;
                }
                newYPos = startEndYPosition + (percentage * YDisplacement);
            }

            transform.position = new Vector3(newXPos, newYPos, 0.0f);
        }
    }

    private void StartDragging()
    {
        SoundManager.Instance.Play("TilePutDown");
        // Lets pointer raycasts pass through the token to whatever lies under it while dragging;
        // raycasts are blocked again when the drag ends.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (DragState == DragState.Waiting)
        {
            SoundManager.Instance.Play("ReleaseTile");
            transform.position = new Vector3(startXPosition, startEndYPosition, 0.0f);
        }

        else if (System.Math.Abs(transform.position.x - ToTransform.position.x) < 0.1f)
        {
            AdvanceInteractionManager.Instance.Hide();
            DragState = DragState.Waiting;
            GetComponent<CanvasGroup>().blocksRaycasts = true;


            MessageManager.Instance.RequestAdvanceAndEarn(GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer, AchievementsManager.Instance);
            SoundManager.Instance.Play("ReleaseTile");
            
            transform.position = new Vector3(startXPosition, startEndYPosition, 0.0f);
        }
        else
        {
            // Any drag that ends short of the target, including one that never passed the trigger
            // distance, animates back over GUIMovementDuration.
            Go.to(draggedObject.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().position(new Vector3(startXPosition, startEndYPosition, 0.0f)));
        }
        // Reset on every path so the next drag starts from Waiting.
        DragState = DragState.Waiting;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
    }
}
