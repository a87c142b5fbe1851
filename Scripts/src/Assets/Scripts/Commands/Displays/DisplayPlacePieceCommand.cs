using System;
using Promises;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Carries out a placement on the game on screen. The rules queue the resulting displays (the
	/// placed piece, the move, income, bonuses, the next turn) themselves, so the command resolves
	/// as soon as the rules have run.
	/// </summary>
	public class DisplayPlacePieceCommand : ICommand
	{
		private Guid playerId;

		private int pieceId;

		private int orientation;

		private bool flipped;

		private Coordinate startCoordinate;

		public DisplayPlacePieceCommand(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate)
		{
			this.playerId = playerId;
			this.pieceId = pieceId;
			this.orientation = orientation;
			this.flipped = flipped;
			this.startCoordinate = startCoordinate;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData();
				if (game != null)
				{
					GameLogicController.PlacePiece(game.Data, playerId, pieceId, orientation, flipped, startCoordinate, MessageManager.Instance, AchievementsManager.Instance);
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
