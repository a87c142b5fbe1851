/*
 * Signal carrying the same placement values as RequestPlacePieceMessage; the parameterless
 * constructor leaves every property at its default, including a null Coordinate.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.PXW.Model;

namespace garvoVo.Logic.PXW.Messages.Signals
{
    public class PlacePieceSignal : garvoVoBaseSignal<PlacePieceSignal>
    {
        public Guid PlayerId { get; set; }
        public int PieceId { get; set; }
        public int Orientation { get; set; }
        public bool Flipped { get; set; }
        /// <summary>
        /// Stores the caller's Coordinate reference, not a copy.
        /// </summary>
        public Coordinate Coordinate { get; set; }

        public PlacePieceSignal(Guid playerId, int pieceId ,int orientation, bool flipped, Coordinate coordinate)
        {
            PlayerId = playerId;
            PieceId = pieceId;
            Orientation = orientation;
            Flipped = flipped;
            Coordinate = coordinate;
        }

        public PlacePieceSignal(){}
    }
}
