/*
 * Loads the server statistics for the profile ID and writes each count both to the profile screen
 * and to the shared statistics manager.
 */
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.PXW.Model;

public class PXWProfileManager : ProfileManagerBase
{
	protected override void LoadStatistics()
	{
		// The manager is cleared before the request, so nothing from an earlier profile stays on
		// screen while it loads.
		StatisticsManager<PXWStatistics>.Instance.Clear();

		MessageManager.GameHub.Statistics(new GuidSignal(ID))
		.Done(signal =>
		{
			var highestELOText = StatisticsManager<PXWStatistics>.Instance.HighestELOText;
			ELOText.text = highestELOText.text = signal.GameStatistics.CurrentELOScore.ToString();

			var wonMatchesText = StatisticsManager<PXWStatistics>.Instance.WonMatchesText;
			GamesWonText.text = wonMatchesText.text = signal.GameStatistics.WonMatches.ToString();

			var lostMatchesText = StatisticsManager<PXWStatistics>.Instance.LostMatchesText;
			GamesLostText.text = lostMatchesText.text = signal.GameStatistics.LostMatches.ToString();

			var playedMatchesText = StatisticsManager<PXWStatistics>.Instance.PlayedMatchesText;
			GamesPlayedText.text = playedMatchesText.text = signal.GameStatistics.PlayedMatches.ToString();

			// Friendly-match counts go to the profile screen only.
			FriendlyGamesLostText.text = signal.GameStatistics.LostFriendlyMatches.ToString();
			FriendlyGamesPlayedText.text = signal.GameStatistics.PlayedFriendlyMatches.ToString();
			FriendlyGamesWonText.text = signal.GameStatistics.WonFriendlyMatches.ToString();

			// The reply's statistics are cast to the PXW type, so a reply of another statistics
			// type throws here.
			StatisticsManager<PXWStatistics>.Instance.Init((PXWStatistics)signal.GameStatistics);
		})
		.Fail(reply =>
		{
			var message = "An error occured";

			// On failure, the OK action closes the message and calls ProfileClicked.
			LoadingBlockerManager.Instance.ShowBlock(message, "Ok", () =>
			{
				LoadingBlockerManager.Instance.HideBlock();
				ProfileClicked();
			}, 0f);
		});
	}
}
