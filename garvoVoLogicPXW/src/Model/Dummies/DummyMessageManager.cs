/*
 * No-op implementation of IPXWMessageManager: every method, including the IMessageManagerBase
 * members grouped in their own region, ignores its arguments and returns at once. BoardController
 * calls its message manager without a null check, so an instance like this lets board logic run
 * where nothing needs to be shown.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Mechanics.ELO_Rating;
using garvoVo.Logic.PXW.Controller;

namespace garvoVo.Logic.PXW.Model.Dummies
{
	public class DummyMessageManager:IPXWMessageManager
	{
		#region IPXWMessageManager implementation

		public void RestartApp ()
		{
		}

		public void RequestBackToMenu (bool toRunningGames)
		{
		}

		public void SetSpecificGameReferences ()
		{
		}

		public void DisplayEndGameBecauseOfDueTime(int winnerIndex,Guid gameid, bool priority)
		{
		}

		public void DisplayEndOfGameRanking (List<ELOMatchResult> eloRanks, Guid gameId)
		{
		}

		public void RequestStartGame (bool local, GameType gameType, List<Guid> aiplayers, Guid gameid, int turntimeminutes, List<Guid> localplayerindex, TwoPlayerGameParameters p_name_id_pics, IAdditionalGameData additionalGameData)
		{
		}

		public void EmptyQueues ()
		{
		}

		public void DisplaySurrender (Guid surrenderId, Guid gameId)
		{
		}

		#endregion

		#region IMessageManagerBase implementation

		public void DisplayReplayGame (GameReplayData replay)
		{
		}

		public void InteractionAdvanceReplay ()
		{
		}

		public void AddLocalGameForDebugging (IBaseGameBase pxwGame)
		{
		}

		#endregion

		#region IPXWMessageManager implementation

		public void DisplayButtonIncome(Guid playerId, int amount, int buttonincomeindex)
		{
		}

		public void DisplayButtonExpense (Guid playerId, int amount)
		{
		}

		/// <summary>
		/// PlacePiece calls this after a successful, non-test placement, passing the same start
		/// coordinate it was given.
		/// </summary>
		public void DisplayPlacedPiece(Guid playerId, int pieceId, int orientation, bool flipped,Coordinate startCoordinate)
		{
		}

		public void DisplayPlayerMoved (Guid playerId, int destination)
		{
		}

		public void DisplayEarnedBonusPiece (Guid playerId, int pieceIndex)
		{
		}

		/// <summary>
		/// moveTimepiece defaults to true when callers omit it; the value is ignored here.
		/// </summary>
		public void InteractionPlacePiece(Guid playerId, int pieceIndex ,bool moveTimepiece=true)
		{
		}

		public void DisplayMovedPieceToBack (int pieceID)
		{
		}

		public void DisplayPlayerTurn (Guid playerId)
		{
		}

		/// <summary>
		/// Grant7x7Bonus calls this after storing the player's id in Bonus7x7.
		/// </summary>
		public void DisplayEarned7x7Bonus(Guid playerId)
		{
		}

		public void RequestBuyPiece (Guid playerId, int pieceId)
		{
		}

		public void RequestAdvanceAndEarn (Guid playerId, IPXWAchievementManager achievementManager)
		{
		}

		/// <summary>
		/// Takes the same placement values as RequestPlacePieceMessage and PlacePieceSignal, plus
		/// an achievement manager; nothing is forwarded here.
		/// </summary>
		public void RequestPlacePiece (Guid playerId, int pieceId, int orientation, bool flipped,Coordinate startCoordinate, IPXWAchievementManager achievementManager)
		{
		}

		public void DisplayEndGame (Guid winnerid, bool regularwin, bool surrender)
		{
		}

		public void DisplayDiscardBonusPiece (int pieceID)
		{
		}

		public void DisplayPlayerSkipTurn (Guid currentPlayer)
		{
		}

		#endregion
	}
}
