/*
 * Serializable reply carriers: one wraps a game's statistics behind the IGameStatistics interface,
 * and another gives the caller's rank only as a name string.
 */
using System;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.Statistics
{
    [Serializable]
    public class StatisticsReplySignal
    {
        public IGameStatistics GameStatistics { get; set; }
    }

    [Serializable]
    public class RankingReplySignal
    {
        public RankingInfo RankingInfo { get; set; }
    }

    [Serializable]
    public class RankingInfo
    {
        public string MyRankName { get; set; }
    }
}
