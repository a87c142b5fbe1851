extern alias server;
using System;
using System.Collections.Concurrent;
using System.Threading;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using static PXW.Tests.Client.ClientScene;
using GameServer = server::PXW.GameServer;

namespace PXW.Tests.Online
{
    /// <summary>
    /// The game server stand-in on a free port, the example's scene signed in to it as one player
    /// and a plain SignalR connection as the other.
    /// </summary>
    public sealed class OnlineScene : IDisposable
    {
        public readonly Microsoft.AspNetCore.Builder.WebApplication Server = GameServer.Program.Start("--ServerUrl=http://127.0.0.1:0/");
        public readonly string Url;
        public HubConnection Other;
        public Guid OtherId;
        public Guid GameId;
        // The messages pushed to the other player: (type, json).
        public readonly ConcurrentQueue<(string, string)> Pushed = new ConcurrentQueue<(string, string)>();

        public OnlineScene()
        {
            Url = GameServer.Program.Address(Server) + "/";
            Start(Url);
            Run("wait 3", "press ContinueButton", "wait 2");
            UntilOnline(() => SRManager.Instance.IsOnline && garvoVoIdentityManager.Instance.garvoVoId != Guid.Empty);
        }

        /// <summary>Signs the other player in and makes a game between the client (player one) and it.</summary>
        public OnlineScene WithGame(double hours = 24)
        {
            Other = Connect();
            Other.On<string, string>("Message", (type, json) => Pushed.Enqueue((type, json)));
            Other.StartAsync().Wait();
            OtherId = Call<GuidSignal>("RegisterOrLogin", new GuidSignal(Guid.Empty)).Guid;
            GameId = GameServer.Store.NewGame(garvoVoIdentityManager.Instance.garvoVoId, OtherId, hours);
            return this;
        }

        /// <summary>A plain SignalR connection to the server's hub, not yet started.</summary>
        public HubConnection Connect() => new HubConnectionBuilder().WithUrl(Url + "garvoVoGamePXWHub?game=pxw")
            .AddNewtonsoftJsonProtocol(options => options.PayloadSerializerSettings = JsonHelper.Settings).Build();

        public T Call<T>(string method, object signal) => Other.InvokeAsync<T>(method, signal).Result;

        /// <summary>Opens the game from the online games list.</summary>
        public OnlineScene Open()
        {
            Run("press RunningButton");
            UntilOnline(() => Text("OpenGame") != null);
            Run("press OpenGame");
            UntilOnline(() => Text("AdvanceTarget") != null || Game?.CurrentPlayer == OtherId && Text("HUD1Buttons") != null);
            return this;
        }

        /// <summary>Lets game and real time pass (replies come on the network's time) until the condition holds.</summary>
        public static void UntilOnline(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
            {
                HostLoop.Execute("wait 0.5");
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            Other?.DisposeAsync().AsTask().Wait();
            Server.StopAsync().Wait();
        }
    }
}
