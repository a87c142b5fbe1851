using System;
using Promises;
using garvoVo.Logic.PXW.Model;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Shows a piece being sewn onto a player's board in its final pose, and resolves once the
	/// display has finished.
	/// </summary>
	public class DisplayPlacedPieceCommand : ICommand
	{
		private Guid playerId;

		private int pieceId;

		private int orientation;

		private bool flipped;

		private Coordinate startCoordinate;

		public DisplayPlacedPieceCommand(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate)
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
				MainGameScreenManager.Instance.DisplayPlacedPiece(playerId, pieceId, orientation, flipped, startCoordinate).Done(delegate
				{
					deferred.Resolve();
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
