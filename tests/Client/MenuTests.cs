using System;
using System.IO;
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
            Assert.Equal("Surrender", Text("SurrenderButton"));
            Run("press GameMenuButton");
            Assert.Null(Text("SurrenderButton"));

            Run("press GameMenuButton", "press SurrenderButton");
            Assert.Equal("Really surrender?", Text("Question"));
            Run("press YesButton", "wait 2");
            Assert.Equal("Winner: " + P2.Name, Text("WinnerName"));

            Run("press EndRunningButton", "wait 3");
            Assert.True(File.Exists(Path.Combine(Environment.GetEnvironmentVariable("PXW_DATA"), "games", game.Id + ".gam")));
            Assert.Equal(("Back", null), (Text("BackButton"), Text("PlayButton")));
        }
    }
}
