/*
 * Shows a skip-turn phase animation for one player. It looks up the current game, loads that
 * player's profile image, then plays the localized "SkipTurn" phase overlay, and resolves its
 * promise once the overlay finishes. With no current game it resolves at once; an exception thrown
 * while starting the chain rejects the promise.
 */
using System;
using Promises;
using UnityEngine;
using garvoVo.Logic.PXW.Model;
using I2.Loc;

namespace Assets.Scripts.Commands.Displays
{
	public class DisplayPlayerSkipTurnCommand : ICommand
	{
		/// <summary>
		/// Player id, used as the key into the current game's Players dictionary.
		/// </summary>
		private Guid CurrentPlayer;

		public DisplayPlayerSkipTurnCommand(Guid currentPlayer)
		{
			this.CurrentPlayer = currentPlayer;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

 			try
			{
				GameData<PXWGame, PXWPlayer, PXWStatistics> currentGameData = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData();
				if (currentGameData == null)
				{
					deferred.Resolve();
					return deferred.Promise();
				}
				ProfileManagerBase.GetProfileImage(currentGameData.Data.Players[this.CurrentPlayer].ImageUrl).Done(delegate(Texture texture)
				{
					GameOverlaysManager.Instance.DoPhaseAnimation(ScriptLocalization.Get("SkipTurn")).Done(delegate
					{
						deferred.Resolve();
					});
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
