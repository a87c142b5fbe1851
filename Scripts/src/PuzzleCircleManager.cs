/*
 * Builds and animates the ring of puzzle pieces around a circle. Start collects one CircleSpot per
 * child transform and creates a time marker. Init, which needs that marker, spawns pieces 1 to 33
 * from the pool, seats the listed ones in spot order with a price tag each, and fills the center
 * bonus slots. PuzzlePieces and PriceTags, both keyed by piece id, are the shared state that Clear
 * empties and the drag, tag and move methods read. MoveToBack, SetMarkerTo and RotateToMarker
 * return promises that resolve only when their chained tweens end, so callers can sequence the
 * animations.
 */
using System.Collections.Generic;
using Promises;
using UnityEngine;
using garvoVo.Logic.PXW.Model;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.AI;
using Assets.Scripts.GameScreen;
using Assets.Scripts.AIBehaveRuntime;

public class PuzzleCircleManager : zfMonoBehaviourSingleton<PuzzleCircleManager>
{
    public GameObject TimeMarkerPrefab;
    /// <summary>
    /// Created once in Start and reused. Clear hides it under this object, and the move methods
    /// parent it under a spot as its first child, which RotateToMarker relies on to find it.
    /// </summary>
    private GameObject TimeMarkerObject;
    [SerializeField]
    private Transform priceTagParent;
    [SerializeField]
    private GameObject priceTagPrefab;
    /// <summary>
    /// One entry per child of this transform, in sibling order, filled in Start. Init seats pieces
    /// in this order, and the last entry is where the marker starts.
    /// </summary>
    private List<CircleSpot> PieceSpots = new List<CircleSpot>();
    /// <summary>
    /// Price tag objects keyed by piece id; only ids seated by Init get one.
    /// </summary>
    private Dictionary<int, GameObject> PriceTags = new Dictionary<int, GameObject>();
    /// <summary>
    /// Keyed by piece id: 1 to 33 for the ring pieces, plus the PieceController bonus id range for
    /// the center pieces.
    /// </summary>
    public Dictionary<int, GameObject> PuzzlePieces = new Dictionary<int, GameObject>();
    [SerializeField]
    private GameObject DarkBlocker;
    [HideInInspector]
    public Transform DraggedParent;
    public Animator AdvanceAndEarnAnimator;


    /// <summary>
    /// Creates the marker before calling Clear, because Clear reparents and hides it. Init also
    /// calls Clear, so Init needs Start to have run first.
    /// </summary>
    public void Start()
    {
        foreach (Transform spot in this.transform)
        {
            PieceSpots.Add(spot.GetComponent<CircleSpot>());
        }

        TimeMarkerObject = GameObject.Instantiate(TimeMarkerPrefab);
        TimeMarkerObject.transform.SetParent(this.transform);
        TimeMarkerObject.transform.SetAsFirstSibling();

        this.Clear();
    }

