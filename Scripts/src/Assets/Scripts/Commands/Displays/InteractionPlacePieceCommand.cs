/*
 * Shows a piece waiting to be placed by a player. Once the game screen finishes its placement
 * interaction, it asks the AI to place the piece if the player is AI-driven. Without a current
 * game it resolves at once.
 */
using System;
using Promises;
using garvoVo.Logic.PXW.Model;
using Assets.Scripts.GameScreen;
using Assets.Scripts.AIBehaveRuntime;
using garvoVo.Logic.PXW.AI;

namespace Assets.Scripts.Commands.Displays
{
	public class InteractionPlacePieceCommand : ICommand
	{
		private Guid playerId;

		private int pieceIndex;

		/// <summary>
		/// Passed unchanged to the game screen's placement interaction.
		/// </summary>
		private bool moveTimepiece;

		public InteractionPlacePieceCommand(Guid playerId, int pieceIndex, bool moveTimepiece)
		{
			this.playerId = playerId;
			this.pieceIndex = pieceIndex;
			this.moveTimepiece = moveTimepiece;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();
			var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData();
			if (game == null)
			{
				deferred.Resolve();
				return deferred.Promise();
			}
			try
			{			
				MainGameScreenManager.Instance.InteractionPlacePiece(playerId, pieceIndex, moveTimepiece).Done(delegate
				{
					// Same check as for turns: AI players of a local game, or local players when
					// AlwaysAI is set; nothing is started while reloading.
					if ((game.IsLocal && game.AiPlayers.Contains(this.playerId))
							|| (AIHolderBase<IAIObject<IpxwAI>, IpxwAI>.Instance.AlwaysAI && game.LocalPlayers.Contains(this.playerId)))
					{
						if (!MainGameScreenManager.Instance.Reloading)
						{
							// Player one uses AI slot 0, and any other player uses slot 1.
							int selectedAIPlayer = playerId == game.Data.PlayerOneID ? 0 : 1;
							AIHolderBase<IAIObject<IpxwAI>, IpxwAI>.Instance.SelectedAI(selectedAIPlayer).AI.DoPlacePiece(game.Data, game.Data.Players[playerId], MessageManager.Instance);
							deferred.Resolve();
							return;
						}
					}
					deferred.Resolve();
					return;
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
