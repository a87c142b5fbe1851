/*
 * Plays the client's local-game features through the scene's typed commands. Each test starts a
 * fresh scene, sends press, drag and wait lines through Run, then checks the screen's "name: text"
 * lines against the game model behind them. Some tests write the model directly after the game has
 * started and before the next typed move, so that move works from those values. The model values
 * written this way are buttons, time positions, board fields and the circle. Tests that wait on
 * the other side poll with Until or UntilLocalTurn, which stop after a minute of game time rather
 * than failing on their own.
 */
using System;
using System.Linq;
using Assets.Scripts.AIBehaveRuntime;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.PXW.AI;
using garvoVo.Logic.PXW.Model;
using UnityEngine;
using Xunit;
using static PXW.Tests.Client.ClientScene;

namespace PXW.Tests.Client
{
    /// <summary>
    /// The client's jobs, typed as a user types them into the example's scene.
    /// </summary>
    public class LocalGameTests
    {
        [Fact]
        public void TheIntroComesUpWithTheThemeAndContinuingLoadsTheMenu()
        {
            // Before any wait the intro shows only the logo, and the menu's play button does not
            // exist yet.
            Start();
            Assert.Equal("PXW", Text("Logo"));
            Assert.Null(Text("PlayButton"));
            Run("wait 3");
            // The theme's end time is read by reflection from the sound manager's private
            // playingUntil dictionary; an end later than Time.time means the theme is still
            // playing after three seconds.
            var playing = (System.Collections.Generic.Dictionary<string, float>) typeof(SoundManager)
                .GetField("playingUntil", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(SoundManager.Instance);
            Assert.True(playing["Theme"] > Time.time);

            Run("press ContinueButton", "wait 2");
            Assert.Null(Text("Logo"));
            Assert.Equal("Play", Text("PlayButton"));
        }

        /// <summary>
        /// Guest gives a local game with no computer seat; Hard gives an AI game whose second seat
        /// uses level index 2.
        /// </summary>
        [Theory]
        [InlineData("Guest", GameType.LOCAL, -1)]
        [InlineData("Hard", GameType.AI, 2)]
        public void TheLobbyStartsAGameAgainstTheChosenPlayerWithTheGameScreenSetUp(string opponent, GameType type, int level)
        {
            Start();
            Run("wait 3", "press ContinueButton", "wait 2", "press PlayButton");
            Assert.Equal("Local Player", Text("You"));
            Assert.All(new[] { "Guest", "Easy", "Medium", "Hard" }, entry => Assert.NotNull(Text(entry)));
            Run("press " + opponent);
            var lines = Screen().ToList();
            // The chosen opponent must appear on the screen line right after the second seat's
            // label.
            Assert.StartsWith(opponent + ": ", lines[lines.IndexOf("Seat2: Player 2") + 1]);

            Run("press StartGameButton", "wait 5");
            var data = GameHolder.Instance.GetCurrentGameData();
            Assert.Equal(type, data.Data.MetaGameInfos.GameType);
            // Only the second player is listed as computer-driven, and only when a level is given.
            Assert.Equal(level >= 0 ? new[] { data.Data.PlayerTwoID } : new Guid[0], data.AiPlayers);
            if (level >= 0) Assert.Equal(level, AIHolderBase<IAIObject<IpxwAI>, IpxwAI>.Instance.SelectedAIIndex[1]);
            // Both players start with 5 buttons, and the first player's income shows 0.
            Assert.Equal(("5", "5", "0"), (Text("HUD1Buttons"), Text("HUD2Buttons"), Text("HUD1Income")));
            // Three circle patches are marked as in reach at the first turn.
            Assert.Equal(3, Screen().Count(line => line == "InReach: in reach"));
            Assert.Equal(data.Data.AllPieces[data.Data.PiecesLeft[0]].ButtonCost.ToString(), Text("PriceTag " + data.Data.PiecesLeft[0]));
            Assert.Equal("advance to here", Text("AdvanceTarget"));
        }

        [Fact]
        public void ThePositiveScoreOptionShowsScoresWithoutHoles()
        {
            Start();
            Run("wait 3", "press ContinueButton", "wait 2", "press OptionsButton", "press PositiveToggle", "press BackButton",
                "press PlayButton", "press Guest", "press StartGameButton", "wait 5");
            // With the positive score option both HUDs show 5, the starting buttons, so nothing is
            // taken off for the empty board.
            Assert.Equal(("5", "5"), (Text("HUD1Score"), Text("HUD2Score")));
        }

        [Fact]
        public void DraggingTheTimeTokenAdvancesAndThenTheComputerMoves()
        {
            var game = StartGameAgainst("Medium");
            Run("drag AdvanceToken AdvanceTarget");
            // From 0 the first player moves one space past the opponent at 0, to 1, and earns a
            // button for it: 5 + 1 = 6.
            Assert.Equal((1, 6), (P1.TimeIndex, P1.Buttons));

            // Waits until the computer has moved and the first player is offered the advance
            // again; only then are the HUD values final.
            UntilLocalTurn();
            Assert.Equal("6", Text("HUD1Buttons"));
            Assert.Equal(game.PlayerOneID, game.CurrentPlayer);
            // The computer must have gone past space 1, since the turn comes back to the first
            // player only once that player is behind.
            Assert.True(P2.TimeIndex > 1);
            Assert.Equal(P2.Buttons.ToString(), Text("HUD2Buttons"));
            // The empty count is 81 fields minus the cells of every patch on the second board.
            Assert.Equal(81 - P2.Board.PieceTuples.Sum(t => game.AllPieces[t.PieceId].ShapeCoordinates.Count), int.Parse(Text("HUD2Empty")));
        }

        [Fact]
        public void APatchDraggedFromTheCircleIsTurnedWithTheButtonsBoughtAndPlaced()
        {
            var game = StartGameAgainst("Guest");
            var patch = game.PiecesLeft[0];
            var cost = game.AllPieces[patch].ButtonCost;
            // Set after the game starts, so any of the three patches in reach can be paid for.
            P1.Buttons = 10; // every patch in reach affordable
            PuzzleCircleManager.Instance.EnablePurchaseDragging();

            // One right turn and one flip, checked below as orientation 1 and flipped.
            Run("drag " + patch + " Board1/4x4", "press TurnRight", "press Flip");
            // The Place button appears once the patch sits on the board.
            Assert.Equal("Place", Text("Place"));
            Run("press Place");
            UntilLocalTurn();

            Assert.DoesNotContain(patch, game.PiecesLeft);
            // The expected buttons are 10 minus the cost, plus the button income when the
            // placement's time cost carried the token to space 5 or beyond.
            Assert.Equal(10 - cost + (P1.TimeIndex >= 5 ? P1.ButtonIncome : 0), P1.Buttons);
            var placed = Assert.Single(P1.Board.PieceTuples);
            Assert.Equal((patch, 1, true), (placed.PieceId, placed.Orientation, placed.Flipped));
            Assert.Equal((81 - game.AllPieces[patch].ShapeCoordinates.Count).ToString(), Text("HUD1Empty"));
        }

        [Fact]
        public void WithTwoPatchesLeftTheNextTurnOffersBoth()
        {
            var game = StartGameAgainst("Guest");
            // Keeps only the first two patches of the circle.
            game.PiecesLeft.RemoveRange(2, game.PiecesLeft.Count - 2);
            P2.Buttons = 10; // both affordable

            // After the first player's advance the second player's turn starts, and eight seconds
            // let its displays finish.
            Run("drag AdvanceToken AdvanceTarget", "wait 8");
            Assert.Equal(game.PlayerTwoID, game.CurrentPlayer);
            Assert.Equal(2, Screen().Count(l => l == "InReach: in reach"));
        }

        [Fact]
        public void IncomeABonusPatchAndTheSevenSquareBonusAreShownWhenEarned()
        {
            var game = StartGameAgainst("Easy");
            // Every field but (0,0) gets the placeholder patch id 99, leaving one hole for the
            // bonus patch.
            for (var x = 0; x < 9; x++)
                for (var y = 0; y < 9; y++)
                    P1.Board.Fields[x, y].PieceID = x + y == 0 ? 0 : 99;
            P1.ButtonIncome = 2;
            // With the opponent at 25, the advance moves the first player to 26.
            P2.TimeIndex = 25;

            Run("drag AdvanceToken AdvanceTarget");
            Until(() => Text("HUD1Buttons") == P1.Buttons.ToString());
            // The expected count is 5 starting buttons, plus 26 for the 26 spaces moved, plus the
            // income of 2 paid four times on the way.
            Assert.Equal(5 + 26 + 4 * 2, P1.Buttons);
            Assert.Equal(P1.Buttons.ToString(), Text("HUD1Buttons"));
            // The earned bonus patch, id 1000, is waiting to be placed.
            Assert.Equal(1000, game.PieceToPlace);

            // The bonus patch fills the last hole, which completes the board and earns the 7x7
            // bonus, shown as 7.
            Run("drag 1000 Board1/0x0", "press Place");
            Until(() => Text("HUD1Bonus7x7") == "7");
            Assert.Equal(game.PlayerOneID, game.Bonus7x7);
            Assert.Equal("7", Text("HUD1Bonus7x7"));
            Assert.Equal("0", Text("HUD1Empty"));
        }

        [Fact]
        public void AHumanWhoOnlyAdvancesPlaysAComputerPlayerToTheEndAndGoesBackToTheMenu()
        {
            var game = StartGameAgainst("Easy");
            // Capped at 300 turns, so a stuck game ends the loop instead of hanging.
            for (var turns = 0; !game.MetaGameInfos.GameEnded && turns < 300; turns++)
            {
                // Waits through the computer's turns and places a waiting bonus patch on the first
                // free field; otherwise it advances, so the human never buys.
                if (game.CurrentPlayer != game.PlayerOneID)
                    Run("wait 3");
                else if (game.PieceToPlace >= 1000)
                    Run("drag " + game.PieceToPlace + " " + FreeCell(P1, 1), "press Place", "wait 3");
                else
                    Run("drag AdvanceToken AdvanceTarget", "wait 3");
            }
            Until(() => Text("WinnerName") != null);

            // Both tokens end on space 53, the last one.
            Assert.Equal((53, 53), (P1.TimeIndex, P2.TimeIndex));
            Assert.Equal("Winner: " + game.Players[game.MetaGameInfos.WinnerId].Name, Text("WinnerName"));
            // The end screen shows both players' classic scores.
            Assert.Equal((P1.ClassicScore.ToString(), P2.ClassicScore.ToString()), (Text("PlayerOneScore"), Text("PlayerTwoScore")));

            // Leaving the end screen returns to the menu and clears the HUD and the current game.
            Run("press EndMenuButton", "wait 3");
            Assert.Equal("Play", Text("PlayButton"));
            Assert.Null(Text("HUD1Buttons"));
            Assert.Null(Game);
        }

        [Fact]
        public void ARefusedMoveIsDroppedAndTheNextMovesStillRun()
        {
            var game = StartGameAgainst("Guest");
            // Asks to place a patch that was never bought, and to advance the second player out of
            // turn; both requests must be refused without any change.
            MessageManager.Instance.RequestPlacePiece(game.PlayerOneID, game.PiecesLeft[0], 0, false, new Coordinate(), null);
            MessageManager.Instance.RequestAdvanceAndEarn(game.PlayerTwoID, null);
            Run("wait 1");
            // 81 minus the count of the first board's patches is 81 only when no patch was placed.
            Assert.Equal((0, 0, 5, 5, 81), (P1.TimeIndex, P2.TimeIndex, P1.Buttons, P2.Buttons, 81 - P1.Board.PieceTuples.Count));

            // With Guest the second seat is human, so these two advances are the first player's (0
            // to 1) and then the second's (0 past 1 to 2). This shows that later moves still run
            // after the refusals.
            Run("drag AdvanceToken AdvanceTarget");
            UntilLocalTurn();
            Run("drag AdvanceToken AdvanceTarget");
            UntilLocalTurn();
            Assert.Equal((1, 2), (P1.TimeIndex, P2.TimeIndex));
            Assert.Equal(game.PlayerOneID, game.CurrentPlayer);
        }
    }
}
