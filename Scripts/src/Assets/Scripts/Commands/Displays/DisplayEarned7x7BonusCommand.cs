using System;
using Promises;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Shows a player earning the 7x7 bonus, and resolves once the display has finished.
	/// </summary>
	public class DisplayEarned7x7BonusCommand : ICommand
	{
		private Guid playerId;

		public DisplayEarned7x7BonusCommand(Guid playerId)
		{
			this.playerId = playerId;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				MainGameScreenManager.Instance.DisplayEarned7x7Bonus(playerId).Done(delegate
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
