using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// What a replay needs to set a game up again: its id, version, players and their order, and
    /// the additional data it started with.
    /// </summary>
    [Serializable]
    public class GameReplayData
    {
        public Guid GameId { get; set; }
        public int Version { get; set; }
        public List<Guid> PlayerOrder { get; set; }
        public Dictionary<Guid, ReplayPlayerInfo> PlayerDict { get; set; }
        public IAdditionalGameData AdditionalGameData { get; set; }
    }

    [Serializable]
    public class ReplayPlayerInfo
    {
        public string Name { get; set; }
        public string ProfilePic { get; set; }
    }
}
