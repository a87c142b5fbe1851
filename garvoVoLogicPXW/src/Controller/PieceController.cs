using System;
using System.Collections.Generic;
using garvoVo.Logic.PXW.Model;

namespace garvoVo.Logic.PXW.Controller
{
    /// <summary>
    /// The patch catalogue and the turns and flips of a patch. Shapes turn about their start cell,
    /// so offsets can become negative. The shape always equals the base shape turned clockwise
    /// Orientation times and then mirrored if Flipped, which is how ResetOrientation finds the base
    /// shape again.
    /// </summary>
    public static class PieceController
    {
        public const int BONUSPIECEBASEID = 1000;
        public const int BONUSPIECECOUNT = 5;

        /// <summary>
        /// Patch id = position + 1: shape rows split by '/', buttons, time, income. The last one is
        /// the 1x2 patch that starts right behind the time marker.
        /// </summary>
        private static readonly object[][] Catalogue =
        {
            new object[] { "XX/XX", 6, 5, 2 },
            new object[] { "XXX", 2, 2, 0 },
            new object[] { "XXXX", 3, 3, 1 },
            new object[] { "XXXXX", 7, 1, 1 },
            new object[] { "X../XXX", 4, 2, 1 },
            new object[] { "X.../XXXX", 10, 3, 2 },
            new object[] { ".X./XXX", 2, 2, 0 },
            new object[] { "XX./.XX", 3, 2, 1 },
            new object[] { "X./XX", 1, 3, 0 },
            new object[] { "XXX/XXX", 8, 6, 3 },
            new object[] { ".X./XXX/.X.", 5, 4, 2 },
            new object[] { "X.X/XXX", 1, 2, 0 },
            new object[] { "XXX/X.X/XXX", 3, 6, 2 },
            new object[] { "X../XX./.XX", 10, 4, 3 },
            new object[] { "XX./.X./.XX", 2, 3, 0 },
            new object[] { ".X../XXXX", 3, 4, 1 },
            new object[] { "XXX./..XX", 2, 3, 0 },
            new object[] { "X../X../XXX", 5, 5, 2 },
            new object[] { "XX/XX/X.", 4, 3, 1 },
            new object[] { ".X./.X./XXX", 5, 5, 2 },
            new object[] { "X.../XXXX/X...", 7, 2, 2 },
            new object[] { "XXXX/.XX.", 7, 4, 2 },
            new object[] { "X..X/XXXX", 1, 5, 1 },
            new object[] { "XXXX/XX..", 8, 6, 2 },
            new object[] { "..X./XXXX/.X..", 0, 3, 1 },
            new object[] { ".X../XXXX/.X..", 1, 4, 1 },
            new object[] { "X.X/XXX/X.X", 2, 3, 0 },
            new object[] { ".XX/XXX/XX.", 10, 5, 3 },
            new object[] { "XXX/.X./XXX", 3, 3, 0 },
            new object[] { "X..../XXXXX/....X", 1, 4, 1 },
            new object[] { "..X../XXXXX/..X..", 5, 4, 2 },
            new object[] { "XX/X.", 3, 1, 0 },
            new object[] { "XX", 2, 1, 0 }
        };

        private static readonly Random Random = new Random();

        /// <summary>
        /// Returns every patch and bonus patch by id. A given list is filled with the patch ids in
        /// random order, the 1x2 patch last; null only rebuilds the catalogue.
        /// </summary>
        public static Dictionary<int, Piece> CreateAllPieces(List<int> piecesLeft)
        {
            var pieces = new Dictionary<int, Piece>();
            for (var i = 0; i < Catalogue.Length; i++)
            {
                var entry = Catalogue[i];
                pieces.Add(i + 1, CreatePiece(i + 1, (string) entry[0], (int) entry[1], (int) entry[2], (int) entry[3]));
            }
            for (var i = 0; i < BONUSPIECECOUNT; i++)
            {
                pieces.Add(BONUSPIECEBASEID + i, CreatePiece(BONUSPIECEBASEID + i, "X", 0, 0, 0));
            }

            if (piecesLeft != null)
            {
                var ids = new List<int>();
                for (var id = 1; id < Catalogue.Length; id++)
                {
                    ids.Add(id);
                }
                while (ids.Count > 0)
                {
                    var index = Random.Next(ids.Count);
                    piecesLeft.Add(ids[index]);
                    ids.RemoveAt(index);
                }
                piecesLeft.Add(Catalogue.Length);
            }

            return pieces;
        }

        private static Piece CreatePiece(int id, string shape, int buttonCost, int timeCost, int buttonGain)
        {
            var coordinates = new List<Coordinate>();
            var rows = shape.Split('/');
            for (var y = 0; y < rows.Length; y++)
            {
                for (var x = 0; x < rows[y].Length; x++)
                {
                    if (rows[y][x] == 'X')
                        coordinates.Add(new Coordinate { X = x, Y = y });
                }
            }
            return new Piece { ID = id, ButtonCost = buttonCost, TimeCost = timeCost, ButtonGain = buttonGain, ShapeCoordinates = coordinates };
        }

        /// <summary>
        /// True when the piece fits somewhere on the player's board in any of its eight poses. The
        /// piece is left as it was.
        /// </summary>
        public static bool CanPlacePiece(Piece piece, PXWPlayer player, PXWGame game, IPXWMessageManager messageManager)
        {
            var shape = piece.ShapeCoordinates;
            var orientation = piece.Orientation;
            var flipped = piece.Flipped;
            piece.ShapeCoordinates = shape.ConvertAll(c => new Coordinate { X = c.X, Y = c.Y });

            var canPlace = false;
            for (var pose = 0; pose < 8 && !canPlace; pose++)
            {
                if (pose == 4)
                    Flip(piece);
                for (var x = 0; x < BoardController.BOARDLENGTH && !canPlace; x++)
                {
                    for (var y = 0; y < BoardController.BOARDLENGTH && !canPlace; y++)
                    {
                        canPlace = BoardController.PlacePiece(game, player.Id, piece, new Coordinate { X = x, Y = y }, true, messageManager);
                    }
                }
                TurnClockwise(piece);
            }

            piece.ShapeCoordinates = shape;
            piece.Orientation = orientation;
            piece.Flipped = flipped;
            return canPlace;
        }

        public static void TurnClockwise(Piece piece)
        {
            foreach (var coordinate in piece.ShapeCoordinates)
            {
                var x = coordinate.X;
                coordinate.X = -coordinate.Y;
                coordinate.Y = x;
            }
            piece.Orientation = (piece.Orientation + (piece.Flipped ? 3 : 1)) % 4;
        }

        public static void TurnCounterClockwise(Piece piece)
        {
            foreach (var coordinate in piece.ShapeCoordinates)
            {
                var x = coordinate.X;
                coordinate.X = coordinate.Y;
                coordinate.Y = -x;
            }
            piece.Orientation = (piece.Orientation + (piece.Flipped ? 1 : 3)) % 4;
        }

        /// <summary>
        /// Mirrors the shape left to right; the orientation stays.
        /// </summary>
        public static void Flip(Piece piece)
        {
            foreach (var coordinate in piece.ShapeCoordinates)
            {
                coordinate.X = -coordinate.X;
            }
            piece.Flipped = !piece.Flipped;
        }

        /// <summary>
        /// Back to the base shape: unflipped, orientation 0.
        /// </summary>
        public static void ResetOrientation(Piece piece)
        {
            if (piece.Flipped)
                Flip(piece);
            while (piece.Orientation != 0)
            {
                TurnCounterClockwise(piece);
            }
        }
    }
}
