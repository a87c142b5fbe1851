/*
 * Loads a profile's rank and statistics from the game hub by the profile's ID and shows them; a
 * failed request opens a blocking message whose OK button just hides it.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.PXW.Model;

public class PXWSmallProfile : SmallProfileManager
{
    protected override void GetRank()
    {
        MessageManager.GameHub.Ranking(new GuidSignal(ID)).Done(signal =>
        {
            // The rank number is the text of MyRankName from index 4 on, e.g. "abcd3" gives 3, so
            // only RankImages[3] is shown, and a number outside the array's range hides all of
            // them.
            int rank = Convert.ToInt32(signal.RankingInfo.MyRankName.Substring(4));
            for (int i = 0; i < RankImages.Length; i++)
            {
                RankImages[i].gameObject.SetActive(i == rank);
            }
        }).Fail(signal => {
            var message = "An error occured";
            LoadingBlockerManager.Instance.ShowBlock(message, "Ok", () =>  LoadingBlockerManager.Instance.HideBlock());
        });
    }

    protected override void GetStatistics()
    {
        StatisticsManager<PXWStatistics>.Instance.Clear();
        MessageManager.GameHub.Statistics(new GuidSignal(ID)).Done(signal => {
            ELOText.text = signal.GameStatistics.CurrentELOScore.ToString();
            GamesWonText.text = signal.GameStatistics.WonMatches.ToString();
            GamesLostText.text = signal.GameStatistics.LostMatches.ToString();
            GamesPlayedText.text = signal.GameStatistics.PlayedMatches.ToString();
        }).Fail(reply => {
            var message = "An error occured";
            LoadingBlockerManager.Instance.ShowBlock(message, "Ok", () =>  LoadingBlockerManager.Instance.HideBlock());
        });
    }
}
