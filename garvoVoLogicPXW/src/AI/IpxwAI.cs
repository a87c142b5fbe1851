/*
 * Contract for computer players: one call picks the turn's action, the other places the piece the
 * game has marked as to be placed.
 */
namespace garvoVo.Logic.PXW.AI
{
    public interface IpxwAI
    {
        void DoPlayerTurn(garvoVo.Logic.PXW.Model.PXWGame game, garvoVo.Logic.PXW.Model.PXWPlayer player, garvoVo.Logic.PXW.Model.IPXWMessageManager messageManager);
        void DoPlacePiece(garvoVo.Logic.PXW.Model.PXWGame game, garvoVo.Logic.PXW.Model.PXWPlayer player, garvoVo.Logic.PXW.Model.IPXWMessageManager messageManager);
    }
}
