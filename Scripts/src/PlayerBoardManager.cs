/*
 * Builds a grid of clickable board cells, animates pieces onto their bonus and 7x7 slots, and
 * shows or hides the piece manipulation buttons. Start creates one child object per board square,
 * each with a box collider on the "Board" layer and a BoardPieceCollider holding its grid indices,
 * stores them in Coordinates and then hides all buttons. PieceAnimation and Piece7X7Animation
 * return promises that resolve only after their tweens (and, when asked, the marker move) finish,
 * so callers can chain work on completion. ExitAllButtons and EnterManipulationButtons switch the
 * button tweeners together with their colliders, so a hidden button cannot be clicked.
 */
using UnityEngine;
using System;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.AI;
using Promises;
using Assets.Scripts.GameScreen;
using Assets.Scripts.AIBehaveRuntime;
public class PlayerBoardManager : MonoBehaviour {

	public Transform bonusPiecePlace;
    

    [SerializeField]
    public Transform piece7x7Place;

    [SerializeField]
    private Transform[] planePoints;

    /// <summary>
    /// Keeps its default value until SetPlane builds it from the two plane points and this
    /// transform.
    /// </summary>
    public Plane GroundPlane;

    public zfTransformTweener TurnLeftButton;
    public zfTransformTweener TurnRightButton;
    public zfTransformTweener FlipButton;
    public zfTransformTweener PlaceButton;
    /// <summary>
    /// Indexed as [x, y], both BOARDLENGTH long, and filled in Start.
    /// </summary>
    public GameObject[,] Coordinates = new GameObject[BoardController.BOARDLENGTH, BoardController.BOARDLENGTH];

