using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using _GarvoVoLibs;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using garvoVo.Logic.Base.garvoVoMessaging;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps the SignalR connection to the game server's hub: connects in the background and again
/// whenever the connection is lost, sends the hub calls, and hands replies and pushed messages
/// to the scripts on the main thread (Update). A call made while the first attempt to connect is
/// under way waits for it; otherwise, while it is not connected, IsOnline is false and every call
/// fails at once, so local games need no server.
/// </summary>
public class SRManager : zfMonoBehaviourSingleton<SRManager>
{
    /// <summary>
    /// The game server's address; the PlayerPrefs setting "ServerUrl" overrides it.
    /// </summary>
    public string ServerUrl = "http://localhost:5000/";

    private const int RetryMilliseconds = 2000;

    // Work from SignalR's threads, run by Update.
    private readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
    private readonly CancellationTokenSource stopping = new CancellationTokenSource();
    private HubConnection connection;
    private Assembly gameAssembly;
    private bool online;
    // Calls made while the first attempt to connect is under way (null before and after it).
    private List<Action> waiting;

    public bool IsOnline
    {
        get { return online; }
    }

    /// <summary>
    /// The hub handed to SetConnection, whose connection every call uses.
    /// </summary>
    public IGameHubBase GameHub { get; private set; }

    /// <summary>
    /// Connects to the game's hub. Pushed messages are read as the type named by their
    /// MessageType, looked up in the game's assembly and then in the base logic's.
    /// </summary>
    public void SetConnection(Assembly gameAssembly, string prefix, IGameHubBase gameHub)
    {
        this.gameAssembly = gameAssembly;
        GameHub = gameHub;
        waiting = new List<Action>();

        string url = PlayerPrefs.GetString("ServerUrl", ServerUrl).TrimEnd('/') + "/" + gameHub.HubName + "?game=" + prefix;
        connection = new HubConnectionBuilder()
            .WithUrl(url)
            .AddNewtonsoftJsonProtocol(options => options.PayloadSerializerSettings = JsonHelper.Settings)
            .Build();
        connection.On<string, string>("Message", (messageType, json) => mainThread.Enqueue(() => Receive(messageType, json)));
        connection.Closed += error =>
        {
            mainThread.Enqueue(() => online = false);
            return Task.CompletedTask;
        };

        HubConnection hub = connection;
        CancellationToken token = stopping.Token;
        Task.Run(() => KeepConnected(hub, token));
    }

    /// <summary>
    /// Calls the hub method with the signal; done gets the reply read as replyType (null when
    /// withoutReply), failed the reason. Both are called on the main thread.
    /// </summary>
    public void Invoke(string method, Type replyType, object signal, bool withoutReply, Action<object> done, Action<Exception> failed)
    {
        if (!online && waiting != null)
        {
            waiting.Add(() => Invoke(method, replyType, signal, withoutReply, done, failed));
            return;
        }
        if (!online)
        {
            failed(new InvalidOperationException("not connected to the game server"));
            return;
        }

        Task<object> call;
        if (withoutReply)
        {
            call = connection.SendCoreAsync(method, new[] { signal }).ContinueWith(sent =>
            {
                sent.GetAwaiter().GetResult();
                return (object) null;
            });
        }
        else
        {
            call = connection.InvokeCoreAsync(method, replyType, new[] { signal });
        }

        call.ContinueWith(finished => mainThread.Enqueue(() =>
        {
            if (finished.IsCompletedSuccessfully)
            {
                done(finished.Result);
            }
            else
            {
                failed(finished.Exception != null ? finished.Exception.GetBaseException() : new TaskCanceledException());
            }
        }));
    }

    private void Update()
    {
        Action action;
        while (mainThread.TryDequeue(out action))
        {
            action();
        }
    }

    private void OnApplicationQuit()
    {
        stopping.Cancel();
    }

    private void OnDestroy()
    {
        stopping.Cancel();
    }

    /// <summary>
    /// Starts the connection whenever it is down, until the manager goes away.
    /// </summary>
    private async Task KeepConnected(HubConnection hub, CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            if (hub.State == HubConnectionState.Disconnected)
            {
                try
                {
                    await hub.StartAsync(token);
                    mainThread.Enqueue(Connected);
                }
                catch (Exception)
                {
                    // The server cannot be reached (or we are stopping): stay offline and try
                    // again.
                }
                mainThread.Enqueue(EndFirstAttempt);
            }
            try
            {
                await Task.Delay(RetryMilliseconds, token);
            }
            catch (TaskCanceledException)
            {
            }
        }
        await hub.DisposeAsync();
    }

    private void Connected()
    {
        online = true;
        // Sent before any later call on this connection, so the server knows whose calls follow.
        garvoVoIdentityManager.Instance.RegisterOrLogin();
    }

    /// <summary>
    /// Sends the calls that waited for the first attempt (after Connected's sign-in), or fails them.
    /// </summary>
    private void EndFirstAttempt()
    {
        List<Action> calls = waiting;
        waiting = null;
        calls?.ForEach(call => call());
    }

    private void Receive(string messageType, string json)
    {
        Type type = gameAssembly.GetType(messageType) ?? typeof(garvoVoMessageBase).Assembly.GetType(messageType);
        if (type == null)
        {
            Db.LogError("SRManager: message of unknown type " + messageType);
            return;
        }
        var message = (garvoVoMessageBase) JsonConvert.DeserializeObject(json, type, JsonHelper.Settings);
        // A pushed message is another player's move: it is shown after the displays in progress.
        LPManager.Instance.Dispatch(message, false);
    }
}
