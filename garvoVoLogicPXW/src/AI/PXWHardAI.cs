/*
 * Stronger computer player that scores its options rather than taking the first one that works. On
 * its turn it rates each affordable, placeable piece among the first three offered. The rating
 * uses time and button cost, size, button gain weighted by the incomes still ahead, and the
 * piece's best placement score, and the top piece is bought; with no candidate it advances.
 * Placement scores subtract a penalty from CheckHoles, which compares hole counts against the
 * holesinpatch field. DoPlayerTurn sets that field before GetFitScore runs, so the order of calls
 * matters.
 */
namespace garvoVo.Logic.PXW.AI
{
    using garvoVo.Logic.PXW.Controller;
    using garvoVo.Logic.PXW.Model;
    using System.Collections.Generic;
    using System.Linq;

    public class PXWHardAI : PXWTestAI
    {
        /// <summary>
        /// Number of holes (empty cells closed on all four sides) on the player's board, recorded
        /// in DoPlayerTurn. DoPlacePiece does not refresh it, so its hole checks compare against
        /// the value from the last DoPlayerTurn call, or 0 on a fresh instance.
        /// </summary>
        private int holesinpatch;
        public override void DoPlayerTurn(garvoVo.Logic.PXW.Model.PXWGame game, garvoVo.Logic.PXW.Model.PXWPlayer player, garvoVo.Logic.PXW.Model.IPXWMessageManager messageManager)
        {
            var planaWhatToTake = new List<int>();
            for (int i = 0; i < 3 && i < game.PiecesLeft.Count; i++)
            {
                if (game.AllPieces[game.PiecesLeft[i]].ButtonCost <= player.Buttons)
                {
                    planaWhatToTake.Add(game.PiecesLeft[i]);
                }
            }
            int planaID = -1;
            if (planaWhatToTake.Count > 0)
            {
                // Counts the income positions that lie ahead of the player's time index; each
                // piece's ButtonGain is multiplied by this count.
                int incomesAhead = 0;
                foreach (var income in game.IncomeIndexes)
                {
                    if (income > player.TimeIndex)
                        incomesAhead++;
                }

                // Distance to the first player in Players whose id differs from this one. First
                // throws if no such player exists, and the value is 0 or negative when this player
                // is not behind.
                int timeToNext = game.Players.Values.First(pxwPlayer => pxwPlayer.Id != player.Id).TimeIndex - player.TimeIndex;
                // int.MinValue lets any placeable piece win, even one with a negative score. The
                // strict > below keeps the earlier entry on ties.
                int bestscore = int.MinValue;
                // This must be set before GetFitScore is called, because its CheckHoles calls
                // compare against it.
                holesinpatch = GetHolesInPatch(player);
                foreach (var plan in planaWhatToTake)
                {
                    // Worked example: TimeCost 3, ButtonCost 4, 5 cells, ButtonGain 1, 2 incomes
                    // ahead, fit score 6 and timeToNext 4 give -3 - 4 + 10 + 4 + 6 = 13. Adding 3
                    // / 2 = 1 by integer division makes 14.
                    int tempscore = 0;
                    bool placeable = false;
                    if (CheckIfCanPlace(game, player, game.AllPieces[plan], messageManager))
                    {
                        placeable = true;
                        tempscore -= game.AllPieces[plan].TimeCost; //dont pick high time cost 
                        tempscore -= game.AllPieces[plan].ButtonCost; //pick low button cost
                        tempscore += game.AllPieces[plan].ShapeCoordinates.Count * 2; //pick large shapes
                        tempscore += game.AllPieces[plan].ButtonGain * incomesAhead * 2; //buy round before income
                        tempscore += GetFitScore(game, player, plan, messageManager);//get best potential for placement
                        // A piece whose time cost does not exceed the gap to the other player gets
                        // half its time cost back, rounded down.
                        if (game.AllPieces[plan].TimeCost <= timeToNext)
                            tempscore += (game.AllPieces[plan].TimeCost / 2);

                    }
                    // Unplaceable pieces never compete, so if none fit, planaID stays -1 and the
                    // player advances.
                    if (placeable)
                        if (tempscore > bestscore)
                        {
                            bestscore = tempscore;
                            planaID = plan;
                        }

                }
            }
            if (planaID != -1)
            {
                messageManager.RequestBuyPiece(player.Id, planaID);
            }
            else
            {
                //advance :/
                messageManager.RequestAdvanceAndEarn(player.Id, null);
            }
        }

