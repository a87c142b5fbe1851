/*
 * Per-player statistics: the shared match, win, loss and ELO counters of IGameStatistics plus hole
 * and score totals for this game. Combine merges two records into a new object without changing
 * either input or the instance it is called on.
 */
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.PXW.Model
{
	public class PXWStatistics:IGameStatistics
	{
        #region IGameStatistics

        public int PlayedMatches { get; set; }
        public int WonMatches { get; set; }
        public int LostMatches { get; set; }
        public int PlayedFriendlyMatches { get; set; }
        public int WonFriendlyMatches { get; set; }
        public int LostFriendlyMatches { get; set; }
        public int HighestELOScore { get; set; }
        public int CurrentELOScore { get; set; }

        #endregion

        #region pxw statistics
	    public int Holes { get; set; }
	    public int HoleScore { get; set; }
	    public int PatchScore { get; set; }
	    public int BonusScore { get; set; }
	    #endregion

        /// <summary>
        /// Both arguments are cast directly, so passing any other IGameStatistics type throws
        /// InvalidCastException. Counters are summed and HighestELOScore takes the larger value,
        /// e.g. Holes 3 and 2 give 5, and highest ELO 1200 and 1350 give 1350.
        /// </summary>
        public IGameStatistics Combine(IGameStatistics first, IGameStatistics second)
	    {
	        var pxwFirst = (PXWStatistics) first;
            var pxwSecond = (PXWStatistics) second;

	        return new PXWStatistics()
	        {
	            BonusScore = pxwFirst.BonusScore + pxwSecond.BonusScore,
	            CurrentELOScore = pxwSecond.HighestELOScore,
	            HighestELOScore = pxwFirst.HighestELOScore > pxwSecond.HighestELOScore ? pxwFirst.HighestELOScore : pxwSecond.HighestELOScore,
	            Holes = pxwFirst.Holes + pxwSecond.Holes,
	            HoleScore = pxwFirst.HoleScore + pxwSecond.HoleScore,
	            PatchScore = pxwFirst.PatchScore + pxwSecond.PatchScore,
                LostMatches = pxwFirst.LostMatches + pxwSecond.LostMatches,
                PlayedMatches = pxwFirst.PlayedMatches +pxwSecond.PlayedMatches,
                WonMatches = pxwFirst.WonMatches + pxwSecond.WonMatches,
                PlayedFriendlyMatches = pxwFirst.PlayedFriendlyMatches + pxwSecond.PlayedFriendlyMatches,
	            WonFriendlyMatches = pxwFirst.WonFriendlyMatches + pxwSecond.WonFriendlyMatches,
                LostFriendlyMatches = pxwFirst.LostFriendlyMatches + pxwSecond.LostFriendlyMatches,
            };
	    }
	}
}
