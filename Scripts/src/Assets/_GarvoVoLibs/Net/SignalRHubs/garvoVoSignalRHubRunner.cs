using System;
using _GarvoVoLibs;
using Promises;

namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    /// <summary>
    /// Runs one hub method on the server through SRManager's connection and hands the reply back
    /// as a promise, settled on the main thread. While the client is offline the promise is
    /// rejected at once.
    /// </summary>
    public static class garvoVoSignalRHubRunner
    {
        /// <summary>
        /// Calls hub.method(signal). With fireAndForget the server's reply is not awaited: the
        /// promise resolves with default(TReply) once the call is sent. A failed call is logged
        /// with its messageId unless silent is set; the promise is rejected either way.
        /// </summary>
        public static Promise<TReply> Execute<TReply, TSignal>(IGameHubBase hub, string method, TSignal signal, Guid messageId, bool fireAndForget, bool silent)
        {
            var reply = new Deferred<TReply>();
            SRManager.Instance.Invoke(method, typeof(TReply), signal, fireAndForget,
                result => reply.Resolve((TReply) result),
                error =>
                {
                    if (!silent)
                    {
                        Db.LogError(hub.HubName + "." + method + " (" + messageId + ") failed: " + error.Message);
                    }
                    reply.Reject();
                });
            return reply.Promise();
        }
    }
}
