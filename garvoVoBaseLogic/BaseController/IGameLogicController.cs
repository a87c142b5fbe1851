using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Social;

namespace garvoVo.BaseLogic.BaseController
{
    /// <summary>
    /// What a game's logic offers the server and the client: a new game from a description, its
    /// start, and the game's additional data.
    /// </summary>
    public interface IGameLogicController<TGame, TPlayer, TStatistics>
    {
        TGame CreateNewGame(CustomGameDescription gd);
        void StartGame(TGame game, IMessageManagerBase mm);
        IAdditionalGameData GetAdditionalGameData(TGame game);
    }
}
