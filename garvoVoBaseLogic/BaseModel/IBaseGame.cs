using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// A game seen without its game-specific types.
    /// </summary>
    public interface IBaseGameBase
    {
        Guid Id { get; set; }
        MetaGameInfos MetaGameInfos { get; set; }
        NetworkGameInfos NetworkGameInfos { get; set; }
        Guid CurrentPlayer { get; set; }
        List<Guid> PlayerGuidsSorted { get; set; }
        List<TurnStep> TurnSteps { get; set; }
        List<TurnStep> GetAllTurnSteps();
        Dictionary<Guid, IBasePlayerBase> BasePlayersDict();
        void StripGameForSending();
    }

    /// <summary>
    /// A game with its own game, player and statistics types.
    /// </summary>
    public interface IBaseGame<TGame, TPlayer, TStatistics> : IBaseGameBase
    {
        TGame PreviousState { get; set; }
        Dictionary<Guid, TPlayer> Players { get; set; }
    }
}
