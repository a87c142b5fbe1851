extern alias server;
using System;
using System.Linq;
using Xunit;
using static PXW.Tests.Client.ClientScene;
using static PXW.Tests.Online.OnlineScene;
using ServerStore = server::PXW.GameServer.Store;

namespace PXW.Tests.Online
{
    /// <summary>
    /// The profile, the small profile with its rank, and friends, against the game server stand-in.
    /// </summary>
    public class ProfileTests
    {
        [Fact]
        public void AfterAWonGameTheProfileShowsTheMovedStatistics()
        {
            using var online = new OnlineScene().WithGame();
            var game = ServerStore.Games[online.GameId];
            (game.Players[game.PlayerOneID].TimeIndex, game.Players[online.OtherId].TimeIndex) = (52, 53);
            online.Open();
            Run("drag AdvanceToken AdvanceTarget");
            UntilOnline(() => Text("EndMenuButton") != null);
            Run("press EndMenuButton", "wait 2", "press ProfileButton");
            UntilOnline(() => Text("WonMatches") == "1");
            Assert.Equal(("1016", "1", "0", "1", "1016"), (Text("ELOText"), Text("GamesWonText"), Text("GamesLostText"), Text("GamesPlayedText"), Text("HighestELO")));
        }

        [Fact]
        public void TheSmallProfileOfAUserTheServerDoesNotKnowShowsTheError()
        {
            using var online = new OnlineScene();
            var stranger = Guid.NewGuid();
            online.GameId = ServerStore.NewGame(garvoVoIdentityManager.Instance.garvoVoId, stranger, 24);
            online.Open();
            Run("press HUD2Picture");
            UntilOnline(() => Text("Loading") != null);
            Assert.Equal("An error occured", Text("Loading"));
            Assert.False(ServerStore.Users.ContainsKey(stranger));
        }
    }
}