    /// <summary>
    /// Returns right after Clear when there is no current game, which leaves the circle empty.
    /// </summary>
    public void Init(List<int> puzzlepieces)
    {
        //Clear existing pieces
        Clear();

        //Initialise Pieces
        var currentGame = GameHolder.Instance.GetCurrentGameData();
        if (currentGame == null)
            return;

        // Seeding with the game's StartSeed makes the MoveUV calls draw the same number sequence
        // each time the same game is set up, since pieces are handled in the fixed order 1 to 33.
        var pseudorandomGen = new System.Random(currentGame.Data.StartSeed);

        //Instantiate all game pieces.
        for (var i = 1; i < 34; i++)
        {
            //Initialise attributes

            var go = TrashMan.spawn(PrefabHolder.Instance.PuzzlePiecesDict[i]);
            go.transform.rotation = PrefabHolder.Instance.PuzzlePiecesDict[i].transform.rotation;
            go.name = go.name.Replace("(Clone)",string.Empty);
            PuzzlePieces[i] = go;

            go.GetComponent<PieceHandler>().MoveUV(pseudorandomGen);
            go.GetComponent<PieceHandler>().ResetOrientation();
            go.GetComponent<PieceHandler>().PieceIndex = i;
            go.GetComponent<BoxCollider>().enabled = true;
            // Every piece is parked at (100,100,100). Only the ids listed in puzzlepieces are
            // moved onto the circle below; the rest stay parked.
            go.transform.position = new Vector3(100f,100f,100f);
        }

        // Seats puzzlepieces[i] on PieceSpots[i], so the list must not be longer than PieceSpots
        // and must hold ids from 1 to 33. For example, the list {5, 12} puts piece 5 on the first
        // spot and piece 12 on the second.
        for (var i = 0; i < puzzlepieces.Count; i++)
        {
            CircleSpot circlespot = PieceSpots[i];
            GameObject piece = PuzzlePieces[puzzlepieces[i]];
            PieceHandler ph = piece.GetComponent<PieceHandler>();



            piece.transform.SetParent(circlespot.transform, false);
            // Uses the spot's world position with the piece's CircleZDisplacement added on z;
            // RecenterAllPieces later sets the same displacement as local z.
            piece.transform.position = new Vector3(circlespot.transform.position.x, circlespot.transform.position.y, circlespot.transform.position.z + ph.CircleZDisplacement);
            // Both pieces and the marker are made first child of their spot, and RotateToMarker
            // only looks at child 0.
            piece.transform.SetAsFirstSibling();


            GameObject pricetag =  GameObject.Instantiate(priceTagPrefab);
            // Shifts the tag anchor by the piece's PriceTagXPlace minus half a unit, as MoveToBack
            // does.
            circlespot.PriceTagParent.localPosition = new Vector3(ph.PriceTagXPlace - 0.5f,0,0);

            PriceTags[puzzlepieces[i]] = pricetag;
            pricetag.name = "PriceTag " + puzzlepieces[i];
            // The tag is parented under priceTagParent, not under the spot. PriceTag.Init receives
            // the spot's PriceTagParent as its anchor, which MoveToBack later swaps with
            // ChangeFollowTarget.
            pricetag.transform.SetParent(priceTagParent,true);
            if(pricetag.GetComponent<PriceTag>() == null)
            {
                Debug.LogError("PriceTag component is null");
            }
            // These checks only log an error; execution still reaches the Init call below.
            if(GameHolder.Instance.GetCurrentGameData() == null)
            {
                Debug.LogError("Currentgamedata is null");
            }
            if(GameHolder.Instance.GetCurrentGameData().Data == null)
            {
                Debug.LogError("Data is null");
            }
            if(GameHolder.Instance.GetCurrentGameData().Data.AllPieces == null)
            {
                Debug.LogError("Allpieces is null");
            }

            pricetag.GetComponent<PriceTag>().Init(GameHolder.Instance.GetCurrentGameData().Data.AllPieces[puzzlepieces[i]]
                ,circlespot.PriceTagParent);
        }


        //Put Marker in Last Place
        TimeMarkerObject.transform.position = PieceSpots[PieceSpots.Count - 1].transform.position;
        // The marker starts at the last spot as its first child, and is shown again after Clear
        // hid it.
        TimeMarkerObject.transform.SetParent(PieceSpots[PieceSpots.Count - 1].transform);
        TimeMarkerObject.transform.SetAsFirstSibling();
        TimeMarkerObject.SetActive(true);


        //Init Center Pieces
        for (var i = PieceController.BONUSPIECEBASEID; i < PieceController.BONUSPIECEBASEID + PieceController.BONUSPIECECOUNT; i++)
        {
            // Bonus pieces go into CenterTimelineManager's PieceSpaces at slot i minus
            // BONUSPIECEBASEID, so slot 0 holds the first bonus id. They get no price tag and no
            // circle spot.
            var go = TrashMan.spawn(PrefabHolder.Instance.PuzzlePiecesDict[i]);
            //Re position to center place
            go.name = go.name.Replace("(Clone)",string.Empty);
            go.transform.SetParent(CenterTimelineManager.Instance.PieceSpaces[i - PieceController.BONUSPIECEBASEID], false);
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.GetComponent<PieceHandler>().PieceIndex = i;
            PuzzlePieces[i] = go;
        }
    }

