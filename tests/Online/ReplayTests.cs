/*
 * Plays a whole online game on the server through two hub connections, then opens its replay in
 * the client to step once and to play on to the winner. The loop sends each move for whichever
 * player the server reports as current, so it stops only once the server marks the game ended. The
 * final checks compare the replayed buttons and position with the server's stored game.
 */
extern alias server;
using System.Threading.Tasks;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.Logic.PXW.Messages.Signals;
using garvoVo.Logic.PXW.Model;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static PXW.Tests.Client.ClientScene;
using static PXW.Tests.Online.OnlineScene;
using ServerStore = server::PXW.GameServer.Store;

namespace PXW.Tests.Online
{
    public class ReplayTests
    {
        [Fact]
        public async Task AnEndedGamesReplayStepsAndPlaysItsMovesToTheEnd()
        {
            using var online = new OnlineScene().WithGame();
            // The client's user plays through a second connection: both advance, bonus patches go on row 0.
            var me = online.Connect();
            await me.StartAsync();
            // Logging in with the client's identity makes the moves sent on this connection count
            // as the client's user.
            await me.InvokeAsync<GuidSignal>("RegisterOrLogin", new GuidSignal(garvoVoIdentityManager.Instance.garvoVoId));
            var game = ServerStore.Games[online.GameId];
            while (!game.MetaGameInfos.GameEnded)
            {
                var player = game.CurrentPlayer;
                // The other user's moves use its own connection; every other move goes through me.
                var hub = player == online.OtherId ? online.Other : me;
                // A piece id of 1000 or more is placed at X = id − 1000, e.g. piece 1003 goes to
                // (3, 0); any other turn is an advance.
                if (game.PieceToPlace >= 1000) await hub.InvokeAsync<GameCommandReplySignal>("PlacePiece", new PlacePieceSignal(player, game.PieceToPlace, 0, false, new Coordinate { X = game.PieceToPlace - 1000, Y = 0 }) { GameId = online.GameId });
                else await hub.InvokeAsync<GameCommandReplySignal>("AdvanceAndEarn", new AdvanceAndEarnSignal(player) { GameId = online.GameId });
            }

            Run("press RunningButton");
            UntilOnline(() => Text("ReplayGame") != null);
            Run("press ReplayGame");
            UntilOnline(() => Text("ReplayButton") != null);
            Run("press ReplayButton", "press ReplayStep", "wait 10");
            // One step from the start has moved only player one, by one space.
            Assert.Equal((1, 0), (P1.TimeIndex, P2.TimeIndex));
            Run("press ReplayPlay");
            // Until is retried up to ten times, since playing the whole replay may take longer
            // than a single wait.
            for (var i = 0; i < 10 && Text("WinnerName") == null; i++) Until(() => Text("WinnerName") != null);
            Assert.Equal("Winner: " + game.Players[game.MetaGameInfos.WinnerId].Name, Text("WinnerName"));
            // The replayed buttons must equal the server's final values, with player two ending at
            // index 53.
            Assert.Equal((game.Players[game.PlayerOneID].Buttons, game.Players[game.PlayerTwoID].Buttons, 53), (P1.Buttons, P2.Buttons, P2.TimeIndex));
            // The extra connection is closed by hand, since the using only disposes the scene.
            await me.DisposeAsync();
        }
    }
}
