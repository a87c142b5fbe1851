/*
 * Tests the patch catalogue and the pose operations of PieceController. The catalogue must have
 * fixed IDs, bounded costs and the same shapes on every build. A pose reached by four clockwise
 * turns, a flip and then counterclockwise turns must equal the pose rebuilt by clockwise turns and
 * then a flip. The placement check must try poses yet hand the piece back unchanged. Shape reduces
 * a piece to a set of (X, Y) pairs so that comparisons ignore list order.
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
    public class PieceControllerTests
    {
        private static HashSet<(int, int)> Shape(Piece piece) => piece.ShapeCoordinates.Select(c => (c.X, c.Y)).ToHashSet();

        [Fact]
        public void TheCatalogueHas33PatchesAndFiveSingleCellBonusPatchesTheSameEachTime()
        {
            var pieces = PieceController.CreateAllPieces(null);
            // IDs 1 to 33 are the ordinary patches and 1000 to 1004 the bonus patches; the keys
            // are sorted first, so dictionary order does not matter.
            Assert.Equal(Enumerable.Range(1, 33).Concat(Enumerable.Range(1000, 5)), pieces.Keys.OrderBy(k => k));
            Assert.All(pieces.Values.Where(p => p.ID < 1000), p =>
            {
                Assert.InRange(p.ShapeCoordinates.Count, 2, 8);
                Assert.InRange(p.ButtonCost, 0, 10);
                Assert.InRange(p.TimeCost, 1, 6);
                Assert.InRange(p.ButtonGain, 0, 3);
            });
            Assert.All(pieces.Values.Where(p => p.ID >= 1000), p => Assert.Equal((1, 0, 0), (p.ShapeCoordinates.Count, p.ButtonCost, p.TimeCost)));
            // This build gets an empty list instead of null, and every ID must still get the same
            // shape.
            var again = PieceController.CreateAllPieces(new List<int>());
            Assert.All(pieces.Values, p => Assert.Equal(Shape(p), Shape(again[p.ID])));
        }

        [Fact]
        public void EveryPoseTheSearchesReachIsTheOneThatPlacementRebuilds()
        {
            foreach (var piece in PieceController.CreateAllPieces(null).Values)
            {
                for (var orientation = 0; orientation < 4; orientation++)
                {
                    // Each pass starts from the reset pose, so turns left over from the previous
                    // pass do not carry into this one.
                    PieceController.ResetOrientation(piece);
                    // The copy gets new Coordinate objects, so turning it cannot move the
                    // original's cells.
                    var rebuilt = new Piece { ShapeCoordinates = piece.ShapeCoordinates.Select(c => new Coordinate { X = c.X, Y = c.Y }).ToList() };
                    for (var i = 0; i < orientation; i++) PieceController.TurnClockwise(rebuilt);
                    PieceController.Flip(rebuilt);

                    // the computer players: four turns, a flip, then counterclockwise turns
                    for (var i = 0; i < 4; i++) PieceController.TurnClockwise(piece);
                    PieceController.Flip(piece);
                    // For orientation 1, the copy is turned once clockwise and then flipped, while
                    // the piece is flipped and then turned once counterclockwise. Both must cover
                    // the same cells and report (1, true).
                    for (var i = 0; i < orientation; i++) PieceController.TurnCounterClockwise(piece);

                    Assert.Equal(Shape(rebuilt), Shape(piece));
                    Assert.Equal((orientation, true), (piece.Orientation, piece.Flipped));
                    Assert.Equal((orientation, true), (rebuilt.Orientation, rebuilt.Flipped));
                }
                PieceController.ResetOrientation(piece);
                Assert.Equal((0, false), (piece.Orientation, piece.Flipped));
                // The reset must also restore the coordinates of a fresh build, not just the
                // orientation and flip fields.
                Assert.Equal(Shape(PieceController.CreateAllPieces(null)[piece.ID]), Shape(piece));
            }
        }

        [Fact]
        public void CanPlacePieceTriesEveryPoseAndLeavesThePieceAsItWas()
        {
            var game = GameLogicController.CreateNewGame(GameType.AI, "Ann", "Bob", Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), 60);
            var player = game.Players[game.PlayerOneID];
            // Everything except column 4 and row 8 is taken, which leaves two crossing strips of
            // nine free fields.
            for (var x = 0; x < 9; x++)
                for (var y = 0; y < 9; y++)
                    player.Board.Fields[x, y].PieceID = x == 4 || y == 8 ? 0 : 99;
            var (manager, _) = RecordingMessageManager.Create(game);
            var piece = game.AllPieces[4];
            // Starting flipped checks that the search restores a pose other than the default.
            PieceController.Flip(piece);
            var before = Shape(piece);

            Assert.True(PieceController.CanPlacePiece(piece, player, game, manager));
            Assert.Equal(before, Shape(piece));
            Assert.Equal((0, true), (piece.Orientation, piece.Flipped));
            // Patch 1 fits the strips in no pose.
            Assert.False(PieceController.CanPlacePiece(game.AllPieces[1], player, game, manager));
        }
    }
}