        public override void DoPlacePiece(garvoVo.Logic.PXW.Model.PXWGame game, garvoVo.Logic.PXW.Model.PXWPlayer player, garvoVo.Logic.PXW.Model.IPXWMessageManager messageManager)
        {
            Piece tempPiece = game.AllPieces[game.PieceToPlace];
            PieceController.ResetOrientation(tempPiece);
            int orientation = 0;
            bool flipped = false;
            Coordinate startCoordinatebest = new Coordinate();
            // int.MinValue means any legal spot is recorded, even one scoring below zero after the
            // hole penalty. Ties keep the earliest spot in scan order, so unflipped beats flipped.
            int fitbest = int.MinValue;

            for (int c = 0; c < 4; c++)//orientation
            {

                for (int y = 0; y < BoardController.BOARDLENGTH; y++)
                {
                    for (int x = 0; x < BoardController.BOARDLENGTH; x++)
                    {
                        var coor = new Coordinate
                        {
                            X = x,
                            Y = y
                        };
                        if (BoardController.PlacePiece(game, player.Id, tempPiece, coor, true, messageManager))
                        {
                            int fit = CheckFit(player, tempPiece, coor);
                            // Placements that enclose a new empty cell lose 4 points, in both passes.
                            if (CheckHoles(player, tempPiece, coor))
                                fit -= 4;
                            if (fit > fitbest) {
                                fitbest = fit;
                                startCoordinatebest = coor;
                                orientation = c;
                            }
                        }
                    }
                }
                PieceController.TurnClockwise(tempPiece);
            }

            PieceController.Flip(tempPiece);


            for (int c = 0; c < 4; c++)//orientation
            {
                for (int y = 0; y < BoardController.BOARDLENGTH; y++)
                {
                    for (int x = 0; x < BoardController.BOARDLENGTH; x++)
                    {
                        var coor = new Coordinate
                        {
                            X = x,
                            Y = y
                        };
                        if (BoardController.PlacePiece(game, player.Id, tempPiece, coor, true, messageManager))
                        {
                            int fit = CheckFit(player, tempPiece, coor);

                            if (CheckHoles(player, tempPiece, coor))
                                fit -= 4;
                            if (fit > fitbest)
                            {
                                fitbest = fit;
                                startCoordinatebest = coor;
                                // In this pass c counts counter-clockwise turns after the flip, so
                                // the receiver reads orientation together with flipped.
                                flipped = true;
                                orientation = c;
                            }
                        }
                    }
                }
                PieceController.TurnCounterClockwise(tempPiece);
            }

            // With the hole penalty every spot may score 0 or less; the best legal one is still sent.
            messageManager.RequestPlacePiece(
                player.Id,
                tempPiece.ID,
                orientation,
                flipped,
                startCoordinatebest,
                null
            );
        }

        private int GetHolesInPatch(PXWPlayer player)
        {
            // Counts empty cells (PieceID 0) whose four sides are each occupied or lie past the
            // board edge. Example: an empty corner cell (0,0) with (1,0) and (0,1) filled has two
            // edge sides and two occupied sides, so it counts.
            var board = player.Board;
            int count = 0;
            for (int x = 0; x < BoardController.BOARDLENGTH; x++)
                for (int y = 0; y < BoardController.BOARDLENGTH; y++)
                {
                    if (board.Fields[x, y].PieceID != 0)
                        continue;
                    int closedSides = 0;
                    // An edge side counts as closed. The bounds test before && keeps the array
                    // index inside the board.
                    if ((x > 0 && board.Fields[x - 1, y].PieceID != 0) || x == 0)
                        closedSides++;
                    if ((x < BoardController.BOARDLENGTH - 1 && board.Fields[x + 1, y].PieceID != 0) || x == BoardController.BOARDLENGTH - 1)
                        closedSides++;
                    if ((y > 0 && board.Fields[x, y - 1].PieceID != 0) || y == 0)
                        closedSides++;
                    if ((y < BoardController.BOARDLENGTH - 1 && board.Fields[x, y + 1].PieceID != 0) || y == BoardController.BOARDLENGTH - 1)
                        closedSides++;
                    if (closedSides == 4)
                        count++;//holes
                }
            return count;
        }

