using System;
using Promises;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Carries out a purchase from the circle on the game on screen. The rules queue the resulting
	/// displays (pieces moved to the back, the expense, the placement interaction) themselves, so
	/// the command resolves as soon as the rules have run.
	/// </summary>
	public class DisplayBuyPieceCommand : ICommand
	{
		private Guid playerId;

		private int pieceId;

		public DisplayBuyPieceCommand(Guid playerId, int pieceId)
		{
			this.playerId = playerId;
			this.pieceId = pieceId;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData();
				if (game != null)
				{
					GameLogicController.BuyPiece(game.Data, playerId, pieceId, MessageManager.Instance);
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
