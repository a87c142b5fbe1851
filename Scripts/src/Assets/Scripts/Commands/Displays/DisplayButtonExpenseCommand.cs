using System;
using Promises;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Shows a player paying buttons into the bag, and resolves once the display has finished.
	/// </summary>
	public class DisplayButtonExpenseCommand : ICommand
	{
		private Guid playerId;

		private int amount;

		public DisplayButtonExpenseCommand(Guid playerId, int amount)
		{
			this.playerId = playerId;
			this.amount = amount;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				MainGameScreenManager.Instance.DisplayButtonExpense(playerId, amount).Done(delegate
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
