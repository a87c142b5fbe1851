/*
 * Drives the client scene end to end against a game server started locally, with the opponent as a
 * plain SignalR hub connection. The tests cover sign-in, notifications, the games list, moves,
 * chat, the end of a game, running out of time and surrender. Each test builds an OnlineScene,
 * usually with a game in which the client is player one against the other connection. It then
 * issues scene commands through Run and waits with UntilOnline until the UI or the server's Store
 * shows the expected state. UntilOnline gives up after 100 rounds without failing, so the
 * assertions after each wait decide the outcome. The waits treat a null Text as an element not yet
 * shown.
 */
extern alias server;
using System;
using System.Linq;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.Logic.PXW.Messages.Messages;
using garvoVo.Logic.PXW.Messages.Signals;
using UnityEngine;
using Xunit;
using static PXW.Tests.Client.ClientScene;
using static PXW.Tests.Online.OnlineScene;
using ServerStore = server::PXW.GameServer.Store;

namespace PXW.Tests.Online
{
    /// <summary>
    /// The online jobs: the example's scene against the game server stand-in, the other player a
    /// plain SignalR connection.
    /// </summary>
    public class OnlineGameTests
    {
        [Fact]
        public void TheDeviceSignsInAndKeepsItsUserIdAcrossARestart()
        {
            // The using declaration disposes the other connection and stops the server when the
            // test ends.
            using var online = new OnlineScene();
            var id = garvoVoIdentityManager.Instance.garvoVoId;
            // The user ID is read after the first sign-in. Reset and Build then restart the scene,
            // which must sign in again and come back with that same ID.
            HostLoop.Reset();
            PXWScene.Build();
            Run("wait 3", "press ContinueButton", "wait 2", "press RunningButton");
            UntilOnline(() => AccountInformationHolder.Instance.Id != Guid.Empty);
            Assert.Equal(id, AccountInformationHolder.Instance.Id);
        }

        [Fact]
        public void ATappedNotificationThatStartsTheProgramOpensItsGame()
        {
            using var online = new OnlineScene().WithGame();
            HostLoop.Reset();
            PXWScene.Build();
            // The game ID arrives as if the program had been started from a tapped notification;
            // that game must open with no Loading text left.
            Run("notification " + online.GameId);
            UntilOnline(() => Text("AdvanceTarget") != null);
            Assert.Equal((online.GameId, null), (Game?.Id, Text("Loading")));
        }

        [Fact]
        public void TheListShowsTheGameAndItsInvitation()
        {
            using var online = new OnlineScene().WithGame();
            Run("press RunningButton");
            UntilOnline(() => Text("TimeLeft") != null);
            Assert.Equal("pxw game " + online.GameId + " created", Text("Invitation"));
            Assert.Equal((online.OtherId.ToString(), "Async", "Waiting for Action"), (Text("Opponent"), Text("GameType"), Text("Turn")));
            // WithGame defaults to 24 hours, so the time left shown starts with 23:59.
            Assert.StartsWith("23:59:", Text("TimeLeft"));
        }

        [Fact]
        public void OpeningTheInvitationShowsTheGameAsTheServerHoldsIt()
        {
            using var online = new OnlineScene().WithGame();
            Run("press RunningButton");
            UntilOnline(() => Text("OpenInvitation") != null);
            Run("press OpenInvitation");
            UntilOnline(() => Text("AdvanceTarget") != null);
            Assert.Equal(online.GameId, Game.Id);
            // The client's patch circle must match the order stored on the server.
            Assert.Equal(ServerStore.Games[online.GameId].PiecesLeft, Game.PiecesLeft);
        }

