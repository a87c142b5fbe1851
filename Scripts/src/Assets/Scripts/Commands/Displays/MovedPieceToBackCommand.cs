/*
 * Plays the game screen's moved-to-back display for one piece id and resolves when it finishes. An
 * exception thrown while starting it rejects the promise.
 */
using System;
using Promises;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Displays
{
	public class MovedPieceToBackCommand : ICommand
	{
		private int pieceId;

		public MovedPieceToBackCommand(int pieceId)
		{
			this.pieceId = pieceId;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				MainGameScreenManager.Instance.DisplayMovedPieceToBack(pieceId).Done(delegate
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
