using System;
using Promises;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Carries out an advance (time bought for buttons) on the game on screen. The rules queue the
	/// resulting displays (the move, the income, bonuses, the next turn) themselves, so the command
	/// resolves as soon as the rules have run.
	/// </summary>
	public class DisplayAdvanceAndEarnCommand : ICommand
	{
		private Guid playerId;

		public DisplayAdvanceAndEarnCommand(Guid playerId)
		{
			this.playerId = playerId;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData();
				if (game != null)
				{
					GameLogicController.AdvanceAndEarn(game.Data, playerId, MessageManager.Instance, AchievementsManager.Instance);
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
