/// <summary>
/// Finds opponents for online games; the game says how a player is invited.
/// </summary>
public abstract class MatchMakingManagerBase<TGame, TPlayer, TStatistics> : zfMonoBehaviourSingleton<MatchMakingManagerBase<TGame, TPlayer, TStatistics>>
{
    public abstract void InvitePlayerForGame(string playerid);
}
