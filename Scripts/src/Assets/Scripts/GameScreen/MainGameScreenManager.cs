/*
 * Runs the in-game screen of a two-player piece-placing game. InitGameScreen lays out the boards,
 * HUDs, chat and timeline for the current game. Each promise-returning Display or Interaction
 * method animates one game event and resolves its Deferred only when that animation chain ends, so
 * callers can play events in sequence. Board and 7x7 slots use 0 for player one and 1 for player
 * two, while HUD slot 0 shows the local player when only one player is local. Fields such as
 * blockInterface, PieceToPlace and AllInOneAction carry state between calls. Gestures and keys
 * turn the PieceToPlace piece, and local games are saved as JSON.
 */
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
using garvoVo.BaseLogic.Profile;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;
using I2.Loc;
using Promises;
using System;
using System.Collections.Generic;
using Assets.Scripts.AIBehaveRuntime;
using _GarvoVoLibs;
using UnityEngine;

namespace Assets.Scripts.GameScreen
{
    /// <summary>
    /// A single scene-wide instance, reached through Instance as in UpdateHUDInfos. Most methods
    /// fetch the current game from GameHolder on each call, so they act on whichever game is
    /// current at that moment. gameToSave is the one game reference kept across calls.
    /// </summary>
    class MainGameScreenManager : zfMonoBehaviourSingleton<MainGameScreenManager>
    {
        /// <summary>
        /// Set by InitGameScreen. While true, DisplayPlayerTurn does not show the advance controls
        /// and DisplayEndGame unlocks no achievements. SaveLocalGame writes nothing, and
        /// SurrenderClicked goes straight back to the main menu without asking.
        /// </summary>
        public bool Reloading { get; set; }

        /// <summary>
        /// Rotation that must build up in one direction before a gesture turns the piece a quarter.
        /// Example: deltas of 10, 8 and 6 sum to 24, which is above 22.5, so one clockwise turn
        /// runs and the sum restarts at 0. A sum of -23 gives one counterclockwise turn instead.
        /// </summary>
        private const float DOUBLEROTATIONSINGLETAPTRESHOLD = 22.5f;

        /// <summary>
        /// Running sum of recognizer.deltaRotation for the current gesture. It is reset after each
        /// turn and when the gesture completes.
        /// </summary>
        private float acumgesturerotation = 0f;

        /// <summary>
        /// Index 0 is player one's board and index 1 is player two's everywhere in this class. The
        /// other board is found as (n + 1) % 2, so the array is expected to hold exactly two
        /// entries.
        /// </summary>
        public PlayerBoardManager[] PlayerBoardManagers;
        /// <summary>
        /// Per-board 7x7 bonus holders, indexed like PlayerBoardManagers and sent in or out
        /// together with the matching board.
        /// </summary>
        public zfTransformTweener[] Bonus7x7Transforms;
        public zfTransformTweener Bonus7x7CenterTransform;

        /// <summary>
        /// HUD slots are not tied to player order. When exactly one player is local, slot 0 shows
        /// that player and slot 1 the opponent; with both players local or none, slot 0 is player
        /// one.
        /// </summary>
        [SerializeField]
        private HUDPlayer[] playerHuds;

        /// <summary>
        /// Set to PlayerTurn when a turn is shown and to PiecePlacing by InteractionPlacePiece.
        /// PlayerMapClicked ignores clicks while it is PiecePlacing.
        /// </summary>
        public InteractionState InteractionState;

        public Plane GroundPlane;

        /// <summary>
        /// Menu and Chat panels are kept exclusive: ToggleMenu and ToggleChat send one to Exit when
        /// the other enters. Their shown state is tracked in menuShown and chatShown.
        /// </summary>
        [SerializeField]
        private zfUGUITweener Menu;

        [SerializeField]
        private zfUGUITweener Chat;