        [Fact]
        public void MovesGoBothWaysAndAMoveOutOfTurnIsRefused()
        {
            using var online = new OnlineScene().WithGame().Open();
            Run("drag AdvanceToken AdvanceTarget");
            UntilOnline(() => online.Pushed.Count > 0);
            // Advancing pushes a RequestAdvanceAndEarnMessage to the other player, which makes it
            // the other player's turn.
            Assert.Equal(typeof(RequestAdvanceAndEarnMessage).FullName, online.Pushed.Single().Item1);

            // A command sent with the client's ID out of turn is refused. Call blocks on Result,
            // so the refusal surfaces wrapped in an AggregateException.
            Assert.Throws<AggregateException>(() => online.Call<GameCommandReplySignal>("AdvanceAndEarn", new AdvanceAndEarnSignal(Game.PlayerOneID) { GameId = online.GameId }));
            online.Call<GameCommandReplySignal>("AdvanceAndEarn", new AdvanceAndEarnSignal(online.OtherId) { GameId = online.GameId });
            // The other player's advance must reach the client's HUD, which shows 7 buttons at
            // time index 2.
            UntilOnline(() => Text("HUD2Buttons") == "7");
            Assert.Equal((2, 7), (P2.TimeIndex, P2.Buttons));
            Assert.Equal(P2.Buttons.ToString(), Text("HUD2Buttons"));
        }
    
        /// <summary>A second game on the user's turn, then the first game of the list opened: (opened, the other).</summary>
        private static (Guid First, Guid Next) TwoGamesOnTheUsersTurnOneOpen(OnlineScene online)
        {
            // In the second game the other player is player one, with 24 hours; the other player's
            // advance makes it the client's turn there too.
            var second = ServerStore.NewGame(online.OtherId, garvoVoIdentityManager.Instance.garvoVoId, 24);
            online.Call<GameCommandReplySignal>("AdvanceAndEarn", new AdvanceAndEarnSignal(online.OtherId) { GameId = second });
            online.Open();
            // The list may open either game, so First is whichever one opened and Next is the
            // other.
            return (Game.Id, new[] { online.GameId, second }.Single(id => id != Game.Id));
        }

        [Fact]
        public void NextGameGoesToTheOtherGameWhereItIsTheUsersTurn()
        {
            using var online = new OnlineScene().WithGame();
            var (first, next) = TwoGamesOnTheUsersTurnOneOpen(online);
            UntilOnline(() => Text("NextGameName") != null);
            Assert.Equal(online.OtherId.ToString(), Text("NextGameName"));
            Run("press NextGame");
            UntilOnline(() => Game.Id != first && Text("AdvanceTarget") != null);
            Assert.Equal(next, Game.Id);
        }
    
        [Fact]
        public void NextGameFromAGameTheOtherPlayerGaveUpArchivesItWithoutAnError()
        {
            using var online = new OnlineScene().WithGame();
            var (first, next) = TwoGamesOnTheUsersTurnOneOpen(online);
            var me = garvoVoIdentityManager.Instance.garvoVoId;
            // The other player gives up the game that is open on screen.
            online.Call<GameCommandReplySignal>("Surrender", new GuidSignal(first));
            UntilOnline(() => Text("Result") != null && Text("NextGameName") != null);

            var log = new System.IO.StringWriter();
            var error = Console.Error;
            // Standard error is captured while moving to the next game, so that the test can check
            // no exception text was written. It is restored in finally even if the wait throws.
            Console.SetError(log);
            try
            {
                Run("press NextGame");
                UntilOnline(() => Game?.Id == next && Text("AdvanceTarget") != null && ServerStore.Archived.Contains((me, first)));
            }
            finally { Console.SetError(error); }
            Assert.Equal(next, Game.Id);
            Assert.Contains((me, first), ServerStore.Archived);
            Assert.DoesNotContain("Exception", log.ToString());
        }

        [Fact]
        public void TheChatShowsItsHistorySendsALineAndShowsTheOthersLineAsItArrives()
        {
            using var online = new OnlineScene().WithGame();
            // A line sent before the game is opened must appear as chat history.
            online.Call<BoolSignal>("SendChatMessageForGame", new ChatSignal { GameId = online.GameId, Message = "hello" });
            online.Open();
            UntilOnline(() => Text("ChatText") != null);
            // Each line is shown as "name: message " with a trailing space, and lines are joined
            // with nothing between them.
            Assert.Equal(online.OtherId + ": hello ", Text("ChatText"));

            // The chat is opened, a line is typed and sent, and then the chat is closed before the
            // other player's reply arrives.
            Run("press ChatButton", "type ChatInput good luck", "press SendChat", "press ChatButton");
            UntilOnline(() => online.Pushed.Count > 0);
            Assert.Contains("good luck", online.Pushed.Single().Item2);
            online.Call<BoolSignal>("SendChatMessageForGame", new ChatSignal { GameId = online.GameId, Message = "thanks" });
            UntilOnline(() => Text("ChatText").EndsWith("thanks "));
            Assert.Equal(online.OtherId + ": hello " + P1.Name + ": good luck " + online.OtherId + ": thanks ", Text("ChatText"));
            // After that reply, the new-message image must be active.
            Assert.True(GameChatManager.Instance.AvailableCharMessageImage.gameObject.activeSelf);
        }
    
