/*
 * Feeds tapped push notifications to the scene as "notification <id>" lines and checks which
 * screen each one opens. It also opens and closes the top panel's matchmaking panel.
 */
using System;
using Xunit;
using static PXW.Tests.Client.ClientScene;

namespace PXW.Tests.Client
{
    /// <summary>
    /// Tapped push notifications and the top panel's matchmaking, typed as a user types them.
    /// </summary>
    public class NotificationTests
    {
        /// <summary>
        /// The notification line carrying Guid.Empty as its id.
        /// </summary>
        private const string None = "notification 00000000-0000-0000-0000-000000000000";

        [Fact]
        public void TheZeroIdSkipsTheIntroThenOpensTheRunningGamesAndInAGameGoesBackToThem()
        {
            Start();
            // During the intro this id skips to the menu, and pressed again from the menu it opens
            // the running games. Inside a game it leaves for them and clears the current game id.
            Run(None, "wait 2");
            Assert.Equal(("Play", null), (Text("PlayButton"), Text("Logo")));
            Run(None);
            Assert.Equal(("Back", null), (Text("BackButton"), Text("PlayButton")));

            StartGameAgainst("Guest");
            Run(None, "wait 3");
            Assert.Equal((Guid.Empty, "Back", null), (GameHolder.Instance.CurrentGameGuid, Text("BackButton"), Text("GameMenuButton")));
        }

        [Fact]
        public void AGameIdDuringTheIntroOpensThePlayPanelToLoadItAndLaterSwitchesToAKnownGame()
        {
            Start();
            // An unknown id during the intro opens the play panel with a seat shown as loading.
            Run("notification " + Guid.NewGuid(), "wait 2");
            Assert.Equal(("Start game", "Loading"), (Text("StartGameButton"), Text("Loading")));

            Run("press LoadingButton", "press Guest", "press StartGameButton", "wait 5", "drag AdvanceToken AdvanceTarget");
            var first = Game.Id;
            Run("press GameMenuButton", "press MainMenuButton", "wait 3", "press PlayButton", "press Easy", "press StartGameButton", "wait 5");
            Assert.Equal("5", Text("HUD1Buttons"));
            // The first game was advanced once, to 6 buttons; its id switches back to it from the
            // second game, which shows 5.
            Run("notification " + first, "wait 3");
            Assert.Equal((first, "6"), (Game.Id, Text("HUD1Buttons")));
        }

        [Fact]
        public void TheMatchmakerButtonOpensTheMatchmakingPanelAndItsCloseButtonShutsIt()
        {
            Start();
            Run("wait 3", "press ContinueButton", "wait 2", "press MatchmakerButton");
            Assert.Equal("Close", Text("MatchmakingCloseButton"));
            Run("press MatchmakingCloseButton");
            Assert.Equal((null, "Play"), (Text("MatchmakingCloseButton"), Text("PlayButton")));
        }
    }
}
