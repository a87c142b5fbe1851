using System;
using Promises;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Shows the end of the game on screen (both boards and the end screen), and resolves once the
	/// display has finished.
	/// </summary>
	public class DisplayEndGameCommand : ICommand
	{
		private bool regularwin;

		private Guid winnerid;

		private bool surrender;

		public DisplayEndGameCommand(bool regularwin, Guid winnerid, bool surrender)
		{
			this.regularwin = regularwin;
			this.winnerid = winnerid;
			this.surrender = surrender;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				MainGameScreenManager.Instance.DisplayEndGame(winnerid, regularwin, surrender).Done(delegate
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
