/*
 * Baseline computer player and the base class of the other two AIs, supplying the shared helpers
 * CheckIfCanPlace and CheckFit. On its turn it takes the lowest-time-cost piece, among the first
 * three offered, that it can afford and place, and otherwise it advances. To place a piece, it
 * scans every board cell in four turns of the piece and then four turns of its mirror image. It
 * scores each legal spot with CheckFit and requests the best one. Scans change the shared Piece
 * object's orientation in place through PieceController.
 */
namespace garvoVo.Logic.PXW.AI
{
    using garvoVo.Logic.PXW.Controller;
    using garvoVo.Logic.PXW.Model;
    using System;
    using System.Collections.Generic;

    public class PXWTestAI : IpxwAI
    {
        public virtual void DoPlayerTurn(garvoVo.Logic.PXW.Model.PXWGame game, garvoVo.Logic.PXW.Model.PXWPlayer player, garvoVo.Logic.PXW.Model.IPXWMessageManager messageManager)
        {
            List<int> planaWhatToTake = new List<int>();
            // Only the first three PiecesLeft entries (fewer near the end) are offered for purchase here.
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
                //plana wybrana - wybierz najmniejszy czasowo
                int minTime = Int32.MaxValue;
                foreach (var plan in planaWhatToTake)
                {
                    if (CheckIfCanPlace(game, player, game.AllPieces[plan], messageManager))
                    {
                        if (game.AllPieces[plan].TimeCost < minTime)
                        {
                            minTime = game.AllPieces[plan].TimeCost;
                            planaID = plan;
                        }
                    }
                }
            }
            if(planaID != -1)
            {
                messageManager.RequestBuyPiece(player.Id, planaID);
            }
            else
            {
                //advance :/
                messageManager.RequestAdvanceAndEarn(player.Id, null);
            }
        }

        /// <summary>
        /// True when the piece fits anywhere in any of the eight orientations; returns at the first
        /// hit, leaving the piece in its base orientation.
        /// </summary>
        protected bool CheckIfCanPlace(garvoVo.Logic.PXW.Model.PXWGame game, garvoVo.Logic.PXW.Model.PXWPlayer player, garvoVo.Logic.PXW.Model.Piece piece, garvoVo.Logic.PXW.Model.IPXWMessageManager messageManager)
        {
            //Board Rotation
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
                        if (BoardController.PlacePiece(game, player.Id, piece, coor, true, messageManager))
                        {
                            // The piece is reset before returning, so the next scan of it starts
                            // from base orientation.
                            PieceController.ResetOrientation(piece);
                            return true;
                        }
                    }
                }
                PieceController.TurnClockwise(piece);
            }

            //flip and rotation
            PieceController.Flip(piece);


            // In the mirrored pass, turning counter-clockwise from the flip covers the remaining
            // four of the eight orientations.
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
                        if (BoardController.PlacePiece(game, player.Id, piece, coor, true, messageManager))
                        {
                            PieceController.ResetOrientation(piece);
                            return true;
                        }
                    }
                }
                PieceController.TurnCounterClockwise(piece);
            }
            // No spot fits in any orientation. The piece is reset anyway, so every exit leaves it
            // in base orientation.
            PieceController.ResetOrientation(piece);
            return false;
        }
        public virtual void DoPlacePiece(garvoVo.Logic.PXW.Model.PXWGame game, garvoVo.Logic.PXW.Model.PXWPlayer player, garvoVo.Logic.PXW.Model.IPXWMessageManager messageManager)
        {

            Piece tempPiece = game.AllPieces[game.PieceToPlace];
            PieceController.ResetOrientation(tempPiece);
            int orientation = 0;
            bool flipped = false;
            Coordinate startCoordinatebest = new Coordinate();
            // fitbest starts at 0, so only spots scoring at least 1 are recorded; if none do, the
            // request carries the default Coordinate, orientation 0 and flipped false. The strict
            // > keeps the first best spot in scan order: unflipped before flipped, then lower c,
            // then row y, then column x.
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
                       if( BoardController.PlacePiece(game,player.Id, tempPiece, coor, true, messageManager))
                        {
                            int fit = CheckFit(player, tempPiece, coor);

                            if(fit > fitbest)
                            {
                                fitbest = fit;
                                startCoordinatebest = coor;
                                // c is the number of clockwise turns from base at which the spot
                                // was found, and it is sent as the orientation.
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

                            if (fit > fitbest)
                            {
                                fitbest = fit;
                                startCoordinatebest = coor;
                                flipped = true;
                                // In this pass c counts counter-clockwise turns after the flip, so
                                // orientation is read together with flipped.
                                orientation = c;
                            }
                        }
                    }
                }
                PieceController.TurnCounterClockwise(tempPiece);
            }

            messageManager.RequestPlacePiece(
                player.Id,
                tempPiece.ID,
                orientation,
                flipped,
                startCoordinatebest,
                null
            );
        }

        /// <summary>
        /// Scores how snugly the piece sits at the coordinate: for each of its cells, every side
        /// that is the board edge or an occupied field (PieceID non-zero) adds 1. The edge test
        /// comes first in each ||, so the array is never indexed outside the board. Example: a
        /// one-cell piece at (0,0) on an empty board scores 2, one for each of the edges at x = 0
        /// and y = 0.
        /// </summary>
        protected int CheckFit(PXWPlayer player, Piece piece, Coordinate coordinate)
        {
            var board = player.Board;
            int count = 0;
            foreach (var coor in piece.ShapeCoordinates)
            {
                Coordinate absCoor = new Coordinate() { X = coor.X + coordinate.X, Y = coor.Y + coordinate.Y };
                if (absCoor.X + 1 == BoardController.BOARDLENGTH || board.Fields[absCoor.X + 1, absCoor.Y].PieceID != 0)
                    count++;
                if (absCoor.X - 1 < 0 || board.Fields[absCoor.X - 1, absCoor.Y].PieceID != 0)
                    count++;
                if (absCoor.Y + 1 == BoardController.BOARDLENGTH || board.Fields[absCoor.X, absCoor.Y + 1].PieceID != 0)
                    count++;
                if (absCoor.Y - 1 < 0 || board.Fields[absCoor.X, absCoor.Y - 1].PieceID != 0)
                    count++;
            }
            return count;
        }
    }
}
