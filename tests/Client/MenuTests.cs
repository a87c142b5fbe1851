/*
 * Drives the in-game menu, the options, the profile, the achievements and the skins through the
 * same typed commands. It checks screen lines, PlayerPrefs, the saved-game folder and the stored
 * Steam achievements. The options test rebuilds the scene with Reset and Build instead of Start,
 * so the data folder and the stored options of the first build carry over.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.UIScripts;
using Steamworks;
using UnityEngine;
using Xunit;
using static PXW.Tests.Client.ClientScene;

namespace PXW.Tests.Client
{
    /// <summary>
    /// The in-game menu, the options and the menu's other screens, typed as a user types them.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void TheGameMenuOpensAndClosesAndASurrenderedGameIsSavedOnLeavingForTheOnlineGames()
        {
            var game = StartGameAgainst("Easy");
            Run("press GameMenuButton");
            // The first press opens the menu, and the second closes it.
            Assert.Equal("Surrender", Text("SurrenderButton"));
            Run("press GameMenuButton");
            Assert.Null(Text("SurrenderButton"));

            Run("press GameMenuButton", "press SurrenderButton");
            Assert.Equal("Really surrender?", Text("Question"));
            Run("press YesButton", "wait 2");
            Assert.Equal("Winner: " + P2.Name, Text("WinnerName"));

            // Leaving the ended game writes it as games/<id>.gam in the PXW_DATA folder that Start
            // set. It then opens the running-games list rather than the main menu.
            Run("press EndRunningButton", "wait 3");
            Assert.True(File.Exists(Path.Combine(Environment.GetEnvironmentVariable("PXW_DATA"), "games", game.Id + ".gam")));
            Assert.Equal(("Back", null), (Text("BackButton"), Text("PlayButton")));
        }

        [Fact]
        public void TheSpeedAndTheScoreOptionAreKeptAcrossARestartAndTheAnimationsRunAtThatSpeed()
        {
            Start();
            // Dragging the slider to screen point 1060,500 sets the speed that reads back as 3
            // after the restart.
            Run("wait 3", "press ContinueButton", "wait 2", "press OptionsButton", "drag SpeedSlider 1060 500", "press PositiveToggle");
            // Rebuilding without Start keeps the environment's data folder, so only the scene
            // starts over.
            HostLoop.Reset();
            PXWScene.Build();
            Run("wait 3", "press ContinueButton", "wait 2", "press OptionsButton");
            Assert.Equal("3", Text("SpeedSlider"));

            Run("press BackButton", "press PlayButton", "press Guest", "press StartGameButton", "wait 5");
            // A score of 5, with no holes subtracted, shows the positive score option was kept.
            Assert.Equal("5", Text("HUD1Score"));
            // With the opponent at 6, the advance takes the first player to 7, and the Income1
            // animation runs.
            P2.TimeIndex = 6;
            Run("drag AdvanceToken AdvanceTarget", "wait 3");
            // The expected speed is 1 + 0.5 × 3 = 2.5 for the kept slider value 3.
            Assert.Equal(1f + 0.5f * 3, CenterTimelineManager.Instance.GetComponentsInChildren<Animator>().First(a => a.name == "Income1").speed);
        }

        [Fact]
        public void AnAchievementEarnedInALocalGameIsNotQueuedShownOrStored()
        {
            StartGameAgainst("Guest");
            // Income 10 and an opponent at 6 set up the advance that earns the achievement checked
            // below; surrendering then ends the game.
            P1.ButtonIncome = 10;
            P2.TimeIndex = 6;
            Run("drag AdvanceToken AdvanceTarget", "press GameMenuButton", "press SurrenderButton", "press YesButton");
            Until(() => Text("Result") != null);
            Assert.Equal("Surrender", Text("Result"));
            // In a local game no notification follows, no flag is set in the display manager, and
            // no Steam achievement is stored.
            Assert.Null(Text("Notification"));
            Assert.False(AchievementsDisplayManager.Instance.AchievementSet("VeryPretty"));
            SteamUserStats.GetAchievement("VeryPretty", out var stored);
            Assert.False(stored);
        }

        [Fact]
        public void TheMenuOpensAndClosesTheProfileAchievementsAndSkinsAndRefusesToActivateAnUnpaidSkin()
        {
            Start();
            Run("wait 3", "press ContinueButton", "wait 2", "press ProfileButton");
            Assert.Equal("Close", Text("ProfileCloseButton"));
            Run("press ProfileCloseButton", "press AchievementsButton");
            Assert.Equal(("Close", null), (Text("AchievementsCloseButton"), Text("ProfileCloseButton")));

            // The skin offered first is not paid for, so Activate leaves the selection mark as it
            // is, starts no loading and stores no selected skin.
            Run("press AchievementsCloseButton", "press SkinsButton", "press Activate");
            Assert.Equal(("selected", null, ""), (Text("SelectedMark"), Text("Loading"), PlayerPrefs.GetString("iap_selectedskin")));
            Run("press SkinsCloseButton");
            Assert.Equal((null, null, "Skins"), (Text("Activate"), Text("AchievementsCloseButton"), Text("SkinsButton")));
        }
    }
}
