using System;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals
{
    /// <summary>
    /// Base of a game's signals to the server: each names the game it is about.
    /// </summary>
    [Serializable]
    public class garvoVoBaseSignal<T>
    {
        public Guid GameId { get; set; }
    }
}
