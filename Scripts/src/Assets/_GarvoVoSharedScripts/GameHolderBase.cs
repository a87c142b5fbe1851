using System;
using System.Collections.Generic;

/// <summary>
/// A game the client knows, with who plays it on this device and who is a computer player.
/// </summary>
public class GameData<TGame, TPlayer, TStatistics>
{
    public TGame Data { get; set; }
    public bool IsLocal { get; set; }
    public List<Guid> AiPlayers { get; set; }
    public List<Guid> LocalPlayers { get; set; }
}

/// <summary>
/// Holds the client's games by id and which one is on screen.
/// </summary>
public class GameHolderBase<TGame, TPlayer, TStatistics> : zfMonoBehaviourSingleton<GameHolderBase<TGame, TPlayer, TStatistics>>
{
    private readonly Dictionary<Guid, GameData<TGame, TPlayer, TStatistics>> games = new Dictionary<Guid, GameData<TGame, TPlayer, TStatistics>>();

    public Guid CurrentGameGuid { get; set; }

    public Dictionary<Guid, GameData<TGame, TPlayer, TStatistics>> Games
    {
        get { return games; }
    }

    /// <summary>
    /// Null when no game is on screen.
    /// </summary>
    public GameData<TGame, TPlayer, TStatistics> GetCurrentGameData()
    {
        GameData<TGame, TPlayer, TStatistics> data;
        return CurrentGameGuid != Guid.Empty && games.TryGetValue(CurrentGameGuid, out data) ? data : null;
    }
}
