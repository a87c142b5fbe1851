/*
 * Drives the client scene with scripted presses and drags against the in-process game server, then
 * checks profile texts read off the screen. Each test builds an OnlineScene and, where needed,
 * seeds a game in the server's static Store, editing it before Open so the client loads the edited
 * state. UntilOnline polls a condition while the scene runs, and the waits rely on Text returning
 * null for elements not shown.
 */
extern alias server;
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.Profile;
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
            // WonMatches reading 1 shows the profile has loaded the new statistics, so the five
            // fields can then be compared at once.
            UntilOnline(() => Text("WonMatches") == "1");
            Assert.Equal(("1016", "1", "0", "1", "1016"), (Text("ELOText"), Text("GamesWonText"), Text("GamesLostText"), Text("GamesPlayedText"), Text("HighestELO")));
        }

        [Fact]
        public void TheSmallProfileShowsRankAndStatisticsAndAcceptingAFriendHidesTheButtons()
        {
            using var online = new OnlineScene().WithGame().Open();
            var rating = ServerStore.Users[online.OtherId].CurrentELOScore;
            // The rank is the count of users with a strictly higher rating, so equal ratings share
            // a rank; with two users above, the element is named Rank2.
            var rank = ServerStore.Users.Values.Count(user => user.CurrentELOScore > rating);
            Run("press HUD2Picture");
            // Waits for both the statistics and the rank element named after the computed number
            // before comparing.
            UntilOnline(() => Text("ProfileELOText") != null && Text("Rank" + rank) != null);
            Assert.Equal(("Add friend", "rank " + rank, "0"), (Text("FriendButton"), Text("Rank" + rank), Text("ProfileGamesPlayedText")));

            // A server call adds P1 as a friend, so reopening the small profile must offer
            // AcceptFriendButton in place of FriendButton.
            online.Call<BoolSignal>("AddFriend", new GuidSignal(P1.Id));
            Run("press HUD2Picture");
            UntilOnline(() => Text("AcceptFriendButton") != null);
            Assert.Null(Text("FriendButton"));
            Run("press AcceptFriendButton");
            // The ordered pair in the server's friend set confirms the acceptance before the
            // profile is reopened.
            UntilOnline(() => ServerStore.Friends.Contains((P1.Id, online.OtherId)));
            Run("press HUD2Picture");
            var frames = 0;
            // No element appears when both buttons are hidden, so this wait only lets the
            // condition be polled six times to give the reopened profile time to render.
            UntilOnline(() => ++frames > 5);
            Assert.Equal((null, null), (Text("FriendButton"), Text("AcceptFriendButton")));
            // The server's friend list for the other user must mark P1's entry as accepted.
            Assert.True(online.Call<Dictionary<Guid, FriendInfo>>("Friends", new GuidSignal(online.OtherId))[P1.Id].AcceptedSelf);
        }

        [Fact]
        public void TheSmallProfileOfAUserTheServerDoesNotKnowShowsTheError()
        {
            using var online = new OnlineScene();
            var stranger = Guid.NewGuid();
            // The second player is a fresh Guid never registered, so the small profile request for
            // it fails.
            online.GameId = ServerStore.NewGame(garvoVoIdentityManager.Instance.garvoVoId, stranger, 24);
            online.Open();
            Run("press HUD2Picture");
            UntilOnline(() => Text("Loading") != null);
            Assert.Equal("An error occured", Text("Loading"));
            // The failed lookup must not register the unknown user on the server.
            Assert.False(ServerStore.Users.ContainsKey(stranger));
        }
    }
}