    void Start()
    {
        for (int i = 0; i < BoardController.BOARDLENGTH; i++)
        {
            for (int j = 0; j < BoardController.BOARDLENGTH; j++)
            {
                // Each cell is named from its indices, so i = 3, j = 5 gives "3x5", and gets its
                // collider and BoardPieceCollider at creation.
                GameObject cell = new GameObject(i + "x" + j,typeof(BoxCollider),typeof(BoardPieceCollider));
                cell.layer = LayerMask.NameToLayer("Board");
                cell.GetComponent<BoardPieceCollider>().X = i;
                cell.GetComponent<BoardPieceCollider>().Y = j;
                // One unit wide and deep, matching the one-unit cell spacing below, so
                // neighbouring cells touch without overlapping.
                cell.GetComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 1f);
                cell.transform.SetParent(transform,false);
                // Cells start at local -4 on both axes and step one unit per index: cell (0, 0)
                // sits at (-4, 0.06, -4) and cell (4, 2) at (0, 0.06, -2); SetParent with false
                // makes these values local to the board.
                cell.transform.localPosition = new Vector3(-4 + i , 0.06f, -4 + j);
                Coordinates[i, j] = cell;
            }
        }
        // Buttons start hidden and with colliders off until EnterManipulationButtons is called.
        ExitAllButtons();
    }
    /// <summary>
    /// The returned promise resolves after whichever steps are enabled finish; with movePiece and
    /// moveTimeCounter both false it is already resolved before it is returned.
    /// </summary>
    public Promise PieceAnimation(int PieceID,bool moveTimeCounter,bool movePiece,Transform timecounterTarget)
    {
        Deferred def = new Deferred();
        GameObject piece = PuzzleCircleManager.Instance.PuzzlePieces[PieceID];
        

        // The midpoint between the piece and the bonus place, lifted by 2, so the piece arcs up; a
        // piece at (0, 0, 0) and a place at (4, 0, 2) give (2, 2, 1).
        Vector3 target = piece.transform.position + (bonusPiecePlace.position - piece.transform.position) / 2f;
        target = new Vector3(target.x,target.y+2f,target.z);
        // A null target falls back to the piece's current parent, read here before the piece is
        // reparented to bonusPiecePlace.
        if (timecounterTarget == null)
        {
            timecounterTarget = PuzzleCircleManager.Instance.PuzzlePieces[PieceID].transform.parent;
        }

        // Shared final step for both branches: resolves the deferred either once SetMarkerTo's
        // promise is done or straight away.
        Action moveaction = () =>
        {
            if (moveTimeCounter)
            {
                PuzzleCircleManager.Instance.SetMarkerTo(timecounterTarget).Done(() =>
                {
                    def.Resolve();
                });
            }
            else {
                def.Resolve();
            }
        };


       

        if (movePiece)
        {
            // Two chained tweens of half GUIMovementDuration each, ease-out to the raised midpoint
            // (also resetting rotation) then ease-in to the place, so the whole flight takes one
            // full duration.
            Go.to(piece.transform, ParameterHolder.Instance.GUIMovementDuration / 2f, new GoTweenConfig()
                .position(target, false)
                .rotation(Quaternion.identity, false)
                .setEaseType(GoEaseType.SineOut)
                .onComplete((tween) =>
                {
                    Go.to(piece.transform, ParameterHolder.Instance.GUIMovementDuration / 2f, new GoTweenConfig()
                        .position(bonusPiecePlace.position, false)
                        .setEaseType(GoEaseType.SineIn)
                        .onComplete((goTween) =>
                        {
                            // Reparenting keeps the world position, which already equals
                            // bonusPiecePlace, so the piece stays put and from now on moves with
                            // its slot.
                            piece.transform.SetParent(bonusPiecePlace);
                            moveaction();
                        })
                    );

                })
            );
        }
        else {
            moveaction();
        }
        

        return def.Promise();
    }

    /// <summary>
    /// Plays the score sound, then moves the 7x7 piece only inside the slot's "EnterIn" callback;
    /// the promise resolves once the piece is reparented and the "Enter" transition has been
    /// started, without waiting for that transition.
    /// </summary>
    public Promise Piece7X7Animation()
    {

        Deferred def = new Deferred();
        GameObject piece = CenterTimelineManager.Instance.Piece7X7;
        SoundManager.Instance.Play("7x7Score");
        CenterTimelineManager.Instance.Piece7X7Space.GetComponent<zfTransformTweener>().StartTransition("EnterIn", () => {
            Go.to(piece.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig()
                .position(piece7x7Place.position, false)
                .rotation(Quaternion.identity, false)
                .onComplete((tween) =>
                {
                    piece.transform.SetParent(piece7x7Place);
                    CenterTimelineManager.Instance.Piece7X7Space.GetComponent<zfTransformTweener>().StartTransition("Enter", null);
                    def.Resolve();
                })
            );
        });

        return def.Promise();
    }

    public void AnimateButtons()
    {
        // The parameterless overload finds handlers on this object and its active children only,
        // skipping inactive ones.
        PieceHandler[] pieceHandlers = GetComponentsInChildren<PieceHandler>();
        foreach (PieceHandler ph in pieceHandlers)
        {
            ph.AnimateButtons();
        }
    }

    public void SetPlane()
    {
        // Plane through planePoints[0], the board position and planePoints[1]; it needs at least
        // two plane points, and the point order sets which way the normal faces.
        GroundPlane = new Plane(planePoints[0].position, transform.position, planePoints[1].position);
    }

    public void ExitAllButtons()
    {
        // The cancel control is hidden along with the four buttons.
        CancelManager._.Hide();
        TurnLeftButton.StartTransition("Exit", null);
        TurnLeftButton.GetComponent<BoxCollider>().enabled = false;
        TurnRightButton.StartTransition("Exit", null);
        TurnRightButton.GetComponent<BoxCollider>().enabled = false;
        FlipButton.StartTransition("Exit", null);
        FlipButton.GetComponent<BoxCollider>().enabled = false;
        PlaceButton.StartTransition("Exit", null);
        PlaceButton.GetComponent<BoxCollider>().enabled = false;
    }

    public void EnterManipulationButtons(bool canplace,bool showCancel)
    {
        // While reloading or when the AI always plays, nothing is shown, so the buttons stay as
        // ExitAllButtons left them.
        if (MainGameScreenManager.Instance.Reloading || AIHolderBase<IAIObject<IpxwAI>, IpxwAI>.Instance.AlwaysAI)
        {
            return;
        }
        if (showCancel)
        {
            CancelManager._.Show();
        }
        TurnLeftButton.StartTransition("Enter", null);
        TurnLeftButton.GetComponent<BoxCollider>().enabled = true;
        TurnRightButton.StartTransition("Enter", null);
        TurnRightButton.GetComponent<BoxCollider>().enabled = true;
        FlipButton.StartTransition("Enter", null);
        FlipButton.GetComponent<BoxCollider>().enabled = true;
        if (canplace)
        {
            PlaceButton.StartTransition("Enter", null, true);
        }
        PlaceButton.GetComponent<BoxCollider>().enabled = true;
    }
}
