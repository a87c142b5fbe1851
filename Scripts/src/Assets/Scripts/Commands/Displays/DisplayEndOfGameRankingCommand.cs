using System;
using System.Collections.Generic;
using Promises;
using garvoVo.BaseLogic.Mechanics.ELO_Rating;
using garvoVo.Logic.PXW.Model;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Shows the players' rating changes on the end screen when they belong to the game on screen;
	/// rankings for any other game are not shown.
	/// </summary>
	public class DisplayEndOfGameRankingCommand : ICommand
	{
		private List<ELOMatchResult> eloRanks;

		private Guid gameId;

		public DisplayEndOfGameRankingCommand(List<ELOMatchResult> eloRanks, Guid gameId)
		{
			this.eloRanks = eloRanks;
			this.gameId = gameId;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				if (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid == gameId)
				{
					EndGameScreenManager.Instance.ShowRatings(eloRanks);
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
