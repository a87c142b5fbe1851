/*
 * Announces a player's turn and, if that player is driven by AI, starts the AI's move. It loads
 * the player's profile image and plays the turn overlay with the player's name and image. It then
 * has the game screen display the turn. Only after all three steps finish does it decide whether
 * the AI should act, and it resolves in every branch.
 */
using System;
using Promises;
using UnityEngine;
using garvoVo.Logic.PXW.Model;
using garvoVo.Logic.PXW.AI;
using Assets.Scripts.GameScreen;
using Assets.Scripts.AIBehaveRuntime;

namespace Assets.Scripts.Commands.Displays
{
	public class DisplayPlayerTurnCommand : ICommand
	{
		private Guid CurrentPlayer;

		public DisplayPlayerTurnCommand(Guid currentPlayer)
		{
			this.CurrentPlayer = currentPlayer;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData();
				if (game == null)
				{
					deferred.Resolve();
					return deferred.Promise();
				}				
				ProfileManagerBase.GetProfileImage(game.Data.Players[this.CurrentPlayer].ImageUrl).Done(delegate(Texture texture)
				{
					GameOverlaysManager.Instance.DoTurnAnimation(game.Data.Players[CurrentPlayer].Name, texture).Done(delegate
					{
						MainGameScreenManager.Instance.DisplayPlayerTurn(CurrentPlayer).Done(delegate
						{
							// The AI moves for an AI player in a local game, or for any local
							// player when AlwaysAI is set.
							if ((game.IsLocal && game.AiPlayers.Contains(this.CurrentPlayer))
							|| (AIHolderBase<IAIObject<IpxwAI>, IpxwAI>.Instance.AlwaysAI && game.LocalPlayers.Contains(this.CurrentPlayer)))
							{
								// While the game screen is reloading, the turn is only displayed
								// and the AI is not asked to move.
								if (!MainGameScreenManager.Instance.Reloading)
								{
									// AI slot 0 serves player one and slot 1 any other player, so
									// player two uses slot 1.
									int selectedAIPlayer = CurrentPlayer == game.Data.PlayerOneID ? 0 : 1;
									var selectedAI = AIHolderBase<IAIObject<IpxwAI>, IpxwAI>.Instance.SelectedAI(selectedAIPlayer);
									selectedAI.AI.DoPlayerTurn(game.Data, game.Data.Players[this.CurrentPlayer], MessageManager.Instance);
									deferred.Resolve();
									return;
								}
							}
							deferred.Resolve();
							return;
						});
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
