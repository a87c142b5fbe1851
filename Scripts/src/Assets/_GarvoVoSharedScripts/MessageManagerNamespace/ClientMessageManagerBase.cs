/*
 * Feeds the game's commands through three CommandQueues, which the subclass fills with TryDisplay,
 * TryRequest and TryInteraction from the listeners it registers in Awake. Awake ties the queues
 * together: interactions may start only while displays is idle (in a replay, also only after a
 * step was granted), and a drained displays queue restarts interactions. Requests run
 * independently of both. replayStep is shared by InteractionAdvanceReplay and the interactions'
 * gate, and EmptyQueues drops both the waiting commands and that flag.
 */
using System;
using System.Collections.Generic;
using _GarvoVoLibs;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using Assets.Scripts.Commands;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;

namespace _GarvoVoSharedScripts.MessageManagerNamespace
{
    /// <summary>
    /// The client's message manager: displays, requests and interactions each wait in a queue
    /// that runs one command at a time and starts the next when the command's promise settles.
    /// Interactions (moves of remote players) wait until no display is pending; in a replay, each
    /// also waits for InteractionAdvanceReplay.
    /// </summary>
    public abstract class ClientMessageManagerBase<TGame, TPlayer, TStatistics, TMessageManager> : zfMonoBehaviourSingleton<TMessageManager>
        where TMessageManager : ClientMessageManagerBase<TGame, TPlayer, TStatistics, TMessageManager>
        where TGame : IBaseGameBase
    {
        private readonly CommandQueue displays = new CommandQueue();
        private readonly CommandQueue requests = new CommandQueue();
        private readonly CommandQueue interactions = new CommandQueue();
        /// <summary>
        /// Set by InteractionAdvanceReplay and cleared by TakeReplayStep, so each grant lets at
        /// most one interaction through.
        /// </summary>
        private bool replayStep;

        protected override void Awake()
        {
            base.Awake();
            // displays.Idle is checked first, so a grant made while a display is pending is not
            // used up; it stays until Drained calls interactions.Run.
            interactions.CanRun = () => displays.Idle && (!InReplay() || TakeReplayStep());
            // When the last display settles, the interactions it held back get another try.
            displays.Drained = interactions.Run;
            SetSpecificGameReferences();
            RegisterListeners();
        }

        /// <summary>
        /// The game's rules, which start a local game; set with the other game references.
        /// </summary>
        public IGameLogicController<TGame, TPlayer, TStatistics> GameLogic { get; protected set; }

        protected abstract void SetSpecificGameReferences();

        protected abstract void RegisterListeners();

        public abstract IGameHubBase GetGameHub();

        protected void TryDisplay(ICommand command)
        {
            displays.Add(command);
        }

        protected void TryRequest(ICommand command)
        {
            requests.Add(command);
        }

        protected void TryInteraction(ICommand command)
        {
            interactions.Add(command);
        }

        public void EmptyQueues()
        {
            displays.Clear();
            requests.Clear();
            interactions.Clear();
            // A command already running is not stopped: it still settles and calls Run on an empty
            // queue. Resetting the flag keeps a grant made before the clear from releasing the
            // next interaction.
            replayStep = false;
        }

        public virtual void DisplayEndGameBecauseOfDueTime(int winnerIndex, Guid gameid, bool priority)
        {
        }

        /// <summary>
        /// Starts the client again from its first scene.
        /// </summary>
        public void RestartApp()
        {
            EmptyQueues();
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Lets the replay's next move run, now or once the displays in progress are done.
        /// </summary>
        public void InteractionAdvanceReplay()
        {
            replayStep = true;
            interactions.Run();
        }

        private bool InReplay()
        {
            // Without a current game this counts as no replay, so interactions then wait only on
            // displays.
            var current = GameHolderBase<TGame, TPlayer, TStatistics>.Instance.GetCurrentGameData();
            return current != null && current.Data.MetaGameInfos.GameType == GameType.Replay;
        }

        private bool TakeReplayStep()
        {
            // Example: one InteractionAdvanceReplay and two queued moves; the first passes and
            // clears the flag, the second finds it false and waits for the next call.
            var step = replayStep;
            replayStep = false;
            return step;
        }

        public void AddLocalGameForDebugging(IBaseGameBase game)
        {
            // Replaces any game with the same id; every player of the game counts as local and
            // none as AI.
            GameHolderBase<TGame, TPlayer, TStatistics>.Instance.Games[game.Id] = new GameData<TGame, TPlayer, TStatistics>
            {
                Data = (TGame) game,
                IsLocal = true,
                AiPlayers = new List<Guid>(),
                LocalPlayers = new List<Guid>(game.BasePlayersDict().Keys)
            };
        }

        private class CommandQueue
        {
            private readonly Queue<ICommand> queue = new Queue<ICommand>();
            private bool running;
            public Func<bool> CanRun = () => true;
            public Action Drained;

            public bool Idle
            {
                get { return !running && queue.Count == 0; }
            }

            public void Add(ICommand command)
            {
                queue.Enqueue(command);
                Run();
            }

            public void Clear()
            {
                queue.Clear();
            }

            /// <summary>
            /// Runs commands while they settle at once; one that settles later starts the next
            /// itself.
            /// </summary>
            public void Run()
            {
                // running blocks a nested Run, such as one from Add inside a command, from
                // starting a second command; the loop goes on only past commands that settle
                // synchronously.
                while (!running && queue.Count > 0 && CanRun())
                {
                    var command = queue.Dequeue();
                    running = true;
                    var settledAtOnce = false;
                    var waiting = false;
                    // If settled is called before waiting is set, it only marks settledAtOnce and
                    // the loop continues. If it is called later, it frees the queue and calls Run
                    // itself.
                    Action settled = () =>
                    {
                        if (!waiting)
                        {
                            settledAtOnce = true;
                            return;
                        }
                        running = false;
                        Run();
                    };
                    try
                    {
                        command.Execute()
                            .Done(e => settled())
                            .Fail(e =>
                            {
                                Db.LogError(command.GetType().Name + " failed: " + e);
                                settled();
                            });
                    }
                    catch (Exception e)
                    {
                        Db.LogError(command.GetType().Name + " failed: " + e);
                        // A command that throws, like one whose promise fails, is logged and
                        // treated as settled, so the queue moves on.
                        settledAtOnce = true;
                    }
                    if (!settledAtOnce)
                    {
                        waiting = true;
                        return;
                    }
                    running = false;
                }
                // Also fires on a call that ran nothing, as long as the queue is empty and nothing
                // runs.
                if (!running && queue.Count == 0 && Drained != null) Drained();
            }
        }
    }
}
