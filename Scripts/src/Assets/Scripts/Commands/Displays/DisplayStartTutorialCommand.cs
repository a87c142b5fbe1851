/*
 * Starts the tutorial as a local game against an AI opponent with a fixed name. It creates fresh
 * ids, builds the game with the saved profile name, and registers it as the current game, with
 * player one local and player two AI. It fills in a fixed piece list and both profile images. It
 * then hides the menu and shows the game screen. The promise resolves only after the screen init,
 * the board's entrance transition, the start transition queue and the patch animation have each
 * run in turn.
 */
using System;
using System.Collections.Generic;
using Promises;
using UnityEngine;
using I2.Loc;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.AI;
using garvoVo.Logic.PXW.Model;
using garvoVo.BaseLogic.BaseModel;
using Assets.Scripts.GameScreen;
using Assets.Scripts.AIBehaveRuntime;

namespace Assets.Scripts.Commands.Displays
{
	public class DisplayStartTutorialCommand : ICommand
	{
		public DisplayStartTutorialCommand() { }

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				Guid gameId = Guid.NewGuid();
				Guid playerOneId = Guid.NewGuid();
				Guid playerTwoId = Guid.NewGuid();
				string playerName = PlayerPrefs.GetString("ProfileName");

				// An unset ProfileName reads as an empty string, so the localized local player
				// label is used instead.
				if (playerName == string.Empty)
				{
					playerName = ScriptLocalization.Get("Local Player");
				}

				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId] =
				new GameData<PXWGame, PXWPlayer, PXWStatistics>
				{
					Data = GameLogicController.CreateNewGame(garvoVo.BaseLogic.BaseModel.GameType.AI, playerName, "Hoo",
					playerOneId, playerTwoId, gameId, 30000 * 3),
					IsLocal = true,
					AiPlayers = new List<Guid>(),
					LocalPlayers = new List<Guid>()
				};
				// AI slot 1, which serves player two, is set to the AI at index 0.
				AIHolderBase<IAIObject<IpxwAI>, IpxwAI>.Instance.SelectedAIIndex[1] = 0;
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].LocalPlayers.Add(playerOneId);
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].AiPlayers.Add(playerTwoId);

				if (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.NetworkGameInfos == null)
				{
					GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.NetworkGameInfos = new NetworkGameInfos();
				}
				// Fixed list of piece ids, the same on every tutorial run.
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.PiecesLeft = new List<Int32> {
					5,20,18,27,4,13,28,21,24,30,1,2,3,6,7,8,9,10,11,12,14,15,16,17,19,22,23,25,26,29,31,32,33
				};

				// Makes this the game that GetCurrentGameData returns to the display commands.
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid = gameId;
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.Players[GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.PlayerTwoID].ImageUrl = "AI_Medium";
				// Player one's image falls back to the game prefix plus _STD when no profile image
				// is saved.
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.Players[GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.PlayerOneID].ImageUrl =
				PlayerPrefs.GetString("ProfileImage", garvoVoIdentityManager.Instance.GamePrefix + "_STD");
				MenuScreenManagerBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.gameObject.SetActive(false);
				MainGameScreenManager.Instance.gameObject.SetActive(true);
				MainGameScreenManager.Instance.InitGameScreen(false, true, gameId).Done(delegate
				{
					MainGameScreenManager.Instance.PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("Enter", null, false);
					zfTransitionQueueManager.Instance.Play("PlayStart", delegate
					{
						MainGameScreenManager.Instance.DoPatchAnimation().Done(delegate
						{
							deferred.Resolve();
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
