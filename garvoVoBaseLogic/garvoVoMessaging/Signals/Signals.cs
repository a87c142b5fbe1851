/*
 * Generic serializable signals that wrap a single value, a done flag with an error code, or a
 * reply with achievement info. Those that hold a value keep a parameterless constructor next to
 * the one that takes the value, so they can also be created empty and filled through their
 * setters.
 */
using System;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Mechanics.Achievements;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals
{
    /// <summary>
    /// A call that needs no argument.
    /// </summary>
    [Serializable]
    public class EmptySignal
    {
    }

    [Serializable]
    public class GuidSignal
    {
        /// <summary>
        /// Leaves Guid at Guid.Empty until it is set.
        /// </summary>
        public GuidSignal() { }

        public GuidSignal(Guid guid)
        {
            Guid = guid;
        }

        public Guid Guid { get; set; }
    }

    [Serializable]
    public class StringSignal
    {
        /// <summary>
        /// Leaves String null until it is set.
        /// </summary>
        public StringSignal() { }

        public StringSignal(string value)
        {
            String = value;
        }

        public string String { get; set; }
    }

    /// <summary>
    /// Whether a call was carried out, and why not.
    /// </summary>
    [Serializable]
    public class BoolSignal
    {
        public bool Done { get; set; }
        public string ErrorCode { get; set; }
    }

    [Serializable]
    public class AchievementsReplySignal
    {
        public AchievementInfo AchievementInfo { get; set; }
    }
}
