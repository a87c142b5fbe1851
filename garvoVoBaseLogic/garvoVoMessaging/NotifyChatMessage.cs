using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.garvoVoMessaging
{
    /// <summary>
    /// A line of a game's chat, pushed to the other player as it is written.
    /// </summary>
    [Serializable]
    public class NotifyChatMessage : garvoVoMessageBase
    {
        public NotifyChatMessage()
        {
            MessageType = typeof(NotifyChatMessage).ToString();
        }

        public Guid Sender { get; set; }
        public string Message { get; set; }

        public override string MessageType { get; set; }
        public override Guid GameId { get; set; }
        public override Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            return Message;
        }
    }
}
