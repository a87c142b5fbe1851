using System;
using Promises;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Shows a player earning a single-cell bonus patch, and resolves once the display has
	/// finished.
	/// </summary>
	public class DisplayEarnedBonusPieceCommand : ICommand
	{
		private Guid playerId;

		private int pieceIndex;

		public DisplayEarnedBonusPieceCommand(Guid playerId, int pieceIndex)
		{
			this.playerId = playerId;
			this.pieceIndex = pieceIndex;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				MainGameScreenManager.Instance.DisplayEarnedBonusPiece(playerId, pieceIndex).Done(delegate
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
