using System;
using Promises;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Shows a bonus patch being discarded because its earner has no free field left, and resolves
	/// once the display has finished.
	/// </summary>
	public class DisplayDiscardBonusPieceCommand : ICommand
	{
		private int pieceID;

		public DisplayDiscardBonusPieceCommand(int pieceID)
		{
			this.pieceID = pieceID;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				MainGameScreenManager.Instance.DisplayDiscardBonusPiece(pieceID).Done(delegate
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
