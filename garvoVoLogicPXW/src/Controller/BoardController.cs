/*
 * Builds the 9 by 9 player boards and places pieces on them. PlacePiece takes the player's board
 * from the game and tests each offset shape cell against the edges and existing pieces. Unless it
 * is only testing, it then writes the piece id into those cells, records the placement, notifies
 * the message manager and runs the 7x7 bonus check. That check grants the bonus once per game by
 * storing the player's id in Bonus7x7.
 */
using System;
using garvoVo.Logic.PXW.Model;

namespace garvoVo.Logic.PXW.Controller
{
    public static class BoardController
    {
        /// <summary>
        /// Board side length; the 7x7 scan assumes 9, so only windows starting at row 0, 1 or 2
        /// exist.
        /// </summary>
        public const int BOARDLENGTH = 9;
        

        public static GameBoard CreateBoard()
        {
            var newBoard = new GameBoard { Fields = new Field[BOARDLENGTH, BOARDLENGTH] };

            for (var x = 0; x < BOARDLENGTH; x++)
            {
                for (var y = 0; y < BOARDLENGTH; y++)
                {
                    // A new Field has PieceID 0, which this class treats as an empty cell.
                    newBoard.Fields[x, y] = new Field();
                }
            }

            return newBoard;
        }

		public static bool PlacePiece(PXWGame game, Guid PlayerID, Piece piece, Coordinate startCoordinate,bool testonly, IPXWMessageManager messageManager, IPXWAchievementManager achievementManager = null)
        {
			// Only the anchor is checked here; each shape cell shifted by it is checked below.
			if (startCoordinate.X >= BOARDLENGTH || startCoordinate.Y >= BOARDLENGTH || startCoordinate.X < 0 || startCoordinate.Y < 0)
				throw new Exception("Start coordinate of piece is outside of board");

			var board = game.Players [PlayerID].Board;

			var canplace = true;
			foreach (var coordinate in piece.ShapeCoordinates)
			{				
				// The bounds tests run before the PieceID lookup, so the short-circuit || never
				// indexes outside the array.
				if (coordinate.X + startCoordinate.X >= BOARDLENGTH || coordinate.Y + startCoordinate.Y >= BOARDLENGTH || coordinate.X + startCoordinate.X < 0 ||	 coordinate.Y + startCoordinate.Y < 0 || board.Fields[coordinate.X + startCoordinate.X, coordinate.Y + startCoordinate.Y].PieceID != 0)
				{
					canplace = false;
					break;
				}
			}

			// With testonly nothing is written and no message is sent.
			if (testonly)
				return canplace;

			if (!canplace)
				throw new Exception("Cant place the piece");
            
			foreach (var coordinate in piece.ShapeCoordinates)
			{
				board.Fields[coordinate.X + startCoordinate.X, coordinate.Y + startCoordinate.Y].PieceID = piece.ID;
			}

			board.PieceTuples.Add(new PieceCoordinateTuple (){ Coordinate = startCoordinate, Flipped = piece.Flipped, Orientation = piece.Orientation, PieceId = piece.ID } );
			messageManager.DisplayPlacedPiece(PlayerID,piece.ID, piece.Orientation, piece.Flipped, startCoordinate);

            // Runs after the cells are filled so the check sees the new piece.
            CheckSpecialBoardConditions(game, PlayerID, messageManager, achievementManager);

            return true;
        }

        private static void CheckSpecialBoardConditions(PXWGame game, Guid playerId, IPXWMessageManager messageManager, IPXWAchievementManager achievementManager)
        {
            Check7x7Bonus(game, playerId, messageManager, achievementManager);
        }


        public static void Check7x7Bonus(PXWGame game, Guid playerId, IPXWMessageManager messageManager, IPXWAchievementManager achievementManager)
        {
            if (game.Bonus7x7 != Guid.Empty)
                return;
            var board = game.Players[playerId].Board;

            // Tries the three seven-row windows in turn; the first whose count reaches 7 grants
            // the bonus.
            var count = Calculate7x7FromLine(board, 0);

            if (count >= 7)
            {
                Grant7x7Bonus(game, playerId, messageManager, achievementManager);
                return;
            }

            count = Calculate7x7FromLine(board, 1);

            if (count >= 7)
            {
                Grant7x7Bonus(game, playerId, messageManager, achievementManager);
                return;
            }

            count = Calculate7x7FromLine(board, 2);

            if (count >= 7)
            {
                Grant7x7Bonus(game, playerId, messageManager, achievementManager);
            }


        }

        private static void Grant7x7Bonus(PXWGame game, Guid playerId, IPXWMessageManager messageManager, IPXWAchievementManager achievementManager)
        {
            if (achievementManager != null)
                achievementManager.UnlockTOSBB(playerId);
            // Setting this makes every later Check7x7Bonus return at once.
            game.Bonus7x7 = playerId;
            messageManager.DisplayEarned7x7Bonus(playerId);
        }

        /// <summary>
        /// Counts consecutive rows from startline, at most seven, that each hold a run of seven or
        /// more filled cells and keep at least seven columns common to all runs so far; the first
        /// failing row ends the count.
        /// </summary>
        private static int Calculate7x7FromLine(GameBoard board, int startline)
        {
            var count = 0;
            var overlapStart = -1;
            var overlapEnd = int.MaxValue;

            for (var x = startline; x < startline + 7; x++)
            {
                var runLength = 0;
                var runStart = -1;
                var runEnd = -1;

                for (var y = 0; y < BOARDLENGTH; y++)
                {
                    if (board.Fields[x, y].PieceID != 0)
                    {
                        if (runStart == -1)
                            runStart = y;

                        if (runEnd == -1)
                            runLength++;
                    }
                    else
                    {
                        // A gap closes a run of seven or more at y-1; a shorter run is discarded.
                        if (runLength >= 7)
                        {
                            runEnd = y-1;
                            break;
                        }
                        runStart = -1;
                        runEnd = -1;
                        runLength = 0;
                    }
                }

                if (runLength >= 7)
                {
                    // A run reaching the last column ends at column 8.
                    if (runEnd == -1)
                        runEnd = 8;

                    overlapStart = Math.Max(overlapStart, runStart);
                    overlapEnd = Math.Min(overlapEnd, runEnd);

                    // A difference of 6 means seven shared columns: a row filled in columns 1-7
                    // gives 7-1=6 and counts, but a next row filled in 2-8 narrows the overlap to
                    // 2..7, giving 5, and the scan returns.
                    if (overlapEnd - overlapStart >= 6)
                        count++;
                    else
                        return count;
                }
                else
                    return count;
            }


            return count;
        }
    }
}