    /// <summary>
    /// Resets to the state after Start: the marker is hidden under this object, pooled pieces and
    /// tags are despawned, every spot is cleared and both dictionaries are emptied. Missing ids are
    /// skipped, so calling it twice or before Init only repeats the reset.
    /// </summary>
    public void Clear()
    {
        TimeMarkerObject.transform.SetParent(this.transform);
        TimeMarkerObject.transform.SetAsFirstSibling();
        TimeMarkerObject.SetActive(false);

        for (var i = 1; i < 34; i++)
        {
            if (PuzzlePieces.ContainsKey(i))
            {
                TrashMan.despawn(PuzzlePieces[i]);
            }
            if (PriceTags.ContainsKey(i))
            {
                TrashMan.despawn(PriceTags[i]);
            }
        }

        foreach(CircleSpot c in PieceSpots)
        {
            c.Clear();
        }

        for (var i = PieceController.BONUSPIECEBASEID; i < PieceController.BONUSPIECEBASEID + PieceController.BONUSPIECECOUNT; i++)
        {
            if (PuzzlePieces.ContainsKey(i))
            {
                TrashMan.despawn(PuzzlePieces[i]);
            }
        }

        PuzzlePieces.Clear();
        PriceTags.Clear();
    }

    /// <summary>
    /// Moves a piece to the open spot nearest the back of the circle, then drops the marker where
    /// the piece was. It runs three tweens of a third of GUIMovementDuration each and resolves
    /// after the third. PuzzlePieces and PriceTags must both hold pieceId.
    /// </summary>
    public Promise MoveToBack(int pieceId)
    {
        Deferred def = new Deferred();

        TimeMarkerObject.transform.SetParent(null);
        Go.to(TimeMarkerObject.transform, ParameterHolder.Instance.GUIMovementDuration/3f
            , new GoTweenConfig().position(new Vector3(TimeMarkerObject.transform.position.x
            , TimeMarkerObject.transform.position.y + 1f, TimeMarkerObject.transform.position.z),false)
            .onComplete(t =>
            {
                CircleSpot lastspot = PieceSpots[PieceSpots.Count - 1];
                bool found = false;
                // Scans backwards from the last spot; spots with exactly two children, other than
                // DraggedParent, count as open. lastspot keeps moving down while open spots follow
                // each other, and the scan stops at the first closed spot after that, so it picks
                // the frontmost spot of the trailing open run. For example, with spots 7, 8 and 9
                // open and spot 6 closed, lastspot is 7.
                for (int i = PieceSpots.Count - 1; i >= 0; i--)
                {
                    if (PieceSpots[i].transform.childCount == 2 && PieceSpots[i].transform != DraggedParent)
                    {
                        found = true;
                        lastspot = PieceSpots[i];
                    }
                    else if (found == true)
                    {
                        break;
                    }
                }
                // If no spot is open, the error is logged and the piece goes to the last spot.
                if (found == false)
                {
                    Debug.LogError("No Open Spot Found");
                }

                GameObject piece = PuzzlePieces[pieceId];
                GameObject pricetag = PriceTags[pieceId];
                pricetag.SetActive(false);
                // The piece's old parent is saved here because the marker ends up there in the
                // last tween.
                Transform origintransform = piece.transform.parent;
                piece.transform.SetParent(null);

                Go.to(piece.transform, ParameterHolder.Instance.GUIMovementDuration/3f
                    , new GoTweenConfig().position(lastspot.transform.position,false)
                    .onComplete(tween =>
                    {
                        piece.transform.position = lastspot.transform.position;
                        piece.transform.SetParent(lastspot.transform);
                        piece.transform.SetAsFirstSibling();
                        // The tag stayed hidden during the move; it now follows the new spot's
                        // anchor with the same x shift that Init uses.
                        pricetag.GetComponent<PriceTag>().ChangeFollowTarget(lastspot.PriceTagParent);
                        lastspot.PriceTagParent.localPosition = new Vector3(piece.GetComponent<PieceHandler>().PriceTagXPlace - 0.5f, 0, 0);
                        pricetag.SetActive(true);

                        Go.to(TimeMarkerObject.transform, ParameterHolder.Instance.GUIMovementDuration/3f
                            , new GoTweenConfig().position(origintransform.position,false)
                            .onComplete(goTween =>
                            {
                                TimeMarkerObject.transform.position = origintransform.position;
                                TimeMarkerObject.transform.SetParent(origintransform);
                                TimeMarkerObject.transform.SetAsFirstSibling();
                                def.Resolve();
                            }
                        ));

                    }));
            }
            ));

        return def.Promise();
    }

