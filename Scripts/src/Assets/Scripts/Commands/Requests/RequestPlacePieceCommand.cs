/*
 * Command that places a piece on the board for a player. The constructor packs the game id, piece,
 * orientation, flip and start coordinate into a PlacePieceSignal. Execute sends the signal to the
 * game hub for online games, or resolves at once for local ones, and always shows the placement
 * through MessageManager.
 */
using System;
using garvoVo.Logic.PXW.Messages.Signals;
using garvoVo.Logic.PXW.Model;
using Promises;

namespace Assets.Scripts.Commands.Requests {
	public class RequestPlacePieceCommand : ICommand {
		private PlacePieceSignal signal;
		/// <summary>
		/// The game id is read when the command is built, so a command made before the current game
		/// changes still carries the earlier game's id.
		/// </summary>
		public RequestPlacePieceCommand( Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate ) {
			signal = new PlacePieceSignal {
				GameId = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid,
				PlayerId = playerId,
				PieceId = pieceId,
				Orientation = orientation,
				Flipped = flipped,
				Coordinate = startCoordinate
			};
		}

		public Promise<Exception> Execute() {
			var def = new Deferred<Exception>();

			try {
				if( GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid == Guid.Empty ) {
					def.Resolve();
				}

				if( !GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().IsLocal ) {
					MessageManager.GameHub.PlacePiece( signal )
						.Done( reply => { def.Resolve(); } )
						.Fail( err => { def.Reject(); } );
				}
				else {
					def.Resolve();
				}

				// The placement is displayed immediately after the hub request starts, not after
				// it succeeds, so the board updates before the server replies.
				MessageManager.Instance.DisplayPlacePiece( signal.PlayerId, signal.PieceId, signal.Orientation, signal.Flipped, signal.Coordinate, true );
			}
			catch( Exception e ) {
				def.Reject( e );
			}

			return def.Promise();
		}
	}
}
