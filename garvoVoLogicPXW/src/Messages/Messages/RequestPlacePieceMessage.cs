/*
 * Serializable request to place a piece: player id, piece id, orientation, flip flag and start
 * coordinate, the same values PlacePiece and DisplayPlacedPiece use. As in the other request
 * messages, both constructors set MessageType to the full type name.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.PXW.Model;

namespace garvoVo.Logic.PXW.Messages.Messages
{
    [Serializable]
    public class RequestPlacePieceMessage: garvoVoMessageBase
    {
        public RequestPlacePieceMessage()
        {
            MessageType = typeof(RequestPlacePieceMessage).ToString();
        }

        public RequestPlacePieceMessage(Guid playerId, int pieceId,int orientation, bool flipped, Coordinate startCoordinate)
        {
            MessageType = typeof(RequestPlacePieceMessage).ToString();
            PlayerId = playerId;
            PieceId = pieceId;
            Orientation = orientation;
            Flipped = flipped;
            Coordinate = startCoordinate;
        }

        public Guid PlayerId { get; set; }

        public int PieceId { get; set; }

        public int Orientation { get; set; }

        public bool Flipped { get; set; }

        /// <summary>
        /// Coordinate is a class, so the message holds the same object passed to the constructor,
        /// not a copy.
        /// </summary>
        public Coordinate Coordinate { get; set; }


        public sealed override string MessageType { get; set; }
        public sealed override Guid GameId { get; set; }
        public sealed override Guid MessageID { get; set; }

        public sealed override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
