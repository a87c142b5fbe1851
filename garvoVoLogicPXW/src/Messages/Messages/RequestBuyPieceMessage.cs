/*
 * Serializable request message carrying a player id and a piece id. Both constructors store the
 * class's full type name in MessageType, so even the parameterless one produces a tagged message;
 * GameId and MessageID stay empty until assigned.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.PXW.Messages.Messages
{
    [Serializable]
    public class RequestBuyPieceMessage: garvoVoMessageBase
    {
        public RequestBuyPieceMessage()
        {
            MessageType = typeof(RequestBuyPieceMessage).ToString();
        }

        public RequestBuyPieceMessage(Guid playerId, int pieceId)
        {
            MessageType = typeof(RequestBuyPieceMessage).ToString();
            PlayerId = playerId;
            PieceId = pieceId;
        }

        public Guid PlayerId { get; set; }

        public int PieceId { get; set; }


        public sealed override string MessageType { get; set; }
        public sealed override Guid GameId { get; set; }
        public sealed override Guid MessageID { get; set; }

        public sealed override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
