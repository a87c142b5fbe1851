/*
 * Tests the game rules through GameLogicController and BoardController on a fresh game between two
 * fixed player IDs. The cases cover refused moves, placement bounds, income, bonus patches, the
 * 7x7 bonus and final scoring. NewGame moves chosen patch IDs to the front of PiecesLeft and wires
 * a RecordingMessageManager, so a test can check both the game state and the order of display
 * calls. Fill marks board fields as taken with piece ID 99.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;
using Xunit;

namespace PXW.Tests.Logic
{
    public class RulesTests
    {
        /// <summary>
        /// These are static, so every test in the class shares the same two IDs, while each test
        /// still builds its own game.
        /// </summary>
        private static readonly Guid Ann = Guid.NewGuid();
        private static readonly Guid Bob = Guid.NewGuid();

        private static (PXWGame Game, IPXWMessageManager Manager, RecordingMessageManager Recorder) NewGame(params int[] circle)
        {
            var game = GameLogicController.CreateNewGame(GameType.AI, "Ann", "Bob", Ann, Bob, Guid.NewGuid(), 60);
            game.NetworkGameInfos = new NetworkGameInfos();
            // The given IDs come first, in order, followed by the remaining pieces without
            // repeats. For example, NewGame(2, 3, 12, 1) makes 2, 3 and 12 the first three patches
            // and 1 the fourth.
            game.PiecesLeft = circle.Concat(game.PiecesLeft.Except(circle)).ToList();
            var (manager, recorder) = RecordingMessageManager.Create(game);
            return (game, manager, recorder);
        }

        internal static void Fill(PXWGame game, Guid player, Func<int, int, bool> where)
        {
            for (var x = 0; x < 9; x++)
                for (var y = 0; y < 9; y++)
                    if (where(x, y)) game.Players[player].Board.Fields[x, y].PieceID = 99;
        }

        [Fact]
        public void MovesAreRefusedForTheWrongPlayerUnreachableOrUnaffordablePatchesAndWhileAPlacementIsPending()
        {
            // Ann moves first. Patch 1, fourth in the circle, is expected to be out of reach,
            // while 2, 3 and 12 are the first three.
            var (game, manager, _) = NewGame(2, 3, 12, 1);
            Assert.Equal("Wrong Player", Assert.Throws<Exception>(() => GameLogicController.BuyPiece(game, Bob, 2, manager)).Message);
            Assert.Contains("unreachable", Assert.Throws<Exception>(() => GameLogicController.BuyPiece(game, Ann, 1, manager)).Message);
            // With only one button, Ann cannot pay for patch 2.
            game.Players[Ann].Buttons = 1;
            Assert.Contains("Not enough buttons", Assert.Throws<Exception>(() => GameLogicController.BuyPiece(game, Ann, 2, manager)).Message);

            // Once patch 12 is bought, a placement is pending. The test expects another buy, an
            // advance, placing a different ID or placing as Bob to be refused.
            GameLogicController.BuyPiece(game, Ann, 12, manager);
            Assert.Throws<Exception>(() => GameLogicController.BuyPiece(game, Ann, 2, manager));
            Assert.Equal("Expecting piece placement", Assert.Throws<Exception>(() => GameLogicController.AdvanceAndEarn(game, Ann, manager, null)).Message);
            Assert.Throws<Exception>(() => GameLogicController.PlacePiece(game, Ann, 2, 0, false, new Coordinate(), manager, null));
            Assert.Throws<Exception>(() => GameLogicController.PlacePiece(game, Bob, 12, 0, false, new Coordinate(), manager, null));
        }

        [Fact]
        public void APatchMustLieWhollyOnTheBoardAndOnEmptyFields()
        {
            var (game, manager, _) = NewGame(2);
            GameLogicController.BuyPiece(game, Ann, 2, manager);
            // At orientation 0, patch 2 anchored at X 7 or X 9 reaches past the ninth column.
            Assert.Throws<Exception>(() => GameLogicController.PlacePiece(game, Ann, 2, 0, false, new Coordinate { X = 7, Y = 0 }, manager, null));
            Assert.Throws<Exception>(() => GameLogicController.PlacePiece(game, Ann, 2, 0, false, new Coordinate { X = 9, Y = 0 }, manager, null));
            game.Players[Ann].Board.Fields[2, 4].PieceID = 99;
            // At (0, 4) the patch would cover the taken field (2, 4); after the refusal, patch 2
            // is still pending.
            Assert.Throws<Exception>(() => GameLogicController.PlacePiece(game, Ann, 2, 0, false, new Coordinate { X = 0, Y = 4 }, manager, null));
            Assert.Equal(2, game.PieceToPlace);

            // Turned twice and anchored at (2, 0), the patch covers field (0, 0), two columns to
            // the left of its anchor.
            GameLogicController.PlacePiece(game, Ann, 2, 2, false, new Coordinate { X = 2, Y = 0 }, manager, null);
            Assert.Equal(2, game.Players[Ann].Board.Fields[0, 0].PieceID);
        }

        [Fact]
        public void IncomeIsPaidOnEachIncomeSpaceCrossedAfterTheMove()
        {
            var (game, manager, recorder) = NewGame();
            game.Players[Ann].TimeIndex = 4;
            game.Players[Ann].ButtonIncome = 2;
            game.Players[Bob].TimeIndex = 11;

            // Ann at 4, behind Bob at 11, gains 8 buttons, which matches moving 8 spaces to 12,
            // one past Bob. The two +2 terms are her income of 2 on each income space crossed, so
            // the total is 5 + 8 + 2 + 2 = 17.
            GameLogicController.AdvanceAndEarn(game, Ann, manager, null);

            Assert.Equal(5 + 8 + 2 + 2, game.Players[Ann].Buttons);
            Assert.Equal(new[] { "DisplayPlayerMoved", "DisplayButtonIncome", "DisplayButtonIncome", "DisplayButtonIncome" }, recorder.Names.Take(4));
            Assert.Equal(new object[] { Ann, 2, 1 }, recorder.Calls[2].Args);
        }

        [Fact]
        public void TheFirstToCrossABonusSpaceMustPlaceItsBonusPatchBeforeTheTurnPasses()
        {
            var (game, manager, recorder) = NewGame(2);
            game.Players[Ann].TimeIndex = 24;
            game.Players[Bob].TimeIndex = 24;
            GameLogicController.BuyPiece(game, Ann, 2, manager);
            // Both players start at 24, and placing patch 2 moves Ann across a bonus space first,
            // to 26.
            GameLogicController.PlacePiece(game, Ann, 2, 0, false, new Coordinate(), manager, null);

            Assert.Equal(1000, game.PieceToPlace);
            Assert.Equal(new object[] { Ann, 1000, true }, recorder.Last("InteractionPlacePiece"));
            // The turn stays with Ann until bonus patch 1000 is placed; only then does it pass to
            // Bob.
            Assert.Equal(Ann, game.CurrentPlayer);
            GameLogicController.PlacePiece(game, Ann, 1000, 0, false, new Coordinate { X = 8, Y = 8 }, manager, null);
            Assert.Equal(Bob, game.CurrentPlayer);
            Assert.Equal(26, game.Players[Ann].TimeIndex);

            game.Players[Bob].TimeIndex = 25;
            game.Players[Ann].TimeIndex = 27;
            // Bob moves from 25 past Ann at 27, and the test expects no bonus patch to be waiting
            // for him afterwards.
            GameLogicController.AdvanceAndEarn(game, Bob, manager, null);
            Assert.Equal(-1, game.PieceToPlace);
        }

        [Fact]
        public void FillingASevenSquareFirstEarnsThatBonusAndAFullBoardDiscardsABonusPatch()
        {
            var (game, manager, recorder) = NewGame(2);
            game.Players[Ann].TimeIndex = 24;
            // Only fields (0, 0) to (2, 0) are left free, so placing patch 2 at the origin fills
            // the board.
            Fill(game, Ann, (x, y) => !(y == 0 && x < 3));
            GameLogicController.BuyPiece(game, Ann, 2, manager);
            GameLogicController.PlacePiece(game, Ann, 2, 0, false, new Coordinate(), manager, null);

            Assert.Equal(Ann, game.Bonus7x7);
            Assert.Equal(new object[] { Ann }, recorder.Last("DisplayEarned7x7Bonus"));
            Assert.Equal(new object[] { 1000 }, recorder.Last("DisplayDiscardBonusPiece"));
            // Ann also crosses the bonus space from 24, but with no free field left, patch 1000 is
            // discarded and nothing stays pending.
            Assert.Equal(-1, game.PieceToPlace);

            // Bob fills a full 7x7 block at columns 1 to 7 and rows 2 to 8. The bonus stays Ann's
            // and is announced only once.
            Fill(game, Bob, (x, y) => x >= 1 && x <= 7 && y >= 2 && y <= 8);
            BoardController.Check7x7Bonus(game, Bob, manager, null);
            Assert.Equal(Ann, game.Bonus7x7);
            Assert.Single(recorder.Calls, c => c.Name == "DisplayEarned7x7Bonus");
        }

        [Theory]
        [InlineData(0, 0, 6)]
        [InlineData(1, 0, 7)]
        [InlineData(2, 1, 6)]
        public void ASevenSquareCountsOnlyWhenSevenColumnsShareSevenRows(int left, int top, int height)
        {
            var (game, manager, recorder) = NewGame();
            // The first Fill covers 7 columns for the given height, and the second fills the left
            // column to 7 rows. For (2, 1, 6), columns 2 to 8 cover rows 1 to 6 and only column 2
            // reaches row 7, so no bonus is earned; only the height-7 case has seven full columns.
            Fill(game, Ann, (x, y) => x >= left && x < left + 7 && y >= top && y < top + height);
            Fill(game, Ann, (x, y) => x == left && y >= top && y < top + 7);
            BoardController.Check7x7Bonus(game, Ann, manager, null);
            Assert.Equal(height == 7, recorder.Names.Contains("DisplayEarned7x7Bonus"));
        }

        [Fact]
        public void ScoresCountTheSevenSquareBonusFilledFieldsAndHoles()
        {
            var (game, manager, recorder) = NewGame();
            // Ann fills a 7x7 corner block: 49 fields taken, leaving 81 - 49 = 32 holes.
            Fill(game, Ann, (x, y) => y < 7 && x < 7);
            game.Bonus7x7 = Ann;
            game.Players[Ann].TimeIndex = 53;
            game.Players[Bob].TimeIndex = 53;
            // With both time tokens at 53, this check is expected to end and score the game.
            GameLogicController.CheckPlayerChange(game, manager, null);

            var ann = game.Players[Ann];
            // Score counts 2 per filled field (49 fields give 98) plus 5 buttons and the 7-point
            // bonus. ClassicScore instead subtracts 2 per hole, so 32 holes give -64. Bob's empty
            // board scores just his 5 buttons.
            Assert.Equal(5 + 7 + 98, ann.Score);
            Assert.Equal(5 + 7 - 64, ann.ClassicScore);
            Assert.Equal((32, -64, 7), (ann.Stats.Holes, ann.Stats.HoleScore, ann.Stats.BonusScore));
            Assert.Equal(5, game.Players[Bob].Score);
            Assert.Equal(Ann, game.MetaGameInfos.WinnerId);
        }
    }
}