        public void Start()
        {
            // The three points all lie at y = 0. The cross product of the edges from the first
            // point, (5,0,5) and (10,0,0), is (0,50,0), so this is the horizontal plane through
            // the origin with its normal pointing up.
            GroundPlane = new Plane(new Vector3(-5, 0, 0), new Vector3(0, 0, 5), new Vector3(5, 0, 0));
            // The screen object starts inactive; EndGame deactivates it again when leaving a game.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Reference to the current game's data, taken only when that game is local; SaveLocalGame
        /// serializes it. SaveLocalGame also checks that the current game is local before writing.
        /// </summary>
        private PXWGame gameToSave;
        /// <summary>
        /// Prepares the screen for the current game and resolves only after both boards have flown
        /// in and all placed pieces are laid out. The arrangement runs as a chain: board 0 enters
        /// and player one's pieces are placed and turned, then board 1 enters and player two's
        /// pieces follow. A final step shows the current player's board and unblocks input. reload
        /// and tutorial go into Reloading and InTutorial; gameid only selects the chat thread to
        /// load.
        /// </summary>
        public Promise InitGameScreen(bool reload, bool tutorial, Guid gameid)
        {
            // Clears per-move state from any earlier game: no one-shot placement and no selected
            // piece. The gesture and keyboard handlers index with PieceToPlace.
            AllInOneAction = false;
            PieceToPlace = -1;

            Camera.main.GetComponent<zfTransformTweener>().StartTransition("GameView");
            // This Deferred is resolved only at the end of afterarrangement2, the last link of the
            // board chain below.
            var def = new Deferred();

            // Animation speed is set several times during setup: once here, then by tutorial or
            // normal mode below, and again in the final step of the arrangement.
            ReplayManager.Instance.ToggleControls(false);
            OptionsManager.Instance.SetSpeed(99);

            // Particle effects from the previous game's placed pieces are destroyed before new
            // ones are created for this game's boards.
            foreach (var placedEffect in placedEffects)
            {
                Destroy(placedEffect);
            }

            Reloading = reload;

            PriceTagsManager._.Clear();
            // TutorialStep restarts at 0, so the first AdvanceTutorial call in the final
            // arrangement step shows page 0.
            InTutorial = tutorial;
            TutorialStep = 0;

            NextPiecesManager.Instance.Hide();

            if (InTutorial)
            {
                OptionsManager.Instance.SetSpeed(0);
            }
            else
            {
                OptionsManager.Instance.SetSpeed(-1);
            }

            // Most later callbacks use this captured entry rather than asking GameHolder again.
            var currentgame = GameHolder.Instance.GetCurrentGameData();
            if (currentgame.IsLocal)
            {
                gameToSave = currentgame.Data;
            }

            // The new chat message indicator and the chat's shown flag start cleared for every
            // game, local or online.
            GameChatManager.Instance.AvailableCharMessageImage.gameObject.SetActive(false);
            GameChatManager.Instance.Shown = false;
            AdvanceInteractionManager.Instance.Hide();
            // Manipulation buttons left from an earlier placement are taken off both boards.
            PlayerBoardManagers[0].ExitAllButtons();
            PlayerBoardManagers[1].ExitAllButtons();

            // Online games only. Chat is set up for the first local player, whose number is 0 if
            // they are player one and 1 otherwise. The thread is then cleared and refilled from
            // the server reply. Each message is shown with its sender's number, which is 1 only
            // when the sender is player two.
            if (!currentgame.IsLocal)
            {
                if (currentgame.LocalPlayers.Count > 0)
                {
                    var playernumber = 0;
                    if (currentgame.Data.PlayerOneID != currentgame.LocalPlayers[0])
                    {
                        playernumber = 1;
                    }
                    GameChatManager.Instance.Setup(currentgame.Data.Players[currentgame.LocalPlayers[0]].Name, currentgame.Data.Id, playernumber, true, currentgame.LocalPlayers[0]);
                }
                GameChatManager.Instance.Clear();
                // Messages are added when this request's promise completes; setup carries on
                // without waiting for it.
                MessageManager.GameHub.RequestChatThreadForGame(new GuidSignal(gameid)).Done(delegate(ChatThreadSignal signal)
                {
                    foreach (var message in signal.ChatThread.ChatMessages)
                    {
                        var otherplayer = currentgame.Data.Players[message.Sender];
                        var otherplayernumber = 0;
                        if (currentgame.Data.PlayerTwoID == otherplayer.Id)
                        {
                            otherplayernumber = 1;
                        }
                        GameChatManager.Instance.AddChat(message.Message, otherplayernumber, otherplayer.Name, false);
                    }
                });
            }
            // Builds the central ring from the pieces still available in the game data.
            PuzzleCircleManager.Instance.Init(GameHolder.Instance.GetCurrentGameData().Data.PiecesLeft);

            if (currentgame.LocalPlayers.Contains(currentgame.Data.PlayerOneID) && currentgame.LocalPlayers.Contains(currentgame.Data.PlayerTwoID))
            {
                playerHuds[0].SetupValues(currentgame.Data.Players[currentgame.Data.PlayerOneID]);
                playerHuds[0].SetColor(0);
                playerHuds[1].SetupValues(currentgame.Data.Players[currentgame.Data.PlayerTwoID]);
                playerHuds[1].SetColor(1);
            }
            // HUD mapping: if player one is local, slot 0 gets player one with color 0. If only
            // player two is local, slot 0 gets player two but keeps color 1, so colors follow
            // player order while slots follow the viewer. With no local player, the order is
            // player one, then player two.
            if (currentgame.LocalPlayers.Contains(currentgame.Data.PlayerOneID))
            {
                playerHuds[0].SetupValues(currentgame.Data.Players[currentgame.Data.PlayerOneID]);
                playerHuds[0].SetColor(0);

                playerHuds[1].SetupValues(currentgame.Data.Players[currentgame.Data.PlayerTwoID]);
                playerHuds[1].SetColor(1);
            }
            else if (currentgame.LocalPlayers.Contains(currentgame.Data.PlayerTwoID))
            {
                playerHuds[0].SetupValues(currentgame.Data.Players[currentgame.Data.PlayerTwoID]);
                playerHuds[0].SetColor(1);

                playerHuds[1].SetupValues(currentgame.Data.Players[currentgame.Data.PlayerOneID]);
                playerHuds[1].SetColor(0);
            }
            else
            {
                playerHuds[0].SetupValues(currentgame.Data.Players[currentgame.Data.PlayerOneID]);
                playerHuds[0].SetColor(0);

                playerHuds[1].SetupValues(currentgame.Data.Players[currentgame.Data.PlayerTwoID]);
                playerHuds[1].SetColor(1);
            }

            // The menu starts out of view. Online games also start with the chat in EnterOut,
            // while local games send it to Exit; this matches ToggleMenu, which only moves the
            // chat for online games.
            Menu.StartTransition("EnterOut");
            if (!currentgame.IsLocal)
            {
                Chat.StartTransition("EnterOut");
            }
            else
            {
                Chat.StartTransition("Exit");
            }
            menuShown = false;

            // The timeline is initialized from the full game data before either board enters.
            CenterTimelineManager.Instance.Init(currentgame.Data);

            {
                // A piece the local current player still has to place, stored as PieceToPlace in
                // the game data, is parked on that player's bonus piece spot at its local origin.
                // Values of 0 or below leave every piece where it is.
                if (currentgame.LocalPlayers.Contains(currentgame.Data.CurrentPlayer))
                {
                    if (currentgame.Data.PieceToPlace > 0)
                    {
                        var boardnumber = 0;
                        if (currentgame.Data.CurrentPlayer != currentgame.Data.PlayerOneID)
                        {
                            boardnumber = 1;
                        }
                        PuzzleCircleManager._.PuzzlePieces[currentgame.Data.PieceToPlace].transform.SetParent(PlayerBoardManagers[boardnumber].bonusPiecePlace);
                        PuzzleCircleManager._.PuzzlePieces[currentgame.Data.PieceToPlace].transform.localPosition = new Vector3();
                    }
                }
            }
            // Board 0 is animated in first, and only its completion callback lays out player one's
            // pieces, so the pieces are placed after the board has reached its position.
            PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
            {
                var playerone = currentgame.Data.Players[currentgame.Data.PlayerOneID];
                playerHuds[0].Minimap.UpdateMap(playerone.Board);
                // The last argument is true for the player who is not currently moving.
                CenterTimelineManager.Instance.SetPiece(playerone.Id, playerone.TimeIndex, currentgame.Data.CurrentPlayer != playerone.Id);
                var tuplescount = playerone.Board.PieceTuples.Count;
                // Continuation for board 1. It is defined before player one's pieces are placed so
                // that the last piece callback, or the empty-board case, can start it.
                Action afterarrangement = () =>
                {
                    PlayerBoardManagers[1].GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
                    {
                        var playertwo = currentgame.Data.Players[currentgame.Data.PlayerTwoID];
                        playerHuds[1].Minimap.UpdateMap(playertwo.Board);
                        CenterTimelineManager.Instance.SetPiece(playertwo.Id, playertwo.TimeIndex, currentgame.Data.CurrentPlayer != playertwo.Id);
                        var tuplescount2 = playertwo.Board.PieceTuples.Count;
                        Action afterarrangement2 = () =>
                        {

                            // Final step of setup: both blockers are lifted, and the tutorial
                            // starts at its first page when active. The replay controls are shown
                            // only for replay games.
                            Blocker.SetActive(false);
                            PuzzleCircleManager.Instance.HideBlocker();

                            if (InTutorial)
                            {
                                PuzzleCircleManager.Instance.RotateToMarker();
                                AdvanceTutorial();
                                TopPanelManager.Instance.ChangeState(GameState.InGame);
                                InteractionState = InteractionState.PlayerTurn;
                            }
                            else
                            {
                                TopPanelManager.Instance.ChangeState(GameState.InGame);
                            }
                            ReplayManager.Instance.gameObject.SetActive(currentgame.Data.MetaGameInfos.GameType == GameType.Replay);

                            // Patches are prepared here, after both boards are laid out;
                            // DoPatchAnimation plays them later.
                            PuzzleCircleManager.Instance.PreparePatchesToAnimate();

                            CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("Enter");
                            Bonus7x7CenterTransform.StartTransition("Enter");

                            {
                                // boardnumber is 0 when player one is to move and 1 otherwise.
                                // That player's board and 7x7 holder enter, while the other two
                                // exit.
                                var boardnumber = 0;
                                if (currentgame.Data.CurrentPlayer != currentgame.Data.PlayerOneID)
                                {
                                    boardnumber = 1;
                                }
                                PlayerBoardManagers[boardnumber].GetComponent<zfTransformTweener>().StartTransition("Enter");
                                PlayerBoardManagers[(boardnumber + 1) % 2].GetComponent<zfTransformTweener>().StartTransition("Exit");
                                Bonus7x7Transforms[boardnumber].StartTransition("Enter");
                                Bonus7x7Transforms[(boardnumber + 1) % 2].StartTransition("Exit");
                            }

                            // Leftover drag and effect state is cleared and input is unblocked
                            // before the promise resolves. The toggler on the 7x7 piece is
                            // switched off.
                            PuzzleCircleManager.instance.ClearDragging();
                            PuzzleCircleManager.Instance.ClearEffects(false);
                            OptionsManager.Instance.SetSpeed(-1);
                            blockInterface = false;
                            CenterTimelineManager.Instance.Piece7X7.GetComponent<InOutToggler>().enabled = false;
                            GoToNextGameManager.Instance.UpdateData();

                            // If a player already holds the 7x7 bonus, its piece is moved to that
                            // player's board spot at its local origin; otherwise it stays with the
                            // timeline.
                            if (currentgame.Data.Bonus7x7 == playerone.Id)
                            {
                                CenterTimelineManager.Instance.Piece7X7.transform.SetParent(PlayerBoardManagers[0].piece7x7Place);
                                CenterTimelineManager.instance.Piece7X7.transform.localPosition = new Vector3();
                            }
                            else if (currentgame.Data.Bonus7x7 == playertwo.Id)
                            {
                                CenterTimelineManager.Instance.Piece7X7.transform.SetParent(PlayerBoardManagers[1].piece7x7Place);
                                CenterTimelineManager.instance.Piece7X7.transform.localPosition = new Vector3();
                            }
                            def.Resolve();
                        };

                        // With no placed pieces, no DoOrientation callback would run, so the
                        // continuation is called directly. Without this branch, an empty board
                        // would leave the chain stuck.
                        if (tuplescount2 == 0)
                        {
                            afterarrangement2();
                        }
                        else
                        {
                            // Counts completed piece layouts; the continuation runs once the count
                            // reaches the number of tuples. Example: with 3 tuples, the third
                            // DoOrientation callback finds tuplesdone == 3 and continues. This
                            // depends on each DoOrientation call running its callback exactly
                            // once.
                            var tuplesdone = 0;
                            foreach (var tuple in playertwo.Board.PieceTuples)
                            {
                                var piecego = PuzzleCircleManager.Instance.PuzzlePieces[tuple.PieceId];
                                // Each piece is reset to the identity rotation, snapped to its
                                // board cell and parented to it. DoOrientation then turns it from
                                // that neutral pose to the stored orientation.
                                piecego.transform.rotation = Quaternion.identity;
                                // Coordinates is indexed [X, Y] with the tuple's start cell.
                                var parent = PlayerBoardManagers[1].Coordinates[tuple.Coordinate.X, tuple.Coordinate.Y];
                                piecego.transform.position = parent.transform.position;
                                piecego.transform.SetParent(parent.transform);
                                // Odd orientations flip across the x axis and even ones do not:
                                // orientation 1 or 3 passes true, 0 or 2 passes false.
                                // DisplayPlacedPiece and Update use the same rule.
                                DoOrientation(piecego.GetComponent<PieceHandler>(), tuple.Orientation, tuple.Flipped, tuple.Orientation % 2 == 1, delegate
                                {
                                    var effect = (GameObject)Instantiate(PlaceEffect, piecego.transform.position, piecego.transform.rotation);
                                    effect.transform.SetParent(piecego.transform);
                                    var part = effect.GetComponent<ParticlePlayground.PlaygroundParticlesC>();
                                    // Effect lifetime shrinks as the animation speed rises: it is
                                    // 1.2 divided by the multiplier, so a multiplier of 2 gives
                                    // 0.6 and a multiplier of 1 gives 1.2.
                                    part.lifetime = 1.2f / OptionsManager.Instance.CurrentAnimationSpeedMultiplier;
                                    placedEffects.Add(effect);
                                    // The effect emits from the piece's own effect transforms with
                                    // 5 particles each, so a piece with 4 transforms gets 20
                                    // particles.
                                    part.sourceTransforms.Clear();
                                    foreach (var sourcetransform in piecego.GetComponent<PieceHandler>().EffectTransforms)
                                    {
                                        part.sourceTransforms.Add(new ParticlePlayground.PlaygroundTransformC { transform = sourcetransform.transform });
                                    }
                                    part.particleCount = piecego.GetComponent<PieceHandler>().EffectTransforms.Length * 5;

                                    // Disabling the collider takes the placed piece out of physics
                                    // raycasts.
                                    piecego.GetComponent<BoxCollider>().enabled = false;
                                    tuplesdone++;
                                    if (tuplesdone == tuplescount2)
                                    {
                                        afterarrangement2();
                                    }
                                });
                            }
                        }
                    });
                };
                if (tuplescount == 0)
                {
                    afterarrangement();
                }
                else
                {
                    // Same layout as for player two above, but on board 0. The last callback
                    // starts board 1 through afterarrangement.
                    var tuplesdone = 0;
                    foreach (var tuple in playerone.Board.PieceTuples)
                    {
                        var piecego = PuzzleCircleManager.Instance.PuzzlePieces[tuple.PieceId];
                        piecego.transform.rotation = Quaternion.identity;
                        var parent = PlayerBoardManagers[0].Coordinates[tuple.Coordinate.X, tuple.Coordinate.Y];
                        piecego.transform.position = parent.transform.position;
                        piecego.transform.SetParent(parent.transform);
                        DoOrientation(piecego.GetComponent<PieceHandler>(), tuple.Orientation, tuple.Flipped, tuple.Orientation % 2 == 1, delegate
                        {
                            var effect = (GameObject)Instantiate(PlaceEffect, piecego.transform.position, piecego.transform.rotation);
                            effect.transform.SetParent(piecego.transform);
                            var part = effect.GetComponent<ParticlePlayground.PlaygroundParticlesC>();
                            part.lifetime = 1.2f / OptionsManager.Instance.CurrentAnimationSpeedMultiplier;
                            placedEffects.Add(effect);
                            part.sourceTransforms.Clear();
                            foreach (var sourcetransform in piecego.GetComponent<PieceHandler>().EffectTransforms)
                            {
                                part.sourceTransforms.Add(new ParticlePlayground.PlaygroundTransformC { transform = sourcetransform.transform });
                            }
                            part.particleCount = piecego.GetComponent<PieceHandler>().EffectTransforms.Length * 5;
                            piecego.GetComponent<BoxCollider>().enabled = false;
                            tuplesdone++;
                            if (tuplesdone == tuplescount)
                            {
                                afterarrangement();
                            }
                        });
                    }
                }
            });

            return def.Promise();
        }

