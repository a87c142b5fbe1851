using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.Games
{
    [Serializable]
    public class GameSignal
    {
        public Guid GameId { get; set; }
    }

    [Serializable]
    public class GameReplySignal<TGame>
    {
        public TGame Game { get; set; }
    }

    /// <summary>
    /// The games of the asking user, running and ended but not archived, with the server's time.
    /// </summary>
    [Serializable]
    public class MyGamesReplySignal<TGame>
    {
        public Guid UserId { get; set; }
        public DateTime ServerTime { get; set; }
        public List<TGame> Games { get; set; }
        public List<TGame> UnarchivedEndedGames { get; set; }
    }

    /// <summary>
    /// The server's answer to a move sent to it.
    /// </summary>
    [Serializable]
    public class GameCommandReplySignal
    {
    }

    /// <summary>
    /// A game's replay: what sets the game up again and its moves, in the order they were made.
    /// </summary>
    [Serializable]
    public class GameReplayReplySignal
    {
        public GameReplayData Replay { get; set; }
        public List<garvoVoMessageBase> Moves { get; set; }
    }
}
