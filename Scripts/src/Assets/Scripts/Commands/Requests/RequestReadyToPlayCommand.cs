/*
 * Command that marks a game as ready to play by calling DisplayReadyToPlay for the stored game id,
 * whether the game is local or online, and then resolves.
 */
using System;
using garvoVo.Logic.PXW.Model;
using Promises;

namespace Assets.Scripts.Commands.Requests {
	public class RequestReadyToPlayCommand : ICommand {
		private Guid gameId;

		public RequestReadyToPlayCommand( Guid gameid ) {
			gameId = gameid;
		}

		public Promise<Exception> Execute() {
			var def = new Deferred<Exception>();

			// Any exception from the game lookup or the display call is caught and comes back as a
			// rejected promise.
			try {
				if( ! GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].IsLocal ) {
					MessageManager.Instance.DisplayReadyToPlay( gameId );
				}
				else {
					MessageManager.Instance.DisplayReadyToPlay( gameId );
				}

				def.Resolve();
			}
			catch( Exception e ) {
				def.Reject( e );
			}

			return def.Promise();
		}
	}
}
