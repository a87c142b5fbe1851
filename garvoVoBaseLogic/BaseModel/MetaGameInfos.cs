using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// What is known about a game apart from its board: its type, dates, turn time, end and ranks.
    /// </summary>
    [Serializable]
    public class MetaGameInfos
    {
        public GameType GameType { get; set; }
        public DateTime GameStartDate { get; set; }
        public DateTime GameEndDate { get; set; }
        public TimeSpan TimeForTurn { get; set; }
        public DateTime NextTurnDueTime { get; set; }
        public bool GameEnded { get; set; }
        public Guid WinnerId { get; set; }
        public Dictionary<Guid, int> PlayerIdRankDictionary { get; set; }
    }

    /// <summary>
    /// What the network side adds to a game: the version that created it and its additional data.
    /// </summary>
    [Serializable]
    public class NetworkGameInfos
    {
        public int Version { get; set; }
        public IAdditionalGameData AdditionalGameData { get; set; }
    }

    /// <summary>
    /// One step of a game's history.
    /// </summary>
    [Serializable]
    public class TurnStep
    {
    }
}