    /// <summary>
    /// Lifts the marker one unit over half of GUIMovementDuration, then moves it to target over a
    /// third and parents it there as first child. The promise resolves only after both tweens.
    /// </summary>
    public Promise SetMarkerTo(Transform target)
    {
        Deferred def = new Deferred();


        TimeMarkerObject.transform.SetParent(null);
        Go.to(TimeMarkerObject.transform, ParameterHolder.Instance.GUIMovementDuration/2f
            , new GoTweenConfig().position(new Vector3(TimeMarkerObject.transform.position.x
            , TimeMarkerObject.transform.position.y + 1f, TimeMarkerObject.transform.position.z),false)
            .onComplete(t =>
            {
                Go.to(TimeMarkerObject.transform, ParameterHolder.Instance.GUIMovementDuration/3f
                    , new GoTweenConfig().position(target.position,false)
                    .onComplete(goTween =>
                    {
                        TimeMarkerObject.transform.position = target.position;
                        TimeMarkerObject.transform.SetParent(target);
                        TimeMarkerObject.transform.SetAsFirstSibling();
                        def.Resolve();
                    }
                ));
            }
            ));


        return def.Promise();
    }

    public Promise RotateToMarker()
    {
        Deferred def = new Deferred();

        //Find marker
        int markerpos = 0;
        for (int i = 0; i < PieceSpots.Count; i++)
        {
            // The marker is made first sibling whenever this class parents it, so only child 0 is
            // compared by name. If no spot matches, markerpos stays 0.
            if (PieceSpots[i].transform.childCount > 0 && PieceSpots[i].transform.GetChild(0).name == TimeMarkerObject.name)
            {
                markerpos = i;
                break;
            }
        }

        // Target rotation as a fraction of a turn. With 10 spots and the marker at index 3: 1 -
        // 0.1 * 5 = 0.5.
        float position = 1f - (1f / PieceSpots.Count * (markerpos + 2f));
        Circleplacer placer = GetComponent<Circleplacer>();
        // Adds the whole turns already made, then shifts by one turn if the result is more than
        // half a turn away, so the tween takes the shorter way. For example, Rotation 2.1 with
        // position 0.9 gives 2.9, which is 0.8 away, so 1.9 is used.
        float truncated = (float)System.Math.Truncate(placer.Rotation);
        float realposition = position + truncated;

        //If there is a circle with less than half jump, Do it!
        if(Mathf.Abs(placer.Rotation-realposition) > 0.5f)
        {
            if(placer.Rotation < realposition)
            {
                realposition--;
            }
            else
            {
                realposition++;
            }
        }

        // Tweens the Circleplacer's Rotation property, addressed by name, over the full
        // GUIMovementDuration.
        Go.to(placer, ParameterHolder.Instance.GUIMovementDuration
            , new GoTweenConfig().floatProp("Rotation", realposition,false)
            .onComplete(tween =>
            {
                def.Resolve();
            }
        ));

        return def.Promise();
    }

