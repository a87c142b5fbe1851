/*
 * Binds the generic game holder base to this game's model types.
 */
using garvoVo.Logic.PXW.Model;

public class GameHolder : GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>
{

}
