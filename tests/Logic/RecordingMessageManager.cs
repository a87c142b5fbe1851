/*
 * Records each call made on the message manager interface, and turns requests and computer-player
 * prompts into game logic run through one queue. Create builds a DispatchProxy for
 * IPXWMessageManager, so every interface call lands in Invoke. Invoke appends the call to Calls
 * and, by method name, queues a GameLogicController call or an AI's move. Run drains the queue
 * only in its outermost caller, so a call made from inside a queued action runs after the current
 * one finishes instead of nesting. Game must be set before any request arrives, because the queued
 * actions read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using garvoVo.Logic.PXW.AI;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;

namespace PXW.Tests.Logic
{
    /// <summary>
    /// A message manager for the rules tests: it records every call and, for computer players,
    /// carries out their requests one after another as the client's command queue does.
    /// </summary>
    public class RecordingMessageManager : DispatchProxy
    {
        /// <summary>
        /// Holds the name and arguments of each call in arrival order; Names and Last read from
        /// this list.
        /// </summary>
        public readonly List<(string Name, object[] Args)> Calls = new List<(string, object[])>();
        public PXWGame Game;
        /// <summary>
        /// Only players with an entry here have their DisplayPlayerTurn and InteractionPlacePiece
        /// prompts acted on; prompts for other players are just recorded.
        /// </summary>
        public Dictionary<Guid, IpxwAI> AIs = new Dictionary<Guid, IpxwAI>();
        private readonly Queue<Action> queue = new Queue<Action>();
        private bool running;

        public static (IPXWMessageManager Manager, RecordingMessageManager Recorder) Create(PXWGame game = null)
        {
            var manager = Create<IPXWMessageManager, RecordingMessageManager>();
            // The proxy object is an instance of this class, so the cast through object reaches
            // the recorder behind the interface.
            var recorder = (RecordingMessageManager) (object) manager;
            recorder.Game = game;
            return (manager, recorder);
        }

        public IPXWMessageManager Manager => (IPXWMessageManager) (object) this;

        public string[] Names => Calls.Select(c => c.Name).ToArray();

        /// <summary>
        /// LINQ's Last throws if no call of that name was recorded.
        /// </summary>
        public object[] Last(string name) => Calls.Last(c => c.Name == name).Args;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            Calls.Add((method.Name, args));
            switch (method.Name)
            {
                case "RequestBuyPiece":
                    Run(() => GameLogicController.BuyPiece(Game, (Guid) args[0], (int) args[1], Manager));
                    break;
                case "RequestPlacePiece":
                    Run(() => GameLogicController.PlacePiece(Game, (Guid) args[0], (int) args[1], (int) args[2], (bool) args[3], (Coordinate) args[4], Manager, null));
                    break;
                case "RequestAdvanceAndEarn":
                    Run(() => GameLogicController.AdvanceAndEarn(Game, (Guid) args[0], Manager, null));
                    break;
                case "DisplayPlayerTurn":
                    if (AIs.TryGetValue((Guid) args[0], out var ai))
                        Run(() => ai.DoPlayerTurn(Game, Game.Players[(Guid) args[0]], Manager));
                    break;
                case "InteractionPlacePiece":
                    if (AIs.TryGetValue((Guid) args[0], out var placer))
                        Run(() => placer.DoPlacePiece(Game, Game.Players[(Guid) args[0]], Manager));
                    break;
            }
            return null;
        }

        private void Run(Action action)
        {
            queue.Enqueue(action);
            // While the outer loop drains, a re-entrant call only enqueues its action, so the
            // actions run one after another in request order.
            if (running) return;
            running = true;
            try
            {
                while (queue.Count > 0) queue.Dequeue()();
            }
            finally
            {
                // This is reset in finally, so an action that throws does not leave later calls
                // only enqueuing; any actions still queued run on the next Run.
                running = false;
            }
        }
    }
}
