/*
 * Plays the tutorial step by step, a human's board and circle actions, and a full game between two
 * humans at one device. Between moves it waits on the tutorial progress text or on the screen's
 * prompts, since the displays finish in game time.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static PXW.Tests.Client.ClientScene;

namespace PXW.Tests.Client
{
    /// <summary>
    /// The tutorial, the rest of a human's turn and two humans at one device, typed as a user types them.
    /// </summary>
    public class TutorialAndTurnTests
    {
        /// <summary>
        /// Waits, for at most a minute of game time, until the tutorial progress text reaches the
        /// given step.
        /// </summary>
        private static void Step(string progress) => Until(() => Text("TutorialProgress") == progress);

        [Fact]
        public void TheTutorialGoesOnWithEachMoveItAsksForToItsEndAndIsRemembered()
        {
            Start();
            Run("wait 3", "press ContinueButton", "wait 2", "press PlayButton", "press TutorialButton", "wait 8");
            // Six Next presses lead to step 7 of 20, where Next disappears because a move is asked
            // for.
            for (var step = 0; step < 6; step++) Run("press NextButton");
            Assert.Equal("7/20", Text("TutorialProgress"));
            Assert.Null(Text("NextButton"));

            // Placing patch 5, turned once, moves the tutorial on to step 10.
            Run("drag 5 Board1/4x4", "press TurnRight", "press Place");
            Step("10/20");
            // Dragging the first player's time token onto the timeline is the advance this step
            // asks for.
            Run("press NextButton", "drag TokenP1 Timeline");
            Step("12/20");
            UntilLocalTurn();
            Run("press NextButton", "press NextButton", "drag AdvanceToken AdvanceTarget");
            Step("16/20");
            // Patch 4 goes into the top-left corner, reaching step 17.
            Run("drag 4 Board1/0x0", "press Place");
            Step("17/20");
            Run("press NextButton", "press NextButton", "press NextButton", "press NextButton");
            Assert.Null(Text("TutorialProgress"));
            Assert.Equal(new[] { 5, 4 }, P1.Board.PieceTuples.Select(t => t.PieceId));
            // The finished tutorial is stored as 1 in PlayerPrefs.
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial", 0));

            Run("press TopBackButton", "press YesButton", "wait 5", "press PlayButton");
            // After leaving, the tutorial image's red channel reads 0.5 once the tutorial has been
            // done.
            Assert.Equal(0.5f, TutorialMenuManager.Instance.TutorialImage.color.r);
        }

        [Fact]
        public void TheMapSwitchesBoardsTheTimeTokenAdvancesTheCircleTurnsAndMistakenDropsTakeNothing()
        {
            var game = StartGameAgainst("Guest");
            // HUD2Map brings up the second board, and HUD1Map switches back.
            Run("press HUD2Map");
            Assert.Equal("Board2", Object.FindObjectOfType<PlayerBoardManager>(false).name);
            // TokenP1 dropped on the timeline advances like the AdvanceToken: from 0 to 1 for one
            // button, and the turn passes.
            Run("press HUD1Map", "drag TokenP1 Timeline");
            Assert.Equal((1, 6, game.PlayerTwoID), (P1.TimeIndex, P1.Buttons, game.CurrentPlayer));

            P1.Buttons = 10; // every patch in reach affordable: the first one fails only where it is dropped
            Until(() => Text("InReach") != null);
            // This advance is the second player's, and it gives the turn back to the first.
            Run("drag AdvanceToken AdvanceTarget");
            Until(() => Text("InReach") != null);
            // Dropped at corner 8x8 the first patch does not fit, so nothing is bought.
            Run("drag " + game.PiecesLeft[0] + " Board1/8x8");
            var tags = Screen().Where(l => l.StartsWith("PriceTag ")).ToList();
            // The fourth patch is out of reach: dragging it turns the circle, which changes the
            // price-tag lines, and it buys nothing.
            Run("drag " + game.PiecesLeft[3] + " Board1/4x4");
            Assert.NotEqual(tags, Screen().Where(l => l.StartsWith("PriceTag ")));
            Assert.Equal((0, -1, "advance to here"), (P1.Board.PieceTuples.Count, game.PieceToPlace, Text("AdvanceTarget")));
            Assert.Equal(game.PlayerOneID, game.CurrentPlayer);
        }

        [Fact]
        public void TwoHumansAtOneDeviceMoveOnTheirOwnBoardsInTurnToTheEndScreen()
        {
            var game = StartGameAgainst("Guest");
            for (var turns = 0; !game.MetaGameInfos.GameEnded && turns < 300; turns++)
            {
                var player = game.Players[game.CurrentPlayer];
                var board = player == P1 ? 1 : 2;
                // Picks the first affordable patch among the three in reach, or 0 if none is
                // affordable.
                var patch = game.PiecesLeft.Take(3).FirstOrDefault(id => game.AllPieces[id].ButtonCost <= player.Buttons);
                // A waiting bonus patch goes to the first free field. A patch is bought only while
                // the board holds no non-bonus patch, so each player buys once; every other turn
                // is an advance.
                if (game.PieceToPlace >= 1000)
                    Run("drag " + game.PieceToPlace + " " + FreeCell(player, board), "press Place");
                else if (patch > 0 && player.Board.PieceTuples.All(t => t.PieceId >= 1000))
                    Run("drag " + patch + " Board" + board + "/4x4", "press Place");
                else
                    Run("drag AdvanceToken AdvanceTarget");
                // Waits for the game to end or for the next prompt: the turn buttons for a bonus
                // patch, otherwise the in-reach marks.
                Until(() => game.MetaGameInfos.GameEnded || Text(game.PieceToPlace >= 1000 ? "TurnLeft" : "InReach") != null);
            }
            Until(() => Text("WinnerName") != null);

            // Each board holds exactly one bought patch, and the five bonus patches are split
            // between the two boards.
            Assert.All(new[] { P1, P2 }, p => Assert.Single(p.Board.PieceTuples, t => t.PieceId < 1000));
            Assert.Equal(5, P1.Board.PieceTuples.Concat(P2.Board.PieceTuples).Count(t => t.PieceId >= 1000));
            Assert.Equal((81 - P1.Board.PieceTuples.Sum(t => game.AllPieces[t.PieceId].ShapeCoordinates.Count)).ToString(), Text("HUD1Empty"));
            Assert.Equal((81 - P2.Board.PieceTuples.Sum(t => game.AllPieces[t.PieceId].ShapeCoordinates.Count)).ToString(), Text("HUD2Empty"));
            Assert.Equal("Winner: " + game.Players[game.MetaGameInfos.WinnerId].Name, Text("WinnerName"));
        }
    }
}
