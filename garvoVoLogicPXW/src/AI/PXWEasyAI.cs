/*
 * Weaker computer player that reuses PXWTestAI's helpers and its placement search. On its turn it
 * buys the first piece, among the first three offered, that it can afford and place somewhere, and
 * otherwise it advances. Placement is a coin flip. Half the time it defers to the base class's
 * best-fit search. Otherwise it sends the first legal spot whose CheckFit score is above 0, not
 * the best one.
 */
namespace garvoVo.Logic.PXW.AI
{
    using garvoVo.Logic.PXW.Controller;
    using garvoVo.Logic.PXW.Model;
    using System;
    using System.Collections.Generic;

    public class PXWEasyAI : PXWTestAI
    {
        public override void DoPlayerTurn(garvoVo.Logic.PXW.Model.PXWGame game, garvoVo.Logic.PXW.Model.PXWPlayer player, garvoVo.Logic.PXW.Model.IPXWMessageManager messageManager)
        {
            // Only the first three entries of PiecesLeft are considered, fewer when fewer are left.
            List<int> planaWhatToTake = new List<int>();
            for (int i = 0; i < 3 && i < game.PiecesLeft.Count; i++)
            {
                if (game.AllPieces[game.PiecesLeft[i]].ButtonCost <= player.Buttons)
                {
                    planaWhatToTake.Add(game.PiecesLeft[i]);
                }
            }
            // -1 means nothing has been chosen yet. Unlike the base class, list order alone
            // decides here, with no comparison of time cost.
            int planaID = -1;
            if (planaWhatToTake.Count > 0)
            {
                foreach (var plan in planaWhatToTake)
                {
                    // CheckIfCanPlace turns and may flip the piece, and leaves it in its base
                    // orientation.
                    if (CheckIfCanPlace(game, player, game.AllPieces[plan], messageManager))
                    {
                        planaID = plan;
                        break;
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

        public override void DoPlacePiece(garvoVo.Logic.PXW.Model.PXWGame game, garvoVo.Logic.PXW.Model.PXWPlayer player, garvoVo.Logic.PXW.Model.IPXWMessageManager messageManager)
        {
            // A new Random is made on each call. Next(0, 2) yields 0 or 1, so each branch runs
            // about half the time.
            Random rand = new Random();
            if (rand.Next(0, 2) > 0)
            {
                base.DoPlacePiece(game, player, messageManager);
                return;
            }

            Piece tempPiece = game.AllPieces[game.PieceToPlace];
            // The piece is reset first so that the index c counts turns from the piece's base
            // orientation, which is what RequestPlacePiece receives.
            PieceController.ResetOrientation(tempPiece);
            int orientation = 0;
            bool flipped = false;
            Coordinate startCoordinatebest = new Coordinate();
            // fitbest is never raised here, so it acts only as a threshold: the first spot in scan
            // order (orientation c, then row y, then column x) scoring 1 or more is sent at once.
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

                            if (fit > fitbest)
                            {
                                startCoordinatebest = coor;
                                orientation = c;
                                // At this point the piece is still turned c times clockwise,
                                // because TurnClockwise runs only after the whole board has been
                                // scanned for that orientation.
                                messageManager.RequestPlacePiece(
                                    player.Id,
                                    tempPiece.ID,
                                    orientation,
                                    flipped,
                                    startCoordinatebest,
                                    null
                                );
                                return;
                            }
                        }
                    }
                }
                PieceController.TurnClockwise(tempPiece);
            }

            // The flip starts the mirrored pass, in which c counts counter-clockwise turns from
            // the flipped shape. If neither pass finds a spot scoring above 0, the method returns
            // without sending any request.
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
                                startCoordinatebest = coor;
                                flipped = true;
                                orientation = c;
                                messageManager.RequestPlacePiece(
                                    player.Id,
                                    tempPiece.ID,
                                    orientation,
                                    flipped,
                                    startCoordinatebest,
                                    null
                                );
                                return;
                            }
                        }
                    }
                }
                PieceController.TurnCounterClockwise(tempPiece);
            }
        }
    }
}