        /// <summary>
        /// Best achievable placement score for a patch without sending anything; leaves the piece
        /// in its base orientation.
        /// </summary>
        public int GetFitScore(PXWGame game, PXWPlayer player, int pieceID, IPXWMessageManager messageManager)
        {
            Piece tempPiece = game.AllPieces[pieceID];
            PieceController.ResetOrientation(tempPiece);
            // Starting at 0, the result is never negative: spots scoring 0 or less after the hole
            // penalty cannot lower it. This method reads holesinpatch through CheckHoles, so
            // DoPlayerTurn sets that field first.
            int fitbest = 0;

            for (int c = 0; c < 4; c++)//orientation
            {

                for (int y = 0; y < BoardController.BOARDLENGTH; y++)
                {
                    for (int x = 0; x < BoardController.BOARDLENGTH; x++)
                    {
                        var coor = new Coordinate
                        {
                            X = x,
                            Y = y
                        };
                        if (BoardController.PlacePiece(game, player.Id, tempPiece, coor, true, messageManager))
                        {
                            int fit = CheckFit(player, tempPiece, coor);

                            if (CheckHoles(player, tempPiece, coor))
                                fit -= 4;
                            if (fit > fitbest)
                            {
                                fitbest = fit;
                            }
                        }
                    }
                }
                PieceController.TurnClockwise(tempPiece);
            }

            PieceController.Flip(tempPiece);


            for (int c = 0; c < 4; c++)//orientation
            {
                for (int y = 0; y < BoardController.BOARDLENGTH; y++)
                {
                    for (int x = 0; x < BoardController.BOARDLENGTH; x++)
                    {
                        var coor = new Coordinate
                        {
                            X = x,
                            Y = y
                        };
                        if (BoardController.PlacePiece(game, player.Id, tempPiece, coor, true, messageManager))
                        {
                            int fit = CheckFit(player, tempPiece, coor);

                            if (CheckHoles(player, tempPiece, coor))
                                fit -= 4;
                            if (fit > fitbest)
                            {
                                fitbest = fit;
                            }
                        }
                    }
                }
                PieceController.TurnCounterClockwise(tempPiece);
            }
            // This restores the base orientation after the counter-clockwise pass, so later scans
            // of the same piece start from it.
            PieceController.ResetOrientation(tempPiece);
            return fitbest;
        }

        /// <summary>
        /// Tells whether putting the piece at the coordinate would raise the hole count above
        /// holesinpatch. It marks the piece's cells with -1 so GetHolesInPatch sees them as
        /// occupied (any non-zero value counts) and counts the holes. It then writes 0 back,
        /// leaving those cells empty whatever they held before.
        /// </summary>
        private bool CheckHoles(PXWPlayer player,Piece piece,Coordinate  coordinate)
        {
            var board = player.Board;
            bool result = false;
            foreach (var coor in piece.ShapeCoordinates)
            {
                Coordinate absCoor = new Coordinate() { X = coor.X + coordinate.X, Y = coor.Y + coordinate.Y };
                board.Fields[absCoor.X, absCoor.Y].PieceID = -1;
            }
            // The test is strictly greater, so a placement that fills one hole while opening
            // another is not penalised.
            if (GetHolesInPatch(player) > holesinpatch)
                result = true;

            foreach (var coor in piece.ShapeCoordinates)
            {
                Coordinate absCoor = new Coordinate() { X = coor.X + coordinate.X, Y = coor.Y + coordinate.Y };
                board.Fields[absCoor.X, absCoor.Y].PieceID = 0;
            }
            return result;
        }
    }
}
