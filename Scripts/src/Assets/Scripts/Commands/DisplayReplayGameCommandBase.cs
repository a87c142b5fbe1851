using System;
using garvoVo.BaseLogic.BaseModel;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Shows a recorded game from its start, as DisplayStartGameCommandBase starts a new one, but
    /// as a replay: the game type is Replay (which shows the replay controls), the screen is in its
    /// reloading state, so nobody is offered a move and nothing is saved, and the menu's music
    /// gives way to the game music. The game is then started (RequestReadyToPlay) and its recorded
    /// moves are played onto it.
    /// </summary>
    public abstract class DisplayReplayGameCommandBase<TGame, TPlayer, TStatistics> : ICommand
        where TGame : IBaseGameBase
    {
        protected GameReplayData data;

        protected DisplayReplayGameCommandBase(GameReplayData data)
        {
            this.data = data;
        }

        protected abstract GameData<TGame, TPlayer, TStatistics> CreateGameData();

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();
            try
            {
                var game = CreateGameData();
                game.Data.MetaGameInfos.GameType = GameType.Replay;
                SoundManager.Instance.Stop("Theme");
                SoundManager.Instance.StartPlayingGameMusic();
                DisplayStartGameCommandBase<TGame, TPlayer, TStatistics>.Enter(game, data.GameId, true, deferred);
            }
            catch (Exception exception)
            {
                deferred.Reject(exception);
            }
            return deferred.Promise();
        }
    }
}
