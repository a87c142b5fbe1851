using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Mechanics.ELO_Rating;

namespace garvoVo.BaseLogic.BaseController
{
    /// <summary>
    /// The calls every game's message manager answers, whatever the game: starting, ending,
    /// surrendering, replaying and leaving games.
    /// </summary>
    public interface IMessageManagerBase
    {
        void RestartApp();
        void RequestBackToMenu(bool toRunningGames);
        void SetSpecificGameReferences();
        void DisplayEndGameBecauseOfDueTime(int winnerid, Guid gameid, bool priority);
        void DisplayEndOfGameRanking(List<ELOMatchResult> eloRanks, Guid gameId);
        void RequestStartGame(bool local, GameType gameType, List<Guid> aiplayers, Guid gameid, int turntimeminutes, List<Guid> localplayerindex, TwoPlayerGameParameters p_name_id_pics, IAdditionalGameData additionalGameData);
        void EmptyQueues();
        void DisplaySurrender(Guid surrenderId, Guid gameId);
        void DisplayReplayGame(GameReplayData replay);
        void InteractionAdvanceReplay();
        void AddLocalGameForDebugging(IBaseGameBase game);
    }
}