        [Fact]
        public void AGamePlayedToItsEndShowsTheResultKeepsTheStatisticsAndIsArchivedOnLeaving()
        {
            using var online = new OnlineScene().WithGame();
            var game = ServerStore.Games[online.GameId];
            (game.Players[game.PlayerOneID].TimeIndex, game.Players[online.OtherId].TimeIndex) = (52, 53);
            online.Open();
            Run("drag AdvanceToken AdvanceTarget");
            UntilOnline(() => Text("Ratings") != null);

            // A board with no patches has 81 holes at -2 each. That matches the stored HoleScore
            // of -162, from which both scores here are derived.
            Assert.Equal(("Winner: " + P1.Name, "-156", "-157"), (Text("WinnerName"), Text("PlayerOneScore"), Text("PlayerTwoScore")));
            // Both ratings start at 1000 and move by 16, up for the winner and down for the loser.
            Assert.Equal(P1.Name + ": 1000 -> 1016 (+16) " + online.OtherId + ": 1000 -> 984 (-16)", Text("Ratings"));
            Assert.Equal((1, 1, -162), (ServerStore.Users[P1.Id].WonMatches, ServerStore.Users[online.OtherId].LostMatches, ServerStore.Users[P1.Id].HoleScore));
            Assert.Contains(typeof(NotifyGameEnded).FullName, online.Pushed.Select(p => p.Item1));
            var me = P1.Id;
            Run("press EndRunningButton");
            // Leaving the ended game must add (user, game) to the server's archive.
            UntilOnline(() => ServerStore.Archived.Contains((me, online.GameId)));
            Assert.Contains((me, online.GameId), ServerStore.Archived);
        }

        [Fact]
        public void WhenTheOtherPlayerRunsOutOfTimeVictoryIsClaimed()
        {
            using var online = new OnlineScene().WithGame();
            // GameId is replaced by a zero-hour game in which the other player is player one, so
            // the other player is out of time at once.
            online.GameId = ServerStore.NewGame(online.OtherId, garvoVoIdentityManager.Instance.garvoVoId, 0);
            Run("press RunningButton");
            UntilOnline(() => Text("TimeLeft") == "Out of Time");
            Run("press OpenGame 2");
            UntilOnline(() => Text("VictoryButton") != null);
            Assert.Equal("Out of Time", Text("Timer"));
            Run("press VictoryButton");
            UntilOnline(() => Text("Result") != null && online.Pushed.Count > 0);
            Assert.Equal(("Out of Time", "Winner: " + P2.Name), (Text("Result"), Text("WinnerName")));
            // Claiming victory makes the client the winner stored on the server.
            Assert.Equal(P2.Id, ServerStore.Games[online.GameId].MetaGameInfos.WinnerId);
        }

        [Fact]
        public void SurrenderEndsTheGameFromTheListAndWhenTheOtherPlayerGivesUp()
        {
            using var online = new OnlineScene().WithGame();
            var second = ServerStore.NewGame(online.OtherId, garvoVoIdentityManager.Instance.garvoVoId, 24);
            Run("press RunningButton");
            UntilOnline(() => Text("SurrenderGame") != null);
            // The second entry of the list is surrendered and confirmed, and the other player
            // becomes its winner on the server.
            Run("press SurrenderGame 2", "press YesButton");
            UntilOnline(() => ServerStore.Games[second].MetaGameInfos.GameEnded);
            Assert.Equal(online.OtherId, ServerStore.Games[second].MetaGameInfos.WinnerId);

            online.Open();
            // The other player then surrenders the open game, and the client must see itself named
            // as the winner.
            online.Call<GameCommandReplySignal>("Surrender", new GuidSignal(online.GameId));
            UntilOnline(() => Text("Result") != null);
            Assert.Equal(("Surrender", "Winner: " + P1.Name), (Text("Result"), Text("WinnerName")));
        }
    }
}