    /// <summary>
    /// Offers the first pieces of PiecesLeft to the current player. Affordable, placeable pieces
    /// get a collider, vertical dragging and a spot effect, and every offered piece shows its tag
    /// image. While reloading, in always-AI mode or without a game, it only resets drag directions.
    /// </summary>
    [ContextMenu("EnablePurchaseDragging")]
    public void EnablePurchaseDragging()
    {
        ClearDragging();

        if (MainGameScreenManager.Instance.Reloading || AIHolderBase<IAIObject<IpxwAI>, IpxwAI>.Instance.AlwaysAI || GameHolder.Instance.GetCurrentGameData() == null)
        {
            return;
        }

        PXWGame currentgame = GameHolder.Instance.GetCurrentGameData().Data;

        //Get next three pieces
        int piecescount = 0;

        // Only the next three pieces in PiecesLeft are offered, fewer when fewer are left.
        for (var i = 0; i < 3 && i < currentgame.PiecesLeft.Count; i++)
        {
            int pieceid = currentgame.PiecesLeft[i];
            PieceHandler pieceHandler = PuzzlePieces[pieceid].GetComponent<PieceHandler>();
            // Each offered piece must be parented to a CircleSpot, as Init and MoveToBack leave
            // it.
            CircleSpot circleSpot = pieceHandler.transform.parent.GetComponent<CircleSpot>();

            //Check if player has ressources for piece
            if (currentgame.AllPieces[pieceid].ButtonCost <= currentgame.Players[currentgame.CurrentPlayer].Buttons && PieceController.CanPlacePiece(currentgame.AllPieces[pieceid], currentgame.Players[currentgame.CurrentPlayer], currentgame, MessageManager.Instance))
            {
                piecescount++;
                //Enable dragging for it
                pieceHandler.gameObject.GetComponent<BoxCollider>().enabled = true;
                pieceHandler.gameObject.GetComponentInChildren<PuzzlePieceDragHandler>().DragTriggerDir = DragTriggerDir.Vertical;

                //Show effect for it
                circleSpot.PieceSpotEffect.SetActive(true);
                var particleSource = circleSpot.PieceSpotEffect.GetComponentInChildren<ParticlePlayground.PlaygroundParticlesC>();
                particleSource.sourceTransforms.Clear();

                foreach (var effectTransform in circleSpot.GetComponentInChildren<PieceHandler>().EffectTransforms)
                {
                    particleSource.sourceTransforms.Add(new ParticlePlayground.PlaygroundTransformC { transform = effectTransform.transform });
                }
                // Five particles per effect transform; for example, 4 transforms give 20.
                particleSource.particleCount = circleSpot.GetComponentInChildren<PieceHandler>().EffectTransforms.Length * 5;
            }

            //Show its pricetag
            int pieceindex = circleSpot.GetComponentInChildren<PieceHandler>().PieceIndex;
            PriceTags[pieceindex].GetComponent<PriceTag>().ActivateImage(true);
        }

        //Activate advance and earn
        if(piecescount == 0)
        {
            // When nothing is affordable, the Advance and Earn animation starts after 5 seconds,
            // but only if the interaction state is Idle at that moment.
            Run.After(5f,() =>
            {
                if(MainGameScreenManager.Instance.InteractionState == InteractionState.Idle)
                {
                    AdvanceAndEarnAnimator.SetBool("Playing",true);
                }
            });
        }
    }

    /// <summary>
    /// Sets DragTriggerDir to None on each piece whose root object has a PuzzlePieceDragHandler;
    /// null entries and pieces without one are skipped.
    /// </summary>
    public void ClearDragging()
    {
        foreach (var piece in PuzzlePieces.Values)
        {
            if (piece == null || piece.GetComponent<PuzzlePieceDragHandler> () == null)
                continue;
            
                piece.GetComponent<PuzzlePieceDragHandler>().DragTriggerDir = DragTriggerDir.None;
        }
    }

    //Removes effects from spots and price tags
    public void ClearEffects(bool exception)
    {
        foreach (CircleSpot circleSpot in PieceSpots)
        {
            // With exception set, a spot keeps its effect if the effect is on and the spot has
            // fewer than three children; every other spot loses it. Tag images are turned off in
            // every case.
            if (exception && circleSpot.PieceSpotEffect.activeSelf == true && circleSpot.transform.childCount < 3)
            {
                continue;
            }
            circleSpot.PieceSpotEffect.SetActive(false);
        }

        foreach (GameObject pricetag in PriceTags.Values)
        {
            pricetag.GetComponent<PriceTag>().ActivateImage(false);
        }
    }

    /// <summary>
    /// Leaves only the given piece draggable, in both directions. An unknown id leaves all pieces
    /// undraggable.
    /// </summary>
    public void EnablePlaceDragging(int pieceIndex)
    {
        ClearDragging();
        if (PuzzlePieces.ContainsKey(pieceIndex))
        {
            PuzzlePieces[pieceIndex].GetComponent<PuzzlePieceDragHandler>().DragTriggerDir = DragTriggerDir.Both;
        }
    }

