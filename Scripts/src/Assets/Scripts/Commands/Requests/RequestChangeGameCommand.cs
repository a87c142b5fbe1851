using System;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;

namespace Assets.Scripts.Commands.Requests {
	public class RequestChangeGameCommand : RequestChangeGameCommandBase {
		public RequestChangeGameCommand( Guid gameid ) : base( gameid ) {
		}

		/// <summary>
		/// Pieces are created in this step and not when the game is received, because they might
		/// not be downloaded yet at that point.
		/// </summary>
		protected override void AdditionalGameSetupStep( garvoVo.BaseLogic.BaseModel.IBaseGameBase game ) {
			( (PXWGame)game ).AllPieces = PieceController.CreateAllPieces( null ); // this needs to happen here as the pieces might not have been downloaded yet in the RcvGame-step

			// Adds a game data entry only if the id has none, so existing data for the game is
			// kept.
			if( !GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games.ContainsKey( game.Id ) ) {
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[game.Id] = new GameData<PXWGame, PXWPlayer, PXWStatistics>();
			}
		}
	}
}
