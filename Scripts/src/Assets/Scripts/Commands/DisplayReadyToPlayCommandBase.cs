using System;
using garvoVo.Logic.PXW.Model;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// The game on screen is ready: after the game's own setup, a game played on this device is
    /// started by the game logic, which shows its first turn. Online games are started by the
    /// server.
    /// </summary>
    public abstract class DisplayReadyToPlayCommandBase : ICommand
    {
        private readonly Guid gameId;

        protected DisplayReadyToPlayCommandBase(Guid gameid)
        {
            gameId = gameid;
        }

        protected abstract void AdditionalSetup();

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();
            try
            {
                AdditionalSetup();
                var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId];
                if (game.IsLocal)
                {
                    MessageManager.Instance.GameLogic.StartGame(game.Data, MessageManager.Instance);
                }
                deferred.Resolve();
            }
            catch (Exception exception)
            {
                deferred.Reject(exception);
            }
            return deferred.Promise();
        }
    }
}
