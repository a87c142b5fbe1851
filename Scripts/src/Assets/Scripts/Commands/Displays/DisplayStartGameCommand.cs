/*
 * Creates and registers the game data for a newly started match. It builds the game from the first
 * and last entries of the player list and stores it in the game holder. It then records the local
 * and AI players and sets up network infos. When additional game data is given, skins come from
 * it, with this account's skin first; otherwise both players get the skin saved in player prefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;
using garvoVo.Logic.PXW.MatchMaking;
using UnityEngine;

namespace Assets.Scripts.Commands.Displays
{	
	public class DisplayStartGameCommand : DisplayStartGameCommandBase<PXWGame, PXWPlayer, PXWStatistics>
	{	
		public DisplayStartGameCommand(bool local, GameType gameType, Guid[] aiplayers, List<PlayerIdNamePic> players,
			Guid[] localplayers, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData)
			: base(local, gameType, aiplayers, players, localplayers, gameid, turntimeminutes, additionalGameData) { }

		protected override GameData<PXWGame, PXWPlayer, PXWStatistics> CreateGameData()
        {			
			var game =
			new GameData<PXWGame, PXWPlayer, PXWStatistics>
			{
				Data = GameLogicController.CreateNewGame(gameType, PlayerIdNamePics.First().Name, PlayerIdNamePics.Last().Name,
				PlayerIdNamePics.First().Id, PlayerIdNamePics.Last().Id, gameId, turntimeminutes),
				IsLocal = local,
				AiPlayers = new List<Guid>(),
				LocalPlayers = new List<Guid>()
			};
			// The lines below read the entry back by gameId, so CreateNewGame has to give the game
			// that same id.
			GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[game.Data.Id] = game;
			foreach (var localplayer in localPlayers)
			{
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].LocalPlayers.Add(localplayer);
			}
			// Each AI player is also removed from LocalPlayers, so an id listed in both ends up
			// only as an AI player.
			foreach (var aiplayer in aiplayers)
			{
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].AiPlayers.Add(aiplayer);
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].LocalPlayers.Remove(aiplayer);
			}
			GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.NetworkGameInfos = new NetworkGameInfos();
			
			if (additionalGameData != null)
			{
				PXWAdditionalGameData additionalData = (PXWAdditionalGameData)additionalGameData;
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.NetworkGameInfos.AdditionalGameData = additionalGameData;
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.PiecesLeft = additionalData.Pieces;

				PXWDLCManager dlc = (PXWDLCManager)PXWDLCManager.Instance;
				// The indexer throws if this account has no skin entry, and First throws if no
				// other player has one.
				var localSkin = additionalData.SelectedSkins[AccountInformationHolder.Instance.Id];
				var otherSkin = additionalData.SelectedSkins
				.First( pair => pair.Key != AccountInformationHolder.Instance.Id).Value;
					
				dlc.SetSkins(localSkin, otherSkin, true);
			}
			else
			{
				GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.NetworkGameInfos.AdditionalGameData = new PXWAdditionalGameData();
				PXWAdditionalGameData additionalData =
					(PXWAdditionalGameData)GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[gameId].Data.NetworkGameInfos.AdditionalGameData;

				// Without additional data, both players get the locally saved skin, or the default
				// skin id when none is saved.
				additionalData.ActiveSkin = PlayerPrefs.GetString("iap_selectedskin", "com.ixmetia.pxw.default");
				additionalData.SelectedSkins = new Dictionary<Guid, string>
				{
					{ PlayerIdNamePics.First().Id, PlayerPrefs.GetString("iap_selectedskin", "com.ixmetia.pxw.default")},
					{ PlayerIdNamePics.Last().Id, PlayerPrefs.GetString("iap_selectedskin", "com.ixmetia.pxw.default")}
				};
			}
			return game;
        }
    }
}
