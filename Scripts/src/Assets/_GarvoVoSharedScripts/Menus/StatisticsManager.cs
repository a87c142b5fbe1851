/*
 * Fills four texts from an IGameStatistics and hands the same object to the subclass for the
 * game's own values. Clear blanks those four texts and has the subclass blank its own.
 */
using garvoVo.BaseLogic.BaseModel;
using UnityEngine.UI;

/// <summary>
/// Shows a player's match statistics (highest ELO, played, won, lost) and what the game adds.
/// </summary>
public abstract class StatisticsManager<TStatistics> : zfMonoBehaviourSingleton<StatisticsManager<TStatistics>>
    where TStatistics : IGameStatistics
{
    public Text HighestELOText;
    public Text PlayedMatchesText;
    public Text WonMatchesText;
    public Text LostMatchesText;

    protected abstract void AdditionalStats(TStatistics statistics);

    protected abstract void ClearAdditional();

    public void Init(TStatistics statistics)
    {
        HighestELOText.text = statistics.HighestELOScore.ToString();
        PlayedMatchesText.text = statistics.PlayedMatches.ToString();
        WonMatchesText.text = statistics.WonMatches.ToString();
        LostMatchesText.text = statistics.LostMatches.ToString();
        // The subclass runs after the common texts are set, so anything it writes to them wins.
        AdditionalStats(statistics);
    }

    public void Clear()
    {
        // Texts are set to empty, not zero, so a cleared panel shows no numbers at all.
        HighestELOText.text = PlayedMatchesText.text = WonMatchesText.text = LostMatchesText.text = string.Empty;
        ClearAdditional();
    }
}
