/*
 * Signal carrying a player id and a piece id; the parameterless constructor leaves them as
 * Guid.Empty and 0.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.PXW.Messages.Signals
{
    public class BuyPieceSignal : garvoVoBaseSignal<BuyPieceSignal>
    {
        public Guid PlayerId { get; set; }
        
        public int PieceId { get; set; }

        public BuyPieceSignal(Guid playerId, int pieceId)
        {
            PlayerId = playerId;
            PieceId = pieceId;
        }

        public BuyPieceSignal(){}
    }
}
