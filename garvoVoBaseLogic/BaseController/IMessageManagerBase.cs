using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.BaseLogic.BaseController
{
    /// <summary>
    /// The calls every game's message manager answers, whatever the game: replays and games added
    /// by hand.
    /// </summary>
    public interface IMessageManagerBase
    {
        void DisplayReplayGame(GameReplayData replay);
        void InteractionAdvanceReplay();
        void AddLocalGameForDebugging(IBaseGameBase game);
    }
}
