using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.Mechanics.Achievements
{
    /// <summary>
    /// A user's achievements, by game prefix and then by achievement name.
    /// </summary>
    [Serializable]
    public class AchievementInfo
    {
        public Dictionary<string, Dictionary<string, AchievementTuple>> TriggeredAchievements { get; set; }
    }

    [Serializable]
    public class AchievementTuple
    {
        public bool Unlocked { get; set; }
    }
}
