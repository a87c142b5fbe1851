using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.garvoVoMessaging
{
    /// <summary>
    /// Tells an invited player that a two-player game was created for them, in the game named by
    /// GamePrefix.
    /// </summary>
    [Serializable]
    public class NotifyCustomTwoPlayerGameCreated : garvoVoMessageBase
    {
        public NotifyCustomTwoPlayerGameCreated()
        {
            MessageType = typeof(NotifyCustomTwoPlayerGameCreated).ToString();
        }

        public string GamePrefix { get; set; }

        public override string MessageType { get; set; }
        public override Guid GameId { get; set; }
        public override Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            return GamePrefix + " game " + GameId + " created";
        }
    }
}
