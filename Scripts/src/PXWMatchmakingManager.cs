/*
 * Binds the matchmaking base to the PXW game types and overrides player invitation.
 */
using garvoVo.Logic.PXW.Model;

public class PXWMatchmakingManager : MatchMakingManagerBase<PXWGame, PXWPlayer, PXWStatistics> {
	public override void InvitePlayerForGame(string playerid)
	{

	}
}
