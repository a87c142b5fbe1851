/*
 * Command that buys a piece for a player in the current game. The constructor captures the current
 * game id, the player and the piece in a BuyPieceSignal. Execute sends that signal to the game hub
 * for online games, or resolves at once for local games, and shows the purchase through
 * MessageManager in both cases.
 */
using System;
using garvoVo.Logic.PXW.Messages.Signals;
using garvoVo.Logic.PXW.Model;
using Promises;

namespace Assets.Scripts.Commands.Requests {
	public class RequestBuyPieceCommand : ICommand {
		private BuyPieceSignal signal;

		public RequestBuyPieceCommand( Guid playerId, int pieceId ) {
			signal = new BuyPieceSignal {
				GameId = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid,
				PlayerId = playerId,
				PieceId = pieceId
			};
		}

		public Promise<Exception> Execute() {
			var def = new Deferred<Exception>();

			try {
				if( GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid == Guid.Empty ) {
					def.Resolve();
				}

				if( !GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().IsLocal ) {
					// The hub reply's content is not read; only success or failure decides whether
					// the deferred resolves or rejects.
					MessageManager.GameHub.BuyPiece( signal )
						.Done( reply => { def.Resolve(); } )
						.Fail( err => { def.Reject(); } );
				}
				else {
					def.Resolve();
				}

				// This runs right after the hub call starts, without waiting for its reply, so the
				// purchase shows before the server answers.
				MessageManager.Instance.DisplayBuyPiece( signal.PlayerId, signal.PieceId, true );
			}
			catch( Exception e ) {
				def.Reject( e );
			}

			return def.Promise();
		}
	}
}
