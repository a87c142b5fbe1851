namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    /// <summary>
    /// A client proxy for one hub of the game server: the hub's name is its path on the server.
    /// </summary>
    public interface IGameHubBase
    {
        string HubName { get; }
    }
}
