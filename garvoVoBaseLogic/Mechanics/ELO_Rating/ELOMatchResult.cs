using System;

namespace garvoVo.BaseLogic.Mechanics.ELO_Rating
{
    /// <summary>
    /// A player's rating before and after a rated game.
    /// </summary>
    [Serializable]
    public class ELOMatchResult
    {
        public Guid PlayerId { get; set; }
        public int OldRating { get; set; }
        public int NewRating { get; set; }
    }
}
