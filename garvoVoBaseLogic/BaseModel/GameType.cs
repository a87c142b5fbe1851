namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// How a game is played: on one device, against the computer, online or as a tutorial or
    /// replay. The names are also localization keys.
    /// </summary>
    public enum GameType
    {
        LOCAL = 0,
        AI = 1,
        LocalTwo = 2,
        P2P = 3,
        Skill = 4,
        Async = 5,
        RandomChallenge = 6,
        Tutorial = 7,
        Replay = 8,
        OnlineQuickGame = 9,
        OnlineFriendGame = 10,
        EmailComputerGame = 11
    }
}