        /// <summary>
        /// Turns on keyboard control for the given player and adds a rotation recognizer that turns
        /// the PieceToPlace piece. Each call adds one more recognizer; DisableGestures removes all
        /// of them at once. PieceToPlace must index a piece in AllPieces while this is active, and
        /// InteractionPlacePiece sets it before calling here.
        /// </summary>
        public void ActivateGestures(int playernumber)
        {
            keyboardenabled = true;
            keyboardplayer = playernumber;

            //rotations
            var recognizer = new TKRotationRecognizer();
            recognizer.gestureRecognizedEvent += (r) =>
                {
                    // Rotation is ignored while a turn or flip from any source is still animating.
                    if (ManipulationButton.Manipulating)
                    {
                        return;
                    }
                    acumgesturerotation += recognizer.deltaRotation;

                    if (acumgesturerotation > DOUBLEROTATIONSINGLETAPTRESHOLD)
                    {
                        // No turn starts while a piece is being dragged, and in that case the
                        // accumulated sum is left as it is rather than reset.
                        if (PuzzlePieceDragHandler.draggedObject == null || PuzzlePieceDragHandler.draggedObject.DragState != DragState.Dragging)
                        {
                            acumgesturerotation = 0;
                            // Manipulating is raised before the animation and lowered in its Done
                            // callback. This holds off further gestures and the keyboard handler
                            // in Update until the piece has finished turning.
                            ManipulationButton.Manipulating = true;

                            var currentgame = GameHolder.Instance.GetCurrentGameData();
                            // The scene piece is looked up by the model piece's ID, not by
                            // PieceToPlace directly.
                            var pieceGO = PuzzleCircleManager.Instance.PuzzlePieces[currentgame.Data.AllPieces[PieceToPlace].ID];
                            // The game model is turned first, then the piece's visual turn plays.
                            // CheckAndUpdateUI runs after both, with the already turned model
                            // piece.
                            PieceController.TurnClockwise(currentgame.Data.AllPieces[PieceToPlace]);

                            pieceGO.GetComponent<PieceHandler>().TurnClockwise().Done(() =>
                                {
                                    ManipulationButton.CheckAndUpdateUI(pieceGO, playernumber, currentgame.Data.AllPieces[PieceToPlace]);
                                    ManipulationButton.Manipulating = false;
                                });
                        }
                    }
                    else if (acumgesturerotation < -DOUBLEROTATIONSINGLETAPTRESHOLD)
                    {
                        if (PuzzlePieceDragHandler.draggedObject == null || PuzzlePieceDragHandler.draggedObject.DragState != DragState.Dragging)
                        {
                            acumgesturerotation = 0;
                            ManipulationButton.Manipulating = true;

                            var currentgame = GameHolder.Instance.GetCurrentGameData();
                            var pieceGO = PuzzleCircleManager.Instance.PuzzlePieces[currentgame.Data.AllPieces[PieceToPlace].ID];
                            PieceController.TurnCounterClockwise(currentgame.Data.AllPieces[PieceToPlace]);

                            pieceGO.GetComponent<PieceHandler>().TurnCounterClockwise().Done(() =>
                                {
                                    ManipulationButton.CheckAndUpdateUI(pieceGO, playernumber, currentgame.Data.AllPieces[PieceToPlace]);
                                    ManipulationButton.Manipulating = false;
                                });
                        }
                    }
                };
            // At gesture end the leftover sum is dropped, so a partial twist below the threshold
            // does not count toward the next gesture.
            recognizer.gestureCompleteEvent += (r) =>
                {
                    acumgesturerotation = 0;
                };
            TouchKit.addGestureRecognizer(recognizer);
        }


        /// <summary>
        /// Keyboard control stops, and every TouchKit recognizer is removed, not only the one added
        /// by ActivateGestures.
        /// </summary>
        public void DisableGestures()
        {
            keyboardenabled = false;
            TouchKit.removeAllGestureRecognizers();
        }


