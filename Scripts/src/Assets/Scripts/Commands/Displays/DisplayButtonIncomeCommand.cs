using System;
using Promises;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Shows buttons earned by a player (from the bag, or from an income field of the timeline),
	/// and resolves once the display has finished.
	/// </summary>
	public class DisplayButtonIncomeCommand : ICommand
	{
		private Guid playerId;

		private int amount;

		private int buttonincomeindex;

		public DisplayButtonIncomeCommand(Guid playerId, int amount, int buttonincomeindex)
		{
			this.playerId = playerId;
			this.amount = amount;
			this.buttonincomeindex = buttonincomeindex;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				MainGameScreenManager.Instance.DisplayButtonIncome(playerId, amount, buttonincomeindex).Done(delegate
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
