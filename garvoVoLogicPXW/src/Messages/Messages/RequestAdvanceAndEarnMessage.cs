/*
 * Serializable request message carrying one player id alongside the base message's type, game id
 * and message id. Both constructors set MessageType to the class's full name from
 * typeof(...).ToString(), so an instance built either way carries its type tag; GameId and
 * MessageID stay Guid.Empty until set.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.PXW.Messages.Messages
{
    [Serializable]
    public class RequestAdvanceAndEarnMessage: garvoVoMessageBase
    {
        public RequestAdvanceAndEarnMessage()
        {
            MessageType = typeof(RequestAdvanceAndEarnMessage).ToString();
        }

        public RequestAdvanceAndEarnMessage(Guid playerId)
        {
            MessageType = typeof(RequestAdvanceAndEarnMessage).ToString();
            PlayerId = playerId;
        }

        public Guid PlayerId { get; set; }


        public sealed override string MessageType { get; set; }
        public sealed override Guid GameId { get; set; }
        public sealed override Guid MessageID { get; set; }

        public sealed override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
