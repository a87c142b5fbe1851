/*
 * Requests the advance-and-earn action for a player in the current game. The signal is built in
 * the constructor, using the game id that is current at that moment. Online games send it to the
 * game hub, resolving on a reply and rejecting on failure; local games resolve at once. In either
 * case the action's display is triggered right after, without waiting for the hub.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.Logic.PXW.Messages.Signals;
using garvoVo.Logic.PXW.Model;
using Promises;

namespace Assets.Scripts.Commands.Requests
{
	public class RequestAdvanceAndEarnCommand : ICommand
	{
		private AdvanceAndEarnSignal signal;

		public RequestAdvanceAndEarnCommand(Guid playerId)
		{
			signal = new AdvanceAndEarnSignal
			{
				GameId = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid
			};
			signal.PlayerId = playerId;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				if (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid == Guid.Empty)
				{
					deferred.Resolve();
				}
				if (!GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().IsLocal)
				{
					MessageManager.GameHub.AdvanceAndEarn(signal).Done(delegate(GameCommandReplySignal reply)
					{
						deferred.Resolve();
					}).Fail(delegate(GameCommandReplySignal err)
					{
						deferred.Reject();
					});
				}
				else
				{
					deferred.Resolve();
				}
				MessageManager.Instance.DisplayAdvanceAndEarn(signal.PlayerId, true);
			}
			catch (Exception exception)
			{
				deferred.Reject(exception);
			}
			return deferred.Promise();
		}
	}
}
