/*
 * Settles its promise on one of two paths: a held game is shown and resolved at once, otherwise
 * resolution waits on the server reply, and a failed fetch rejects with a message naming the game
 * id. Both paths end in Show.
 */
using System;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.Logic.PXW.Model;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Switches the screen to another game: an online game is fetched fresh from the server (when
    /// connected), a local one is taken from the holder; after the game's own setup step it is
    /// shown through NotifyReloadGame.
    /// </summary>
    public abstract class RequestChangeGameCommandBase : ICommand
    {
        private readonly Guid gameId;

        protected RequestChangeGameCommandBase(Guid gameid)
        {
            gameId = gameid;
        }

        protected abstract void AdditionalGameSetupStep(IBaseGameBase game);

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();
            try
            {
                GameData<PXWGame, PXWPlayer, PXWStatistics> known;
                // An unknown id leaves known null, so that game is always fetched, even when
                // offline.
                GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games.TryGetValue(gameId, out known);
                // An online game already held is reused only while offline; when online, the
                // server copy replaces it.
                if (known != null && (known.IsLocal || !SRManager.Instance.IsOnline))
                {
                    Show(known.Data, known.IsLocal);
                    deferred.Resolve();
                }
                else
                {
                    MessageManager.GameHub.Game(new GameSignal { GameId = gameId })
                        .Done(reply =>
                        {
                            // The reply callback may run after Execute has returned, past the
                            // outer catch, so it catches its own errors.
                            try
                            {
                                Show(reply.Game, false);
                                deferred.Resolve();
                            }
                            catch (Exception exception)
                            {
                                deferred.Reject(exception);
                            }
                        })
                        .Fail(() => deferred.Reject(new Exception("Game " + gameId + " could not be fetched")));
                }
            }
            catch (Exception exception)
            {
                deferred.Reject(exception);
            }
            return deferred.Promise();
        }

        private void Show(PXWGame game, bool isLocal)
        {
            // The subclass step works on the game before NotifyReloadGame passes it on to be
            // displayed.
            AdditionalGameSetupStep(game);
            MessageManager.Instance.NotifyReloadGame(game, isLocal);
        }
    }
}