        /// <summary>
        /// Shows whose turn it is. The current player's board and 7x7 holder enter while the other
        /// ones exit, the HUD marker moves, and the ring rotates to the marker. The promise
        /// resolves after RotateToMarker completes, or at once when SkipAnimations is set or there
        /// is no current game.
        /// </summary>
        public Promise DisplayPlayerTurn(Guid playerId)
        {
            var def = new Deferred();

            if (SkipAnimations)
            {
                def.Resolve();
                return def.Promise();
            }
            // These resets run before the null-game check, so they take effect even when there is
            // no current game.
            InteractionState = InteractionState.PlayerTurn;
            CurrentPriceTagManager.Instance.Exit();
            PuzzleCircleManager.Instance.DraggedParent = null;
            AdvanceInteractionManager.Instance.Hide();

            var currentgame = GameHolder.Instance.GetCurrentGameData();
            if (currentgame == null)
            {
                def.Resolve();
                return def.Promise();
            }
            PuzzleCircleManager.Instance.RecenterAllPieces();
            // Input stays blocked from here until the ring has rotated, just before the promise
            // resolves.
            blockInterface = true;
            // The work is wrapped in a delegate that is called immediately below.
            Action showturn = delegate
            {
                // Advance controls are offered only to a local human player, and not while
                // reloading or when the AI holder's AlwaysAI flag is set. A piece still held by
                // the drag handler is first put back into its Waiting state.
                if (currentgame.LocalPlayers.Contains(playerId) && !Reloading && !AIHolderBase<IAIObject<garvoVo.Logic.PXW.AI.IpxwAI>, garvoVo.Logic.PXW.AI.IpxwAI>.Instance.AlwaysAI)
                {
                    if (PuzzlePieceDragHandler.draggedObject != null)
                    {
                        PuzzlePieceDragHandler.draggedObject.DragState = DragState.Waiting;
                    }
                    AdvanceInteractionManager.Instance.Show();
                }

                // Both HUDs are refreshed with nocoins set.
                UpdatePlayerHUD(currentgame.Data.PlayerOneID, false, true);
                UpdatePlayerHUD(currentgame.Data.PlayerTwoID, false, true);

                // HUD slot for the marker. With fewer than two local players, slot 0 is the local
                // player, so a remote or AI player maps to 1; with two local players, slot 1 is
                // player two. Example: one local player watching the opponent's turn gives
                // hudnumber 1, while boardnumber is 1 only if that opponent is player two.
                var hudnumber = 0;
                if (currentgame.LocalPlayers.Count < 2)
                {
                    if (!currentgame.LocalPlayers.Contains(playerId))
                    {
                        hudnumber = 1;
                    }
                }
                else if (currentgame.Data.PlayerTwoID == playerId)
                {
                    hudnumber = 1;
                }

                var boardnumber = 0;
                if (currentgame.Data.PlayerOneID != playerId)
                {
                    boardnumber = 1;
                }
                PuzzleCircleManager.Instance.HideBlocker();
                Bonus7x7CenterTransform.StartTransition("Enter");
                CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
                {
                    // The turn marker is switched on the active HUD and off on the other only
                    // after the timeline has entered.
                    playerHuds[hudnumber].MarkerAnimator.SetBool("Play", true);
                    playerHuds[(hudnumber + 1) % 2].MarkerAnimator.SetBool("Play", false);
                    Bonus7x7Transforms[boardnumber].StartTransition("Enter");
                    // The blockers are lifted again once the active board has finished entering.
                    PlayerBoardManagers[boardnumber].GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
                    {
                        Blocker.SetActive(false);
                        PuzzleCircleManager.Instance.HideBlocker();
                    });
                    Bonus7x7Transforms[(boardnumber + 1) % 2].StartTransition("Exit");
                    PlayerBoardManagers[(boardnumber + 1) % 2].GetComponent<zfTransformTweener>().StartTransition("Exit");

                    // Once the ring points at the marker, a local player may drag pieces to buy;
                    // otherwise effects and dragging are cleared.
                    PuzzleCircleManager.Instance.RotateToMarker().Done(() =>
                    {
                        if (currentgame.LocalPlayers.Contains(playerId))
                        {
                            PuzzleCircleManager.Instance.EnablePurchaseDragging();
                        }
                        else
                        {
                            PuzzleCircleManager.Instance.ClearEffects(false);
                            PuzzleCircleManager.Instance.ClearDragging();
                        }
                        PuzzleCircleManager._.ShowPriceTags();

                        if (InTutorial)
                        {
                            // Tutorial pages 8, 9, 11 and 16 advance on any turn display, but page
                            // 15 only on a local player's turn.
                            if (TutorialStep == 8 || TutorialStep == 9 || TutorialStep == 11 || TutorialStep == 16 || (TutorialStep == 15 && currentgame.LocalPlayers.Contains(currentgame.Data.CurrentPlayer)))
                            {
                                AdvanceTutorial();
                            }
                        }
                        blockInterface = false;
                        def.Resolve();
                    });
                });
            };
            showturn();
            return def.Promise();
        }

        /// <summary>
        /// Shows button income. With buttonincomeindex -1, the buttons move straight from the bag.
        /// Otherwise the timeline enters and the button at that index animates, then the board's
        /// buttons animate, and after a pause the buttons move. The pause is 1 divided by the speed
        /// multiplier, so 0.5 at multiplier 2. The promise resolves when the moved buttons reach
        /// the HUD and its count has been raised.
        /// </summary>
        public Promise DisplayButtonIncome(Guid playerId, int amount, int buttonincomeindex)
        {
            var def = new Deferred();

            if (SkipAnimations)
            {
                def.Resolve();
                return def.Promise();
            }

            var currentgame = GameHolder.Instance.GetCurrentGameData();
            // blockInterface is released when the button move starts, not when it ends, so input
            // returns before the promise resolves.
            blockInterface = true;
            var afteraction = new Action(() =>
                {
                    blockInterface = false;
                    // Target slot: with one local player, 0 for that player and 1 for the
                    // opponent; otherwise the slot follows player order. The HUD count is raised
                    // only after the buttons arrive.
                    if (currentgame.LocalPlayers.Contains(playerId) && currentgame.LocalPlayers.Count < 2)
                    {
                        ButtonMover.Instance.MoveButtonFromBagToPlayer(0, amount, delegate
                        {
                            playerHuds[0].ChangeButtonCount(amount);
                            def.Resolve();

                        });
                    }
                    else if (!currentgame.LocalPlayers.Contains(playerId) && currentgame.LocalPlayers.Count < 2)
                    {
                        ButtonMover.Instance.MoveButtonFromBagToPlayer(1, amount, delegate
                        {
                            playerHuds[1].ChangeButtonCount(amount);
                            def.Resolve();
                        });
                    }
                    else
                    {
                        var playernumber = 0;
                        if (currentgame.Data.PlayerOneID != playerId)
                        {
                            playernumber = 1;
                        }
                        ButtonMover.Instance.MoveButtonFromBagToPlayer(playernumber, amount, delegate
                        {
                            playerHuds[playernumber].ChangeButtonCount(amount);
                            def.Resolve();
                        });
                    }
                });
            if (buttonincomeindex != -1)
            {

                // The board for the button animation follows player order: 1 for player two and 0
                // otherwise.
                var playernumber = 0;
                if (currentgame.Data.PlayerTwoID == playerId)
                {
                    playernumber = 1;
                }
                PuzzleCircleManager.Instance.HideBlocker();
                CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
                {
                    SoundManager.Instance.Play("ButtonCount");

                    CenterTimelineManager.Instance.AnimateButton(buttonincomeindex).Done(() =>
                    {
                        SoundManager.Instance.Play("ButtonCount");
                        PlayerBoardManagers[playernumber].AnimateButtons();
                        Run.After(1f / OptionsManager.Instance.CurrentAnimationSpeedMultiplier, afteraction);
                    });
                });
            }
            else
            {
                afteraction();
            }
            return def.Promise();
        }
        /// <summary>
        /// Shows buttons being paid. The timeline enters, then the paying player's board enters
        /// while the other exits. After that, the HUD count drops at once and the buttons fly to
        /// the bag; the price tag animation stops and the promise resolves when they arrive. It
        /// resolves at once on SkipAnimations or when there is no current game.
        /// </summary>
        public Promise DisplayButtonExpense(Guid playerId, int amount)
        {
            var def = new Deferred();
            if (SkipAnimations)
            {
                def.Resolve();
                return def.Promise();
            }

            var currentgame = GameHolder.Instance.GetCurrentGameData();

            if (currentgame == null)
            {
                def.Resolve();
                return def.Promise();
            }

            // The next pieces preview is hidden before the payment view is shown.
            NextPiecesManager._.Hide();
            var playernumber = 0;
            if (playerId == GameHolder.Instance.GetCurrentGameData().Data.PlayerTwoID)
            {
                playernumber = 1;
            }

            PuzzleCircleManager._.HideBlocker();
            // The zoom sound plays only when the tweener is not already in Enter, so repeated
            // displays in the same view stay silent. The board check inside follows the same rule.
            if (CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().CurrentTransition != "Enter")
            {
                SoundManager.Instance.Play("ZoomOut");
            }

            CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
            {
                if (PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().CurrentTransition != "Enter")
                {
                    SoundManager.Instance.Play("ZoomOut");
                }

                PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().StartTransition("Enter");
                // The payment only starts after the other board's exit finishes, so both boards
                // are settled first.
                PlayerBoardManagers[(playernumber + 1) % 2].GetComponent<zfTransformTweener>().StartTransition("Exit", delegate
                {
                    CurrentPriceTagManager.Instance.AnimateButtons();
                    // Same slot rule as in DisplayButtonIncome, but here the count is lowered
                    // before the move so the HUD shows the payment immediately.
                    if (currentgame.LocalPlayers.Contains(playerId) && currentgame.LocalPlayers.Count < 2)
                    {
                        playerHuds[0].ChangeButtonCount(-amount);
                        ButtonMover.Instance.MoveButtonFromPlayerToBag(0, amount, delegate
                        {
                            CurrentPriceTagManager.Instance.StopAnimations();
                            def.Resolve();

                        });
                    }
                    else if (!currentgame.LocalPlayers.Contains(playerId) && currentgame.LocalPlayers.Count < 2)
                    {
                        playerHuds[1].ChangeButtonCount(-amount);
                        ButtonMover.Instance.MoveButtonFromPlayerToBag(1, amount, delegate
                        {
                            CurrentPriceTagManager.Instance.StopAnimations();
                            def.Resolve();

                        });
                    }
                    else
                    {
                        var hudnumber = 0;
                        if (currentgame.Data.PlayerOneID != playerId)
                        {
                            hudnumber = 1;
                        }
                        playerHuds[hudnumber].ChangeButtonCount(-amount);
                        ButtonMover.Instance.MoveButtonFromPlayerToBag(hudnumber, amount, delegate
                        {
                            CurrentPriceTagManager.Instance.StopAnimations();
                            def.Resolve();
                        });
                    }
                });
            });
            return def.Promise();
        }

        /// <summary>
        /// Refreshes the HUD slot that shows playerId. When only player one or only player two is
        /// local, that local player goes to slot 0; in every other case, player one is slot 0.
        /// Example: with only player two local and playerId being player one, slot 1 is updated.
        /// With onlymap set, only the minimap changes; otherwise SetupValues also runs with
        /// nocoins. Returns without effect when there is no current game.
        /// </summary>
        public void UpdatePlayerHUD(Guid playerId, bool onlymap, bool nocoins = false)
        {
            var currentgame = GameHolder.Instance.GetCurrentGameData();
            if (currentgame == null)
            {
                return;
            }
            if (currentgame.LocalPlayers.Contains(currentgame.Data.PlayerOneID) && !currentgame.LocalPlayers.Contains(currentgame.Data.PlayerTwoID))
            {
                if (playerId == currentgame.Data.PlayerOneID)
                {
                    playerHuds[0].Minimap.UpdateMap(currentgame.Data.Players[playerId].Board);
                    if (!onlymap)
                    {
                        playerHuds[0].SetupValues(currentgame.Data.Players[playerId], nocoins);
                    }
                }
                else
                {
                    playerHuds[1].Minimap.UpdateMap(currentgame.Data.Players[playerId].Board);
                    if (!onlymap)
                    {
                        playerHuds[1].SetupValues(currentgame.Data.Players[playerId], nocoins);
                    }
                }
            }
            else if (currentgame.LocalPlayers.Contains(currentgame.Data.PlayerTwoID) && !currentgame.LocalPlayers.Contains(currentgame.Data.PlayerOneID))
            {
                if (playerId == currentgame.Data.PlayerOneID)
                {
                    playerHuds[1].Minimap.UpdateMap(currentgame.Data.Players[playerId].Board);

                    if (!onlymap)
                    {
                        playerHuds[1].SetupValues(currentgame.Data.Players[playerId], nocoins);
                    }
                }
                else
                {
                    playerHuds[0].Minimap.UpdateMap(currentgame.Data.Players[playerId].Board);
                    if (!onlymap)
                    {
                        playerHuds[0].SetupValues(currentgame.Data.Players[playerId], nocoins);
                    }
                }
            }
            else
            {
                if (playerId == currentgame.Data.PlayerOneID)
                {
                    playerHuds[0].Minimap.UpdateMap(currentgame.Data.Players[playerId].Board);

                    if (!onlymap)
                    {
                        playerHuds[0].SetupValues(currentgame.Data.Players[playerId], nocoins);
                    }
                }
                else
                {
                    playerHuds[1].Minimap.UpdateMap(currentgame.Data.Players[playerId].Board);
                    if (!onlymap)
                    {
                        playerHuds[1].SetupValues(currentgame.Data.Players[playerId], nocoins);
                    }
                }
            }
        }

        /// <summary>
        /// Animates a placed piece onto a cell of the player's board. It resolves after the
        /// placement effect and the board's return to Enter. Effects are cleared and the piece's
        /// price tag is removed even when SkipAnimations is set, because those two calls come
        /// before the check.
        /// </summary>
        public Promise DisplayPlacedPiece(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate)
        {
            var def = new Deferred();

            PuzzleCircleManager.Instance.ClearEffects(false);
            PuzzleCircleManager.Instance.RemovePriceTag(pieceId);
            if (SkipAnimations)
            {
                def.Resolve();
                return def.Promise();
            }
            var currentgame = GameHolder.Instance.GetCurrentGameData();
            if (currentgame == null)
            {
                def.Resolve();
                return def.Promise();
            }
            foreach (var playerBoardManager in PlayerBoardManagers)
            {
                playerBoardManager.ExitAllButtons();
            }
            // Placement ends manipulation: gestures and keyboard control are turned off and all
            // manipulation buttons exit before anything moves.
            DisableGestures();
            blockInterface = true;
            UpdatePlayerHUD(currentgame.Data.PlayerOneID, false, true);
            UpdatePlayerHUD(currentgame.Data.PlayerTwoID, false, true);
            NextPiecesManager.Instance.Hide();
            var playernumber = 0;
            if (playerId == currentgame.Data.PlayerTwoID)
            {
                playernumber = 1;
            }
            // The scene piece is looked up directly by pieceId here.
            var piece = PuzzleCircleManager._.PuzzlePieces[pieceId];
            var startparent = piece.transform.parent;

            // The piece is detached with its world position kept, so the flight below moves it in
            // world space from where it currently sits.
            piece.transform.SetParent(null, true);

            // Final step: collider off, price tags back, input unblocked and promise resolved.
            Action afteraction = () =>
            {
                piece.GetComponent<BoxCollider>().enabled = false;
                PuzzleCircleManager._.ShowPriceTags();

                blockInterface = false;
                def.Resolve();
            };
            Action aftermovement = () =>
            {

                // The piece is attached to its start cell keeping its world pose, so the cell owns
                // it from here on.
                piece.transform.SetParent(PlayerBoardManagers[playernumber].Coordinates[startCoordinate.X, startCoordinate.Y].transform, true);
                var piecehandler = piece.GetComponent<PieceHandler>();
                // If the piece's pose already matches the stored orientation and flip, only the
                // effect and the return zoom play. AllInOneAction skips even those once and is
                // then cleared.
                if (piecehandler.orientation == orientation && piecehandler.flipped == flipped)
                {
                    UpdatePlayerHUD(playerId, true, true);
                    if (!AllInOneAction)
                    {
                        var effect = (GameObject)Instantiate(PlaceEffect, piece.transform.position, piece.transform.rotation);
                        effect.transform.SetParent(piece.transform);
                        var part = effect.GetComponent<ParticlePlayground.PlaygroundParticlesC>();
                        part.lifetime = 1.2f / OptionsManager.Instance.CurrentAnimationSpeedMultiplier;
                        placedEffects.Add(effect);
                        part.sourceTransforms.Clear();
                        foreach (var sourcetransform in piecehandler.EffectTransforms)
                        {
                            part.sourceTransforms.Add(new ParticlePlayground.PlaygroundTransformC { transform = sourcetransform.transform });
                        }
                        part.particleCount = piecehandler.EffectTransforms.Length * 5;
                        SoundManager.Instance.Play("Sewing");
                        // The board zooms back to Enter only after three GUI movement durations,
                        // so the effect and the sewing sound play first.
                        Run.After(ParameterHolder.Instance.GUIMovementDuration * 3f, delegate
                            {
                                SoundManager.Instance.Play("ZoomOut");
                                PuzzleCircleManager.Instance.HideBlocker();
                                PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
                                {
                                    afteraction();
                                });
                            });
                    }
                    else
                    {
                        AllInOneAction = false;
                        afteraction();
                    }
                }
                else
                {
                    // A pose that still has to turn is shown in full, and the one-shot flag ends
                    // here too.
                    AllInOneAction = false;
                    // Turning starts from the piece's current pose, so the number of steps depends
                    // on where it already stands.
                    DoOrientation(piecehandler, orientation, flipped, orientation % 2 == 1, delegate
                        {
                            UpdatePlayerHUD(playerId, true, true);
                            SoundManager.Instance.Play("Sewing");
                            var effect = (GameObject)Instantiate(PlaceEffect, piece.transform.position, piece.transform.rotation);
                            effect.transform.SetParent(piece.transform);
                            var part = effect.GetComponent<ParticlePlayground.PlaygroundParticlesC>();
                            part.lifetime = 1.2f / OptionsManager.Instance.CurrentAnimationSpeedMultiplier;
                            placedEffects.Add(effect);
                            part.sourceTransforms.Clear();
                            foreach (var sourcetransform in piecehandler.EffectTransforms)
                            {
                                part.sourceTransforms.Add(new ParticlePlayground.PlaygroundTransformC { transform = sourcetransform.transform });
                            }
                            part.particleCount = piecehandler.EffectTransforms.Length * 5;
                            Run.After(ParameterHolder.Instance.GUIMovementDuration * 3f, delegate
                                {
                                    SoundManager.Instance.Play("ZoomOut");
                                    PuzzleCircleManager.Instance.HideBlocker();
                                    PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
                                    {
                                        afteraction();
                                    });
                                });
                        });
                }
            };

            // A local human player's piece skips the flight unless it still sits on the bonus
            // piece spot. Pieces of remote or AI players, and pieces on that spot, fly in two
            // legs.
            if (currentgame.LocalPlayers.Contains(playerId) && !AIHolderBase<IAIObject<garvoVo.Logic.PXW.AI.IpxwAI>, garvoVo.Logic.PXW.AI.IpxwAI>.Instance.AlwaysAI && startparent != PlayerBoardManagers[playernumber].bonusPiecePlace)
            {
                aftermovement();
            }
            else
            {
                // Two-leg arc: the first leg ends halfway to the cell, raised by 1, and the second
                // lands on the cell; each takes half the GUI movement duration. Example: moving
                // from (0,0,0) to a cell at (4,0,2), the midpoint is (2,0,1), lifted to (2,1,1).
                var target = piece.transform.position + (PlayerBoardManagers[playernumber].Coordinates[startCoordinate.X, startCoordinate.Y].transform.position - piece.transform.position) / 2;
                target = new Vector3(target.x, target.y + 1, target.z);
                Go.to(piece.transform, ParameterHolder.Instance.GUIMovementDuration / 2f, new GoTweenConfig().position(target).setEaseType(GoEaseType.SineOut).onComplete((firstleg) => Go.to(piece.transform, ParameterHolder.Instance.GUIMovementDuration / 2f, new GoTweenConfig().position(PlayerBoardManagers[playernumber].Coordinates[startCoordinate.X, startCoordinate.Y].transform.position).setEaseType(GoEaseType.SineOut).onComplete((secondleg) => aftermovement()))));
            }

            return def.Promise();
        }

        /// <summary>
        /// Turns a piece to an orientation and flip by chaining one animation at a time, each step
        /// waiting for the previous promise. Rotation comes before the flip, and orientation is
        /// expected to be 0 to 3. Example: orientation 2 flipped turns clockwise to 1, clockwise to
        /// 0, then flips, and calls onDone after three animations. Orientation 3 takes one
        /// counterclockwise turn instead of three clockwise ones. With orientation 0 and no flip,
        /// onDone runs at once.
        /// </summary>
        private void DoOrientation(PieceHandler piece, int orientation, bool flipped, bool flipxaxis, Action onDone)
        {

            if (flipped == false && orientation == 0)
            {
                onDone();
            }
            else
            {
                if (orientation == 3)
                {
                    piece.TurnCounterClockwise().Done(() => DoOrientation(piece, 0, flipped, flipxaxis, onDone));
                }
                else if (orientation > 0)
                {
                    // Each clockwise step recurses with the orientation lowered by one until it
                    // reaches 0.
                    piece.TurnClockwise().Done(() => DoOrientation(piece, orientation - 1, flipped, flipxaxis, onDone));
                }
                else if (flipped)
                {
                    // The flag is cleared before flipping, so the recursive call reaches the base
                    // case and does not flip again.
                    flipped = false;
                    piece.Flip(flipxaxis).Done(() => DoOrientation(piece, orientation, flipped, flipxaxis, onDone));
                }
            }
        }

        /// <summary>
        /// Animates the time piece moving to destination. The local game is saved first, even when
        /// SkipAnimations makes the method resolve at once.
        /// </summary>
        public Promise DisplayPlayerMoved(Guid playerId, int destination)
        {
            var def = new Deferred();
            SaveLocalGame();
            if (SkipAnimations)
            {
                def.Resolve();
                return def.Promise();
            }
            blockInterface = true;

            PuzzleCircleManager.Instance.ClearEffects(false);
            PuzzleCircleManager.Instance.HidePriceTags();
            CurrentPriceTagManager.Instance.AnimateTime();

            // The timeline zooms in to EnterIn, and the ring's blocker appears before the time
            // piece advances.
            CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("EnterIn", delegate
            {
                PuzzleCircleManager.Instance.ShowBlocker();
                CenterTimelineManager.Instance.AdvancePiece(playerId, destination).Done(() =>
                {
                    if (InTutorial)
                    {
                        // Tutorial page 14 advances after the time piece has moved.
                        if (TutorialStep == 14)
                        {
                            AdvanceTutorial();
                        }
                    }
                    blockInterface = false;
                    // The promise resolves before the price tag animation started above is
                    // stopped.
                    def.Resolve();
                    CurrentPriceTagManager.Instance.StopAnimations();
                });
            });


            return def.Promise();
        }

        /// <summary>
        /// Moves an earned bonus piece onto the earning player's board. ZoomOut plays once
        /// unconditionally and once more if the timeline is not in Enter. The boards then switch,
        /// and PieceAnimation runs with no time piece move and the piece moved. The piece's local
        /// rotation is reset afterwards.
        /// </summary>
        public Promise DisplayEarnedBonusPiece(Guid playerId, int pieceIndex)
        {
            var def = new Deferred();
            if (SkipAnimations)
            {
                def.Resolve();
                return def.Promise();
            }
            blockInterface = true;
            var playernumber = 0;
            if (playerId == GameHolder.Instance.GetCurrentGameData().Data.PlayerTwoID)
            {
                playernumber = 1;
            }
            SoundManager.Instance.Play("ZoomOut");
            PuzzleCircleManager.Instance.HideBlocker();
            if (CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().CurrentTransition != "Enter")
            {
                SoundManager.Instance.Play("ZoomOut");
            }

            CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
            {
                PuzzleCircleManager._.ShowPriceTags();
                PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().StartTransition("Enter");
                PlayerBoardManagers[(playernumber + 1) % 2].GetComponent<zfTransformTweener>().StartTransition("Exit", delegate
                {
                    SoundManager.Instance.Play("LeatherPatch");
                    PlayerBoardManagers[playernumber].PieceAnimation(pieceIndex, false, true, null).Done(() =>
                        {
                            PuzzleCircleManager.Instance.PuzzlePieces[pieceIndex].transform.localRotation = Quaternion.identity;
                            blockInterface = false;
                            def.Resolve();
                        });
                });
            });
            return def.Promise();
        }

        /// <summary>
        /// Flies a discarded bonus piece off to the fixed world point (0, 0, 12) in two legs and
        /// detaches it. The first leg goes to the midpoint raised by 2 over one GUI duration, also
        /// rotating to identity; the second takes half that time with SineIn. Example: from
        /// (0,0,4), the midpoint is (0,0,8), lifted to (0,2,8).
        /// </summary>
        public Promise DisplayDiscardBonusPiece(int pieceID)
        {
            var def = new Deferred();
            if (SkipAnimations)
            {
                def.Resolve();
                return def.Promise();
            }

            SoundManager.Instance.Play("ZoomOut");
            PuzzleCircleManager.Instance.HideBlocker();
            if (CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().CurrentTransition != "Enter")
            {
                SoundManager.Instance.Play("ZoomOut");
            }


            CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
            {
                PuzzleCircleManager._.ShowPriceTags();
                SoundManager.Instance.Play("LeatherPatch");
                var pieceGo = PuzzleCircleManager.Instance.PuzzlePieces[pieceID];
                var endposition = new Vector3(0, 0, 12);
                var target = pieceGo.transform.position + (endposition - pieceGo.transform.position) / 2;
                target = new Vector3(target.x, target.y + 2, target.z);
                Go.to(pieceGo.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().position(target).rotation(Quaternion.identity).setEaseType(GoEaseType.SineOut).onComplete((tween) => Go.to(pieceGo.transform, ParameterHolder.Instance.GUIMovementDuration / 2f, new GoTweenConfig().position(endposition).setEaseType(GoEaseType.SineIn).onComplete((goTween) =>
                        {
                            pieceGo.transform.SetParent(null);
                            def.Resolve();
                        }))));
            });
            return def.Promise();
        }

        /// <summary>
        /// Starts placing a bought or bonus piece. It stores the piece in PieceToPlace, switches to
        /// PiecePlacing and shows the board; for a local player it also enables gestures,
        /// manipulation buttons and dragging. The local game is saved even when SkipAnimations
        /// resolves at once. With AllInOneAction set, the promise resolves right after the piece
        /// animation, without zooming in or enabling controls.
        /// </summary>
        public Promise InteractionPlacePiece(Guid playerId, int pieceIndex, bool moveTimepiece)
        {

            var def = new Deferred();
            SaveLocalGame();
            if (SkipAnimations)
            {
                def.Resolve();
                return def.Promise();
            }
            var currentgame = GameHolder.Instance.GetCurrentGameData();
            if (currentgame == null)
            {
                def.Resolve();
                return def.Promise();
            }
            PieceToPlace = pieceIndex;
            blockInterface = true;
            AdvanceInteractionManager.Instance.Hide();
            InteractionState = InteractionState.PiecePlacing;

            var playernumber = 0;
            if (playerId == GameHolder.Instance.GetCurrentGameData().Data.PlayerTwoID)
            {
                playernumber = 1;
            }
            // Outside AllInOneAction, regular pieces show their price, and the board zooms to
            // EnterIn. A local player then gets gestures, next pieces, buttons and dragging, and
            // canplace goes to the manipulation buttons. Tutorial page 7 advances once the board
            // is zoomed in.
            Action<bool> afteranim = (canplace) =>
                {
                    if (AllInOneAction)
                    {
                        def.Resolve();
                    }
                    else
                    {
                        if (pieceIndex < PieceController.BONUSPIECEBASEID)
                        {
                            CurrentPriceTagManager._.Enter(currentgame.Data.AllPieces[pieceIndex].ButtonCost, currentgame.Data.AllPieces[pieceIndex].TimeCost);
                        }
                        PuzzleCircleManager.Instance.HidePriceTags();
                        SoundManager.Instance.Play("ZoomIn");
                        PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().StartTransition("EnterIn", delegate
                        {
                            PuzzleCircleManager.Instance.ShowBlocker();
                            if (currentgame.LocalPlayers.Contains(playerId))
                            {
                                ActivateGestures(playernumber);
                                NextPiecesManager.Instance.Show();

                                PlayerBoardManagers[playernumber].EnterManipulationButtons(canplace, pieceIndex < PieceController.BONUSPIECEBASEID);
                                PuzzleCircleManager.Instance.EnablePlaceDragging(pieceIndex);
                                PuzzleCircleManager.Instance.PuzzlePieces[pieceIndex].GetComponent<BoxCollider>().enabled = true;
                            }
                            PlayerBoardManagers[playernumber].SetPlane();
                            if (InTutorial && TutorialStep == 7)
                            {
                                AdvanceTutorial();
                            }
                            Blocker.SetActive(false);
                            blockInterface = false;
                            def.Resolve();
                        });
                    }
                };
            // The ring's blocker is shown right away and lifted only after the zoom-in, so the
            // ring cannot be used during the animation.
            PuzzleCircleManager._.ShowBlocker();
            if (CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().CurrentTransition != "Enter")
            {
                SoundManager.Instance.Play("ZoomOut");
            }
            CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
            {
                if (PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().CurrentTransition != "Enter")
                {
                    SoundManager.Instance.Play("ZoomOut");
                }
                PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().StartTransition("Enter");
                PlayerBoardManagers[(playernumber + 1) % 2].GetComponent<zfTransformTweener>().StartTransition("Exit", delegate
                {
                    // Bonus pieces never move the time piece.
                    if (pieceIndex >= PieceController.BONUSPIECEBASEID)
                    {
                        moveTimepiece = false;
                    }
                    SoundManager.Instance.Play("TilePutDown");
                    // A piece is flown only if it is not already under a parent on the Board
                    // layer, and bonus pieces are not flown. After the animation, canplace becomes
                    // !movepiece, with bonus pieces forced to false. Example: a regular piece
                    // already dragged onto the board gives movepiece false and canplace true,
                    // while one taken from the ring gives canplace false.
                    var movepiece = PuzzleCircleManager.Instance.PuzzlePieces[pieceIndex].transform.parent == null || PuzzleCircleManager.Instance.PuzzlePieces[pieceIndex].transform.parent.gameObject.layer != LayerMask.NameToLayer("Board");
                    if (PuzzleCircleManager.Instance.PuzzlePieces[pieceIndex].GetComponent<PieceHandler>().PieceIndex >= PieceController.BONUSPIECEBASEID)
                    {
                        movepiece = false;
                    }
                    // DraggedParent is passed on, so the animation can use the spot where the
                    // piece was dropped.
                    PlayerBoardManagers[playernumber].PieceAnimation(pieceIndex, moveTimepiece, movepiece, PuzzleCircleManager.Instance.DraggedParent).Done(() =>
                    {
                        if (PuzzleCircleManager.Instance.PuzzlePieces[pieceIndex].GetComponent<PieceHandler>().PieceIndex >= PieceController.BONUSPIECEBASEID)
                        {
                            movepiece = true;
                        }
                        afteranim(!movepiece);
                    });
                });
            }
            );
            return def.Promise();
        }

        /// <summary>
        /// Animates a piece going to the back of the ring for the player to move. Input is blocked
        /// only from the start of MoveToBack until it finishes.
        /// </summary>
        public Promise DisplayMovedPieceToBack(int pieceId)
        {
            var def = new Deferred();
            if (SkipAnimations)
            {
                def.Resolve();
                return def.Promise();
            }
            NextPiecesManager._.Hide();
            // The board is chosen from the game's current player, not from an argument.
            var playerid = GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer;
            var playernumber = 0;
            if (playerid == GameHolder.Instance.GetCurrentGameData().Data.PlayerTwoID)
            {
                playernumber = 1;
            }


            PuzzleCircleManager._.HideBlocker();
            if (CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().CurrentTransition != "Enter")
            {
                SoundManager.Instance.Play("ZoomOut");
            }

            CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
            {
                if (PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().CurrentTransition != "Enter")
                {
                    SoundManager.Instance.Play("ZoomOut");
                }
                PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().StartTransition("Enter");
                PlayerBoardManagers[(playernumber + 1) % 2].GetComponent<zfTransformTweener>().StartTransition("Exit", delegate
                {
                    blockInterface = true;
                    PuzzleCircleManager.Instance.ClearEffects(true);
                    SoundManager.Instance.Play("Move");
                    PuzzleCircleManager.Instance.MoveToBack(pieceId).Done(() =>
                    {
                        blockInterface = false;
                        def.Resolve();
                    });

                });
            });
            return def.Promise();
        }

        /// <summary>
        /// Shows the 7x7 bonus going to a player. The toggler on the 7x7 piece is switched off, the
        /// earning player's board enters while the other exits, and Piece7X7Animation runs once the
        /// exit finishes. Price tags return when the board has entered.
        /// </summary>
        public Promise DisplayEarned7x7Bonus(Guid playerId)
        {
            var def = new Deferred();
            if (SkipAnimations)
            {
                def.Resolve();
                return def.Promise();
            }

            CenterTimelineManager.Instance.Piece7X7.GetComponent<InOutToggler>().enabled = false;
            blockInterface = true;
            var playernumber = 0;
            if (playerId == GameHolder.Instance.GetCurrentGameData().Data.PlayerTwoID)
            {
                playernumber = 1;
            }

            if (PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().CurrentTransition != "Enter")
            {
                SoundManager.Instance.Play("ZoomOut");
            }

            PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().StartTransition("Enter", delegate
                                                                                                              {
                                                                                                                  PuzzleCircleManager._.ShowPriceTags();
                                                                                                              });
            PlayerBoardManagers[(playernumber + 1) % 2].GetComponent<zfTransformTweener>().StartTransition("Exit", delegate
            {
                PlayerBoardManagers[playernumber].Piece7X7Animation().Done(() =>
                    {
                        blockInterface = false;
                        def.Resolve();
                    });
            });
            return def.Promise();
        }

        /// <summary>
        /// Shows the end of the game. Achievements unlock only outside reloads, tutorials and
        /// replays, both HUDs get a full refresh without nocoins, and both boards enter side by
        /// side. The promise resolves right after the transitions start and EndGameScreenManager is
        /// initialized, without waiting for them.
        /// </summary>
        public Promise DisplayEndGame(Guid winnerid, bool regularwin, bool surrender)
        {
            var def = new Deferred();
            if (SkipAnimations)
            {
                def.Resolve();
                return def.Promise();
            }
            var currentgame = GameHolder.Instance.GetCurrentGameData();
            if (currentgame == null)
            {
                def.Resolve();
                return def.Promise();
            }
            if (!Reloading)
            {
                if (currentgame.Data.MetaGameInfos.GameType != GameType.Tutorial && currentgame.Data.MetaGameInfos.GameType != GameType.Replay)
                {
                    AchievementsManager.Instance.UnlockQueuedAchievements(true, false);
                }
            }
            UpdatePlayerHUD(currentgame.Data.PlayerOneID, false);
            UpdatePlayerHUD(currentgame.Data.PlayerTwoID, false);

            PuzzleCircleManager.Instance.HidePriceTags();
            CenterTimelineManager._.GetComponent<zfTransformTweener>().StartTransition("Enter");
            // Player one's board goes left when player one is local; in every other case,
            // including no local player, player two's board goes left.
            if (currentgame.LocalPlayers.Contains(currentgame.Data.PlayerOneID))
            {
                PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("EnterLeft");
                PlayerBoardManagers[1].GetComponent<zfTransformTweener>().StartTransition("EnterRight");
            }
            else
            {
                PlayerBoardManagers[1].GetComponent<zfTransformTweener>().StartTransition("EnterLeft");
                PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("EnterRight");
            }

            CurrentPriceTagManager.Instance.Exit();
            NextPiecesManager.Instance.Hide();
            // A piece still held by the drag handler is hidden.
            if (PuzzlePieceDragHandler.draggedObject != null)
            {
                PuzzlePieceDragHandler.draggedObject.gameObject.SetActive(false);
            }
            PuzzleCircleManager.Instance.ClearEffects(false);
            PlayerBoardManagers[0].ExitAllButtons();
            PlayerBoardManagers[1].ExitAllButtons();

            // The end game screen is given the winner and how the game ended; this method does not
            // wait for it.
            EndGameScreenManager._.Init(winnerid, regularwin, surrender);
            def.Resolve();
            return def.Promise();
        }

        /// <summary>
        /// Menu and chat never show together. Closing the menu also puts an online game's chat back
        /// to EnterOut and refreshes the next game control. Opening it sends the chat and that
        /// control to Exit.
        /// </summary>
        public void ToggleMenu()
        {
            if (menuShown)
            {
                Menu.StartTransition("EnterOut");
                menuShown = false;
                if (GameHolder.Instance.GetCurrentGameData() != null && !GameHolder.Instance.GetCurrentGameData().IsLocal)
                {
                    Chat.StartTransition("EnterOut");
                    chatShown = false;
                }
                GoToNextGameManager.Instance.UpdateData();
            }
            else
            {
                Menu.StartTransition("Enter");
                menuShown = true;
                Chat.StartTransition("Exit");
                chatShown = false;
                GoToNextGameManager.Instance.GetComponent<zfUGUITweener>().StartTransition("Exit");
            }
        }

        private bool menuShown;

        /// <summary>
        /// Opening the chat marks it shown, stops the chat button's Running animation and hides the
        /// new message image. Closing it brings the menu back to EnterOut. Either way the menu is
        /// not left open.
        /// </summary>
        public void ToggleChat()
        {
            if (chatShown)
            {
                Chat.StartTransition("EnterOut");
                GameChatManager.Instance.Shown = false;
                chatShown = false;
                Menu.StartTransition("EnterOut");
                menuShown = false;
                GoToNextGameManager.Instance.UpdateData();
            }
            else
            {
                Chat.StartTransition("Enter");
                GameChatManager.Instance.ChatButton.GetComponent<Animator>().SetBool("Running", false);
                GameChatManager.Instance.AvailableCharMessageImage.gameObject.SetActive(false);
                GameChatManager.Instance.Shown = true;
                chatShown = true;
                Menu.StartTransition("Exit");
                menuShown = false;
                GoToNextGameManager.Instance.GetComponent<zfUGUITweener>().StartTransition("Exit");
            }
        }

        private bool chatShown;

        /// <summary>
        /// Zooms to the board behind the clicked minimap. Index 0 is HUD slot 0: board 0 when
        /// player one is local or no one is, and board 1 when only player two is local. If either
        /// board is zoomed in with EnterIn, the chosen board keeps that zoom. Clicks are ignored
        /// while placing, while blocked, or while an earlier minimap move runs.
        /// </summary>
        public void PlayerMapClicked(int index)
        {
            if (this.InteractionState == InteractionState.PiecePlacing || blockInterface || MinimapController.Moving)
            {
                return;
            }
            // The lock is released after two callbacks: one when the chosen board enters and one
            // when the other board exits. The 7x7 holders switch without a callback.
            MinimapController.Moving = true;
            var counter = 0;
            var currentgame = GameHolder.Instance.GetCurrentGameData();
            SoundManager.Instance.Play("ZoomIn");
            var callback = new Action(() =>
            {
                counter++;
                if (counter == 2)
                {
                    MinimapController.Moving = false;
                }
            });
            

            // With both players local, this first branch is taken, so index 0 stays player one's
            // board.
            if (currentgame.LocalPlayers.Contains(currentgame.Data.PlayerOneID) || currentgame.LocalPlayers.Count == 0)
            {
                if (index == 0)
                {
                    if (PlayerBoardManagers[0].GetComponent<zfTransformTweener>().CurrentTransition == "EnterIn" ||
                        PlayerBoardManagers[1].GetComponent<zfTransformTweener>().CurrentTransition == "EnterIn")
                    {
                        PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("EnterIn", callback);
                    }
                    else
                    {
                        PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("Enter", callback);

                    }
                    PlayerBoardManagers[1].GetComponent<zfTransformTweener>().StartTransition("Exit", callback);
                    Bonus7x7Transforms[1].StartTransition("Exit");
                    Bonus7x7Transforms[0].StartTransition("Enter");
                }
                else
                {
                    if (PlayerBoardManagers[0].GetComponent<zfTransformTweener>().CurrentTransition == "EnterIn" ||
                        PlayerBoardManagers[1].GetComponent<zfTransformTweener>().CurrentTransition == "EnterIn")
                    {
                        PlayerBoardManagers[1].GetComponent<zfTransformTweener>().StartTransition("EnterIn", callback);
                    }
                    else
                    {
                        PlayerBoardManagers[1].GetComponent<zfTransformTweener>().StartTransition("Enter", callback);
                    }
                    PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("Exit", callback);
                    Bonus7x7Transforms[0].StartTransition("Exit");
                    Bonus7x7Transforms[1].StartTransition("Enter");
                }
            }
            else if (currentgame.LocalPlayers.Contains(currentgame.Data.PlayerTwoID))
            {
                if (index == 0)
                {
                    if (PlayerBoardManagers[0].GetComponent<zfTransformTweener>().CurrentTransition == "EnterIn" ||
                        PlayerBoardManagers[1].GetComponent<zfTransformTweener>().CurrentTransition == "EnterIn")
                    {
                        PlayerBoardManagers[1].GetComponent<zfTransformTweener>().StartTransition("EnterIn", callback);
                    }
                    else
                    {
                        PlayerBoardManagers[1].GetComponent<zfTransformTweener>().StartTransition("Enter", callback);
                    }
                    PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("Exit", callback);
                    Bonus7x7Transforms[0].StartTransition("Exit");
                    Bonus7x7Transforms[1].StartTransition("Enter");
                }
                else
                {
                    if (PlayerBoardManagers[0].GetComponent<zfTransformTweener>().CurrentTransition == "EnterIn" ||
                        PlayerBoardManagers[1].GetComponent<zfTransformTweener>().CurrentTransition == "EnterIn")
                    {
                        PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("EnterIn", callback);
                    }
                    else
                    {
                        PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("Enter", callback);
                    }
                    PlayerBoardManagers[1].GetComponent<zfTransformTweener>().StartTransition("Exit", callback);
                    Bonus7x7Transforms[1].StartTransition("Exit");
                    Bonus7x7Transforms[0].StartTransition("Enter");
                }
            }
        }

        public void ToRunningGamesClicked()
        {
            // Any running replay is paused before the request to return; the flag is true here and
            // false in ToMainMenuClicked.
            ReplayManager.Instance.Pause();
            MessageManager.Instance.RequestBackToMenu(true);
        }

        public void ToMainMenuClicked()
        {
            ReplayManager.Instance.Pause();
            MessageManager.Instance.RequestBackToMenu(false);
        }


        /// <summary>
        /// Asks for confirmation, then sends a surrender for one player; a reloading game skips the
        /// question and returns to the main menu. In a local game without AI, the player to move
        /// surrenders. With AI or online, the first local player does, and online with no local
        /// player nothing is sent.
        /// </summary>
        public void SurrenderClicked()
        {
            if (Reloading)
            {
                ToMainMenuClicked();
                return;
            }
            // The text is localized; the No answer runs an empty delegate.
            YesNoActionPanelManager.Instance.Init(ScriptLocalization.Get("Surrender Popup"), delegate
                {

                    Guid surrenderingplayer = Guid.Empty;
                    var gamedata = GameHolder.Instance.GetCurrentGameData();
                    if (gamedata.IsLocal)
                    {
                        if (gamedata.AiPlayers.Count == 0)
                        {
                            surrenderingplayer = gamedata.Data.CurrentPlayer;
                        }
                        else
                        {
                            surrenderingplayer = gamedata.LocalPlayers[0];
                        }
                    }
                    else if (gamedata.LocalPlayers.Count > 0)
                    {
                        surrenderingplayer = gamedata.LocalPlayers[0];
                    }
                    else
                    {
                        //not possible to tell whos surrendering, abort!
                        Db.Log("Dont know who is surrendering");
                        return;
                    }
                    MessageManager.Instance.RequestSurrenderAction(surrenderingplayer, GameHolder.Instance.CurrentGameGuid);
                }, delegate { }, ScriptLocalization.Get("Yes"), ScriptLocalization.Get("No"), false);
        }

        /// <summary>
        /// Does nothing unless gameToSave is set and a local, non-tutorial, non-reloading game is
        /// current. Otherwise it writes gameToSave as JSON through UnifiedIO, creating the
        /// directory on each call.
        /// </summary>
        public void SaveLocalGame()
        {
            if (gameToSave == null || GameHolder.Instance.GetCurrentGameData() == null || !GameHolder.Instance.GetCurrentGameData().IsLocal || InTutorial || Reloading)
            {
                return;
            }
            var serialized = JsonHelper.Serialize(gameToSave);

            var dir = "/games";
            UnifiedIO.Directory.Create(dir);
            // The file name is the game id with a .gam extension inside /games, so each local game
            // has its own file.
            UnifiedIO.File.WriteText(dir + "/" + gameToSave.Id + ".gam", serialized);
        }

        /// <summary>
        /// Leaves the game screen. It saves a local non-tutorial game, hides the tutorial and
        /// blocker, and clears the current game id. After the ToLoadingScreen transition, it clears
        /// the ring, sends every board part out and deactivates this object. toRunning only decides
        /// the last step: without it the menu loads fully, with it the running games list opens.
        /// </summary>
        public void EndGame(bool toRunning)
        {
            if (gameToSave != null && GameHolder.Instance.Games[gameToSave.Id].IsLocal && !InTutorial)
            {
                SaveLocalGame();
            }
            Blocker.SetActive(false);
            TutorialScreenManager._.Hide();
            TutorialScreenManager._.DisableAnims();
            // Clearing the id also stops OnApplicationFocus from saving once the game is left.
            GameHolder.Instance.CurrentGameGuid = Guid.Empty;
            Menu.StartTransition("Exit");
            if (!toRunning)
            {
                SoundManager.Instance.StopPlayingGameMusic();
                // The menu is shown only after the timeline has exited and the side bars have
                // played out, so it never overlaps the board.
                zfTransitionQueueManager.Instance.Play("ToLoadingScreen", delegate
                    {
                        PuzzleCircleManager.Instance.Clear();
                        CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("Exit", delegate
                            {
                                zfTransitionQueueManager.Instance.Play("ExitSideBars", delegate
                                    {
                                        MenuManager.Instance.FullyLoaded(true);
                                    });
                            });

                        PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("Exit");
                        PlayerBoardManagers[1].GetComponent<zfTransformTweener>().StartTransition("Exit");
                        PlayerBoardManagers[0].ExitAllButtons();
                        PlayerBoardManagers[1].ExitAllButtons();
                        PuzzleCircleManager.Instance.HideBlocker();
                        Bonus7x7Transforms[0].StartTransition("Exit");
                        Bonus7x7Transforms[1].StartTransition("Exit");
                        CenterTimelineManager.Instance.Piece7X7Space.GetComponent<zfTransformTweener>().StartTransition("Exit");
                        gameObject.SetActive(false);
                    });
            }
            else
            {
                SoundManager.Instance.StopPlayingGameMusic();
                zfTransitionQueueManager.Instance.Play("ToLoadingScreen", delegate
                    {
                        PuzzleCircleManager.Instance.Clear();
                        CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("Exit", delegate
                            {
                                zfTransitionQueueManager.Instance.Play("ExitSideBars", delegate
                                    {
                                        MenuManager.Instance.FullyLoaded(false);
                                        MenuManager.Instance.RunningClicked();
                                    });
                            });

                        PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("Exit");
                        PlayerBoardManagers[1].GetComponent<zfTransformTweener>().StartTransition("Exit");
                        PlayerBoardManagers[0].ExitAllButtons();
                        PlayerBoardManagers[1].ExitAllButtons();
                        PuzzleCircleManager.Instance.HideBlocker();
                        Bonus7x7Transforms[0].StartTransition("Exit");
                        Bonus7x7Transforms[1].StartTransition("Exit");
                        CenterTimelineManager.Instance.Piece7X7Space.GetComponent<zfTransformTweener>().StartTransition("Exit");
                        gameObject.SetActive(false);
                    });
            }
        }

        /// <summary>
        /// Called by Unity on quit; a set gameToSave goes through the usual SaveLocalGame checks.
        /// </summary>
        void OnApplicationQuit()
        {
            if (gameToSave != null)
            {
                SaveLocalGame();
            }
        }

        /// <summary>
        /// Saves when focus is lost while a game is open.
        /// </summary>
        void OnApplicationFocus(bool focusStatus)
        {
            Db.Log("Focus changed. Focusstatus: " + focusStatus);
            if (!focusStatus && GameHolder.Instance != null && GameHolder.Instance.CurrentGameGuid != Guid.Empty)
            {
                SaveLocalGame();
            }
        }

        /// <summary>
        /// Shows the next tutorial page and moves TutorialStep on by one. Each case passes the
        /// current step before incrementing it, so step 5 shows page 5 and leaves TutorialStep at
        /// 6. Some steps also add explanations: step 5 enables purchase dragging and step 6 shows
        /// the buy animation. Step 20 hides the tutorial, clears InTutorial and stores Tutorial = 1
        /// in PlayerPrefs without incrementing; steps above 20 do nothing.
        /// </summary>
        public void AdvanceTutorial()
        {
            // Within this class, steps advance from InitGameScreen (0), InteractionPlacePiece (7),
            // DisplayPlayerMoved (14) and DisplayPlayerTurn (8, 9, 11, 15 and 16).
            switch (TutorialStep)
            {
                case 0:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, true, string.Empty);
                    break;
                case 1:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, false, string.Empty);
                    break;
                case 2:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, true, string.Empty);
                    TutorialScreenManager.Instance.ShowPointsExplenation();
                    TutorialScreenManager.Instance.ShowButtonExplenation();
                    break;
                case 3:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, false, string.Empty);
                    TutorialScreenManager.Instance.ShowPointsExplenation();
                    TutorialScreenManager.Instance.ShowButtonExplenation();
                    TutorialScreenManager.Instance.ShowHolesExplenation();
                    break;
                case 4:
                    TutorialScreenManager.Instance.Hide();
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, true, string.Empty);
                    break;
                case 5:
                    PuzzleCircleManager.Instance.EnablePurchaseDragging();
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, true, "TopRight");
                    break;
                case 6:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, false, false, "TopLeft");
                    TutorialScreenManager.Instance.ShowBuyAnim();
                    break;
                case 7:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, false, false, "BottomLeft");
                    TutorialScreenManager.Instance.ShowNextPiecesExplenation();
                    TutorialScreenManager._.ShowUndoExplenation();
                    break;
                case 8:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, false, true, "BottomRight");
                    break;
                case 9:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, false, string.Empty);
                    break;
                case 10:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, false, false, "TopLeft");
                    break;
                case 11:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, true, string.Empty);
                    break;
                case 12:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, false, string.Empty);
                    break;
                case 13:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, false, false, "TopLeft");
                    TutorialScreenManager._.ShowUseAnim();
                    break;
                case 14:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, false, true, "BottomRight");
                    TutorialScreenManager._.ShowIncomeExplenation();
                    break;
                case 15:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, false, false, "TopLeft");
                    break;
                case 16:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, false, string.Empty);
                    TutorialScreenManager._.ShowBonusExplenation();
                    break;
                case 17:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, false, string.Empty);
                    break;
                case 18:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, false, string.Empty);
                    break;
                case 19:
                    TutorialScreenManager.Instance.Show(TutorialStep++, 20, true, true, string.Empty);
                    TutorialScreenManager._.ShowMenuExplenation();
                    break;
                case 20:
                    TutorialScreenManager.Instance.Hide();
                    InTutorial = false;
                    PlayerPrefs.SetInt("Tutorial", 1);
                    break;

            }
        }
        /// <summary>
        /// Opens the small profile for the player behind a HUD slot, using the same slot mapping as
        /// PlayerMapClicked. Outside tutorials it first loads the viewer's friends. The friend
        /// button appears for a player who is neither a friend nor the viewer, and accept and
        /// reject buttons appear for a friend entry the viewer has not yet accepted. In the
        /// tutorial, the profile opens at once with friend actions off.
        /// </summary>
        public void SmallProfileClicked(int index)
        {
            var currentgame = GameHolder.Instance.GetCurrentGameData();
            var playerid = Guid.Empty;
            if (currentgame.LocalPlayers.Contains(currentgame.Data.PlayerOneID) || currentgame.LocalPlayers.Count == 0)
            {
                if (index == 0)
                {
                    playerid = currentgame.Data.PlayerOneID;
                }
                else
                {
                    playerid = currentgame.Data.PlayerTwoID;
                }
            }
            else
            {
                if (index == 0)
                {
                    playerid = currentgame.Data.PlayerTwoID;
                }
                else
                {
                    playerid = currentgame.Data.PlayerOneID;
                }
            }

            var player = currentgame.Data.Players[playerid];
            var isown = currentgame.LocalPlayers.Contains(playerid);

            if (currentgame.Data.MetaGameInfos.GameType != GameType.Tutorial)
            {
                var myid = AccountInformationHolder.Instance.Id;
                ProfileRepo.Instance.Friends(myid).Done((infos) =>
                    {
                        FriendInfo friendinfo;
                        infos.TryGetValue(player.Id, out friendinfo);
                        var showfriendbutton = friendinfo == null && player.Id != ProfileManagerBase.Instance.myID;
                        var showAcceptRejectFriend = !showfriendbutton && friendinfo != null && !friendinfo.AcceptedSelf;
                        zfTransitionQueueManager.Instance.Play(
                            "EnterSmallProfile", delegate
                                {
                                    SmallProfileManager.Instance.Init(false, false, player.Id, player.Name, player.ImageUrl, isown, showfriendbutton, showAcceptRejectFriend);
                                });
                    });
            }
            else
            {
                // In the tutorial the profile is marked as AI by whether that player is in
                // AiPlayers, and as own regardless of who it is.
                zfTransitionQueueManager.Instance.Play("EnterSmallProfile", delegate { SmallProfileManager.Instance.Init(currentgame.AiPlayers.Contains(playerid), true, player.Id, player.Name, player.ImageUrl, true, false, false); });
            }
        }

        /// <summary>
        /// Zooms back out: the timeline and 7x7 space enter, and any board in EnterIn returns to
        /// Enter. InOutToggler.moving blocks repeat clicks for one GUI movement duration, after
        /// which the price tags show again.
        /// </summary>
        public void BlockerClicked()
        {
            if (InOutToggler.moving)
            {
                return;
            }

            InOutToggler.moving = true;
            CenterTimelineManager.Instance.Piece7X7Space.GetComponent<zfTransformTweener>().StartTransition("Enter");
            CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition("Enter");
            foreach (var playerBoardManager in PlayerBoardManagers)
            {
                var tweener = playerBoardManager.GetComponent<zfTransformTweener>();
                if (tweener.CurrentTransition == "EnterIn")
                {
                    tweener.StartTransition("Enter");
                }
            }
            Run.After(ParameterHolder.Instance.GUIMovementDuration, delegate
                {
                    InOutToggler.moving = false;
                    PuzzleCircleManager.Instance.ShowPriceTags();
                });
            Blocker.SetActive(false);
            PuzzleCircleManager.Instance.HideBlocker();
        }

        /// <summary>
        /// Wraps AnimatePatches in this class's own promise so callers can chain it.
        /// </summary>
        public Promise DoPatchAnimation()
        {
            var def = new Deferred();
            PuzzleCircleManager.Instance.AnimatePatches().Done(() =>
                {
                    def.Resolve();
                });
            return def.Promise();
        }

        /// <summary>
        /// Shows the price of a regular piece. Bonus pieces and a missing game resolve at once with
        /// nothing shown.
        /// </summary>
        public Promise ShowPrice(int pieceId)
        {
            var def = new Deferred();
            var currentgame = GameHolder.Instance.GetCurrentGameData();
            if (currentgame == null || pieceId >= PieceController.BONUSPIECEBASEID)
            {
                def.Resolve();
                return def.Promise();
            }
            Debug.Log("Game: " + currentgame);
            Debug.Log("Game.data: " + currentgame.Data);
            Debug.Log("Game.data.Allpieces" + currentgame.Data.AllPieces);
            var piece = currentgame.Data.AllPieces[pieceId];
            CurrentPriceTagManager.Instance.Enter(piece.ButtonCost, piece.TimeCost).Done(() =>
                {
                    def.Resolve();
                });
            return def.Promise();
        }

        /// <summary>
        /// Runs the patch animation, then rotates the ring to the marker, one after the other, and
        /// resolves after both.
        /// </summary>
        public Promise UpdateHUDInfos()
        {
            var def = new Deferred();
            MainGameScreenManager.Instance.DoPatchAnimation().Done(() =>
                {
                    PuzzleCircleManager.Instance.RotateToMarker().Done(() =>
                        {
                            def.Resolve();
                        });
                });
            return def.Promise();
        }

        /// <summary>
        /// Every placement effect created in this class is added here; InitGameScreen destroys them
        /// at the next game's start.
        /// </summary>
        public List<GameObject> placedEffects = new List<GameObject>();

        public GameObject PlaceEffect;
        public GameObject Blocker;

        /// <summary>
        /// When set, each Display method and InteractionPlacePiece resolves at once. Work placed
        /// before that check still runs: DisplayPlacedPiece clears effects and the price tag, and
        /// DisplayPlayerMoved and InteractionPlacePiece save the local game.
        /// </summary>
        public bool SkipAnimations;
        /// <summary>
        /// True while a Display animation runs; PlayerMapClicked ignores clicks while it is set.
        /// </summary>
        private bool blockInterface;

        /// <summary>
        /// Index into AllPieces of the piece being placed. It is -1 after InitGameScreen until
        /// InteractionPlacePiece sets it, and the gesture and keyboard handlers index with it.
        /// </summary>
        [HideInInspector]
        public int PieceToPlace = -1;

        /// <summary>
        /// One-shot flag. While set, InteractionPlacePiece resolves without zooming in or enabling
        /// controls, and DisplayPlacedPiece skips its effect. DisplayPlacedPiece and InitGameScreen
        /// clear it.
        /// </summary>
        [HideInInspector]
        public bool AllInOneAction;

        [HideInInspector]
        public Transform EmptyCircleSpot;

        /// <summary>
        /// Set by ActivateGestures and cleared by DisableGestures; keyboardplayer is the player
        /// number passed to CheckAndUpdateUI.
        /// </summary>
        private bool keyboardenabled;
        private int keyboardplayer;
        [HideInInspector]
        public bool InTutorial;
        [HideInInspector]
        public int TutorialStep;

        [SerializeField]
        private GameObject ChatButton;

        [SerializeField]
        private GameObject AvailableChatMessageImage;

        /// <summary>
        /// Keyboard control while placing, acting on key release: D or Right turns clockwise, A or
        /// Left turns counterclockwise, and W, S, Up or Down flips. At most one action runs per
        /// frame, and none while Manipulating is set.
        /// </summary>
        public void Update()
        {
			if (!keyboardenabled || ManipulationButton.Manipulating)
			{
				return;
			}
            if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
            {
                // Manipulating is raised before the model change and lowered only when the
                // animation is done, which also holds off the gesture handler.
                ManipulationButton.Manipulating = true;
                var currentgame = GameHolder.Instance.GetCurrentGameData();
                var pieceGO = PuzzleCircleManager.Instance.PuzzlePieces[currentgame.Data.AllPieces[PieceToPlace].ID];
                PieceController.TurnClockwise(currentgame.Data.AllPieces[PieceToPlace]);

                pieceGO.GetComponent<PieceHandler>().TurnClockwise().Done(() =>
                    {
                        ManipulationButton.CheckAndUpdateUI(pieceGO, keyboardplayer, currentgame.Data.AllPieces[PieceToPlace]);
                        ManipulationButton.Manipulating = false;
                    });
            }
            else if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
            {
                ManipulationButton.Manipulating = true;
                var currentgame = GameHolder.Instance.GetCurrentGameData();
                var pieceGO = PuzzleCircleManager.Instance.PuzzlePieces[currentgame.Data.AllPieces[PieceToPlace].ID];
                PieceController.TurnCounterClockwise(currentgame.Data.AllPieces[PieceToPlace]);

                pieceGO.GetComponent<PieceHandler>().TurnCounterClockwise().Done(() =>
                    {
                        ManipulationButton.CheckAndUpdateUI(pieceGO, keyboardplayer, currentgame.Data.AllPieces[PieceToPlace]);
                        ManipulationButton.Manipulating = false;
                    });
            }
            else if (Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.DownArrow))
            {
                ManipulationButton.Manipulating = true;
                var currentgame = GameHolder.Instance.GetCurrentGameData();
                var pieceGO = PuzzleCircleManager.Instance.PuzzlePieces[currentgame.Data.AllPieces[PieceToPlace].ID];
                // The orientation is read before the model flips, so the visual flip uses the axis
                // of the current pose: odd orientations flip across x.
                var orientation = currentgame.Data.AllPieces[PieceToPlace].Orientation;
                PieceController.Flip(currentgame.Data.AllPieces[PieceToPlace]);

                pieceGO.GetComponent<PieceHandler>().Flip(orientation % 2 == 1).Done(() =>
                    {
                        ManipulationButton.CheckAndUpdateUI(pieceGO, keyboardplayer, currentgame.Data.AllPieces[PieceToPlace]);
                        ManipulationButton.Manipulating = false;
                    });
            }
        }
    }
    /// <summary>
    /// PlayerTurn is an alias of Idle with the same value, so the two cannot be told apart at run
    /// time.
    /// </summary>
    public enum InteractionState
    {
        Idle,
        PiecePlacing,
        PlayerTurn = Idle,
        BonusShifting
    }
}
