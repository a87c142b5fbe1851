/*
 * Extends IMessageManagerBase with this game's calls. The AI classes use only RequestBuyPiece,
 * RequestAdvanceAndEarn and RequestPlacePiece, each keyed by the acting player's id.
 * BoardController.PlacePiece also takes this manager as an argument.
 */
namespace garvoVo.Logic.PXW.Model
{
    using garvoVo.BaseLogic.BaseController;
    using garvoVo.Logic.PXW.Controller;
    using System;

    public interface IPXWMessageManager : IMessageManagerBase
    {
        void DisplayButtonIncome(Guid playerId, int amount, int buttonincomeindex);
        void DisplayButtonExpense(Guid playerId, int amount);
        void DisplayPlacedPiece(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate);
        void DisplayPlayerMoved(Guid playerId, int destination);
        void DisplayEarnedBonusPiece(Guid playerId, int pieceIndex);
        /// <summary>
        /// Callers that omit moveTimepiece get true.
        /// </summary>
        void InteractionPlacePiece(Guid playerId, int pieceIndex, bool moveTimepiece = true);
        void DisplayMovedPieceToBack(int pieceID);
        void DisplayPlayerTurn(Guid playerId);
        void DisplayEarned7x7Bonus(Guid playerId);
        void RequestBuyPiece(Guid playerId, int pieceId);
        /// <summary>
        /// The AIs call this with a null achievement manager.
        /// </summary>
        void RequestAdvanceAndEarn(Guid playerId, IPXWAchievementManager achievementManager);
        /// <summary>
        /// orientation and flipped are the values found by the AI scans: turns from base, and
        /// whether the mirrored pass was used.
        /// </summary>
        void RequestPlacePiece(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, IPXWAchievementManager achievementManager);
        void DisplayEndGame(Guid winnerid, bool regularwin, bool surrender);
        void DisplayDiscardBonusPiece(int pieceID);
        void DisplayPlayerSkipTurn(Guid currentPlayer);
    }
}
