using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;

namespace garvoVo.BaseLogic.Social
{
    /// <summary>
    /// A game that players agreed on: its id, type, turn time, the invited players and the players
    /// in seat order.
    /// </summary>
    [Serializable]
    public class CustomGameDescription
    {
        public Guid GameId { get; set; }
        public GameType GameType { get; set; }
        public int TurnTimeInMinutes { get; set; }
        public List<Guid> Invitees { get; set; }
        public List<PlayerIdNamePic> SortedPlayerNamePairs { get; set; }
    }
}
