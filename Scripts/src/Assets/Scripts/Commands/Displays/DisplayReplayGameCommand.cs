/*
 * Builds local game state for replaying a recorded game. It creates a new game from the two
 * recorded players in their recorded order and marks it local, with only the first player local.
 * It copies the pieces, profile pictures and version from the replay data, then sets both players'
 * skins.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;
using garvoVo.Logic.PXW.MatchMaking;

namespace Assets.Scripts.Commands.Displays
{
	public class DisplayReplayGameCommand : DisplayReplayGameCommandBase<PXWGame, PXWPlayer, PXWStatistics>
	{
        public DisplayReplayGameCommand(GameReplayData data) : base(data) { }

        protected override GameData<PXWGame, PXWPlayer, PXWStatistics> CreateGameData()
        {
			// PlayerOrder must hold at least two ids, each a key in PlayerDict, or these lookups
			// throw.
			ReplayPlayerInfo playerOne = data.PlayerDict[data.PlayerOrder[0]];
			ReplayPlayerInfo playerTwo = data.PlayerDict[data.PlayerOrder[1]];

			GameData<PXWGame, PXWPlayer, PXWStatistics> game =
			new GameData<PXWGame, PXWPlayer, PXWStatistics>
			{
				Data = GameLogicController.CreateNewGame(GameType.P2P, playerOne.Name, playerTwo.Name,
				data.PlayerOrder[0], data.PlayerOrder[1], data.GameId, 30),
				IsLocal = true,
				AiPlayers = new List<Guid>(),
				LocalPlayers = new List<Guid>()
			};

			game.Data.NetworkGameInfos = new NetworkGameInfos 
			{ 
				Version = data.Version 
			};


			// Only the first recorded player is marked local; the AI list stays empty.
			game.LocalPlayers.Add(data.PlayerOrder[0]);

			PXWAdditionalGameData additionalData = (PXWAdditionalGameData)data.AdditionalGameData;

			var activeGame = game.Data;
			activeGame.PiecesLeft = additionalData.Pieces;
			activeGame.Players[activeGame.PlayerOneID].ImageUrl = playerOne.ProfilePic;

			activeGame.Players[activeGame.PlayerTwoID].ImageUrl = playerTwo.ProfilePic;

			string playerOneSkin;
			// TryGetValue leaves the skin null when a player has none recorded, and the checks
			// below then fall back to the default skin id.
			additionalData.SelectedSkins.TryGetValue(activeGame.PlayerOneID, out playerOneSkin);

			string playerTwoSkin;
			additionalData.SelectedSkins.TryGetValue(activeGame.PlayerTwoID, out playerTwoSkin);

			if (string.IsNullOrEmpty(playerOneSkin)) playerOneSkin = "com.ixmetia.pxw.default";
			if (string.IsNullOrEmpty(playerTwoSkin)) playerTwoSkin = "com.ixmetia.pxw.default";

			((PXWDLCManager)PXWDLCManager.Instance).SetSkins(playerOneSkin, playerTwoSkin, true);


			return game;
        }
    }
}
