using System;

namespace garvoVo.Logic.Base.garvoVoMessaging
{
    /// <summary>
    /// A message pushed between players of a game. MessageType holds the full name of the
    /// message's class, so a receiver can find the class to read it as.
    /// </summary>
    [Serializable]
    public abstract class garvoVoMessageBase
    {
        public abstract string MessageType { get; set; }
        public abstract Guid GameId { get; set; }
        public abstract Guid MessageID { get; set; }
        public abstract string MessageAsText();
    }
}
