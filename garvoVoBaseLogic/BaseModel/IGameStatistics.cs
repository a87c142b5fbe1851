namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// The match counters and ratings every game keeps for a player; Combine adds two sets.
    /// </summary>
    public interface IGameStatistics
    {
        int PlayedMatches { get; set; }
        int WonMatches { get; set; }
        int LostMatches { get; set; }
        int PlayedFriendlyMatches { get; set; }
        int WonFriendlyMatches { get; set; }
        int LostFriendlyMatches { get; set; }
        int HighestELOScore { get; set; }
        int CurrentELOScore { get; set; }
        IGameStatistics Combine(IGameStatistics first, IGameStatistics second);
    }
}