    /// <summary>
    /// Removes the tag from PriceTags before destroying it, so Clear and the show and hide methods
    /// no longer touch it. The tag is destroyed, not despawned to the pool.
    /// </summary>
    public void RemovePriceTag(int pieceIndex)
    {
        if(PriceTags.ContainsKey(pieceIndex))
        {
            GameObject pricetag = PriceTags[pieceIndex];
            PriceTags.Remove(pieceIndex);
            Destroy(pricetag);
        }
    }

    public void HidePriceTags()
    {
        foreach (GameObject go in PriceTags.Values)
        {
            go.SetActive(false);
        }
    }

    public void ShowPriceTags()
    {
        foreach (GameObject go in PriceTags.Values)
        {
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Turns the blocker on and fades its material _Color to black at 0.8 alpha over 0.2 seconds.
    /// HideBlocker fades it to alpha 0 and deactivates it only when that fade completes.
    /// </summary>
    public void ShowBlocker()
    {
        DarkBlocker.SetActive(true);
        Go.to(DarkBlocker.GetComponent<MeshRenderer>().material, 0.2f, new GoTweenConfig()
            .materialColor(new Color(0, 0, 0, 0.8f), "_Color", false));
    }

    public void HideBlocker()
    {
        Go.to(DarkBlocker.GetComponent<MeshRenderer>().material, 0.2f, new GoTweenConfig()
            .materialColor(new Color(0, 0, 0, 0.0f), "_Color", false).onComplete(tween =>
            {
                DarkBlocker.SetActive(false);
            }
            ));
    }

    /// <summary>
    /// Second half of the drop-in animation set up by PreparePatchesToAnimate. It starts the camera
    /// transition to GameView and tweens every PieceHandler under this object back to local y 0.
    /// After GUIMovementDuration it snaps y to exactly 0, shows the tags and resolves.
    /// </summary>
    public Promise AnimatePatches()
    {
        Deferred def = new Deferred();

        Camera.main.GetComponent<zfTransformTweener>().StartTransition("GameView");

        PieceHandler[] puzzlepieces = GetComponentsInChildren<PieceHandler>();
        foreach (PieceHandler piece in puzzlepieces)
        {
            Go.to(piece.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig()
                .localPosition(new Vector3(piece.transform.localPosition.x,0f, piece.transform.localPosition.z),false));
        }

        Run.After(ParameterHolder.Instance.GUIMovementDuration, () =>
        {
            foreach (PieceHandler piece in puzzlepieces)
            {
                piece.transform.localPosition = new Vector3(piece.transform.localPosition.x, 0, piece.transform.localPosition.z);
            }
            ShowPriceTags();
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// Hides all tags and raises pieces on visible spots to local y 20, so AnimatePatches can drop
    /// them. Each PieceHandler under this object must have a CircleSpot parent.
    /// </summary>
    public void PreparePatchesToAnimate()
    {
        HidePriceTags();
        PieceHandler[] puzzlepieces = GetComponentsInChildren<PieceHandler>();
        foreach (PieceHandler piece in puzzlepieces)
        {
            if (piece.transform.parent.GetComponent<CircleSpot>().CheckVisibility() == true)
            {
                piece.transform.localPosition = new Vector3(piece.transform.localPosition.x, 20f, piece.transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Puts each piece back at its parent's origin. Under a parent whose name contains PieceSpot it
    /// keeps CircleZDisplacement as local z, elsewhere it is zeroed; unparented pieces are skipped.
    /// </summary>
    public void RecenterAllPieces()
    {
        foreach (var piece in PuzzlePieces)
        {
            if (piece.Value.transform.parent == null)
                continue;
            if (piece.Value.transform.parent.gameObject.name.Contains("PieceSpot"))
            {
                piece.Value.transform.localPosition = new Vector3(0, 0, piece.Value.GetComponent<PieceHandler>().CircleZDisplacement);
            }
            else
            {
                piece.Value.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }
}
