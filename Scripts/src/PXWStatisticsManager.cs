/*
 * Binds the statistics manager to PXWStatistics; both extra-stat hooks do nothing.
 */
using garvoVo.Logic.PXW.Model;

public class PXWStatisticsManager : StatisticsManager<PXWStatistics>
{
    protected override void AdditionalStats(PXWStatistics statistics)
    {
    }

    protected override void ClearAdditional()
    {
    }
}
