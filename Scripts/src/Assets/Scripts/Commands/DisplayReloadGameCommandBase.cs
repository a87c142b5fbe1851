using System;
using System.Linq;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseModel;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Shows a game that already runs, fetched from the server or kept on this device: it becomes
    /// the current game, the menu and its music give way to the game screen and the game music,
    /// the screen is built from the game's state while it is reloading (as CheckIfReloading says),
    /// the patches drop into the circle, which turns to the time marker, and after the game's own
    /// setup DisplayReloadedGame shows where the game stands.
    /// </summary>
    public abstract class DisplayReloadGameCommandBase<TGame, TPlayer, TStatistics> : ICommand
        where TGame : IBaseGameBase
    {
        protected TGame game;
        private readonly bool isLocal;

        protected DisplayReloadGameCommandBase(TGame game, bool isLocal)
        {
            this.game = game;
            this.isLocal = isLocal;
        }

        protected abstract void AdditonalSetup();

        protected abstract bool CheckIfReloading();

        protected abstract void DisplayReloadedGame();

        protected abstract bool SetToPreviousState();

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();
            try
            {
                var holder = GameHolderBase<TGame, TPlayer, TStatistics>.Instance;
                GameData<TGame, TPlayer, TStatistics> gamedata;
                if (!holder.Games.TryGetValue(game.Id, out gamedata))
                {
                    gamedata = new GameData<TGame, TPlayer, TStatistics>();
                    holder.Games[game.Id] = gamedata;
                }
                gamedata.Data = game;
                gamedata.IsLocal = isLocal;
                if (gamedata.LocalPlayers == null)
                {
                    // A game fetched from the server or read from a save knows only its players:
                    // online, this account's player is played here; in a local game every player
                    // but the computer players.
                    var players = game.BasePlayersDict().Values;
                    gamedata.AiPlayers = players.Where(player => player.IsAI).Select(player => player.Id).ToList();
                    gamedata.LocalPlayers = players
                        .Where(player => isLocal ? !player.IsAI : player.Id == garvoVoIdentityManager.Instance.garvoVoId)
                        .Select(player => player.Id).ToList();
                }
                holder.CurrentGameGuid = game.Id;

                SoundManager.Instance.Stop("Theme");
                SoundManager.Instance.StartPlayingGameMusic();
                MenuScreenManagerBase<TGame, TPlayer, TStatistics>.Instance.gameObject.SetActive(false);
                MainGameScreenManager.Instance.gameObject.SetActive(true);
                // InitGameScreen sets MainGameScreenManager.Reloading to its first argument.
                MainGameScreenManager.Instance.InitGameScreen(CheckIfReloading(), false, game.Id).Done(delegate
                {
                    MainGameScreenManager.Instance.UpdateHUDInfos().Done(delegate
                    {
                        AdditonalSetup();
                        DisplayReloadedGame();
                        deferred.Resolve();
                    });
                });
            }
            catch (Exception exception)
            {
                deferred.Reject(exception);
            }
            return deferred.Promise();
        }
    }
}
