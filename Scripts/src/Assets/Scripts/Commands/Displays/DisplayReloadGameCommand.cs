/*
 * Fills in the reload base command's hooks for this game. It sets skins for online games and rolls
 * the game back one state through the game logic controller. Its reload check always answers true.
 * The final display picks the end screen, a pending piece placement or the current player's turn.
 */
using System.Linq;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.MatchMaking;
using garvoVo.Logic.PXW.Model;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Displays
{
	internal class DisplayReloadGameCommand : DisplayReloadGameCommandBase<PXWGame, PXWPlayer, PXWStatistics>
	{
		/// <summary>
		/// The game arrives as object and is cast to PXWGame, so any other type throws an
		/// InvalidCastException here.
		/// </summary>
		public DisplayReloadGameCommand(object game, bool isLocal) : base((PXWGame)game, isLocal) { }

        protected override void AdditonalSetup()
        {
			// An online game shows this account's skin and the other player's, as a game started
			// with additional data does.
			if (!GameHolder.Instance.GetCurrentGameData().IsLocal)
			{
				var skins = ((PXWAdditionalGameData)game.NetworkGameInfos.AdditionalGameData).SelectedSkins;
				var me = garvoVoIdentityManager.Instance.garvoVoId;
				((PXWDLCManager)PXWDLCManager.Instance).SetSkins(skins[me], skins.First(pair => pair.Key != me).Value, true);
			}
        }

        protected override void DisplayReloadedGame()
        {
			// Reloading is cleared first, so the turn and placement commands triggered below are
			// free to start AI moves again.
			MainGameScreenManager.Instance.Reloading = false;
			if (game.MetaGameInfos.GameEnded)
			{
				MessageManager.Instance.DisplayEndGame(game.MetaGameInfos.WinnerId, true, false);
				return;
			}
			// A PieceToPlace of -1 means no piece is waiting to be placed.
			if (game.PieceToPlace != -1)
			{
				MessageManager.Instance.InteractionPlacePiece(game.CurrentPlayer, game.PieceToPlace, false);
				return;
			}
			else
            {
				MessageManager.Instance.DisplayPlayerTurn(game.CurrentPlayer);
				return;
            }
			
		}

        protected override bool SetToPreviousState()
        {			
			return GameLogicController.SetGameToPreviousState(game);
        }

        protected override bool CheckIfReloading()
        {
            return true;
        }
    }
}
