// Stand-in for the Unity engine: MonoBehaviour, the base of the game's scripts, with coroutines.
// The host loop (Host/Scene.cs, Host/HostLoop.cs) sends the messages (Awake, OnEnable, Start,
// Update, ...) and advances the coroutines once a frame.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Runs the routine up to its first yield now; the host runs the rest on later frames.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Scene.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var coroutine in Scene.coroutines)
            {
                if (coroutine.owner == this && coroutine.root == routine)
                {
                    coroutine.finished = true;
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.finished = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    // Yielded from a coroutine: it goes on once this much game time has passed.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // A running coroutine. Yielding null waits a frame, a WaitForSeconds waits game time, an
    // IEnumerator runs as a nested routine and a Coroutine waits for that coroutine to end.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        private readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        private float resumeTime = float.MinValue;
        private Coroutine waitingFor;
        internal bool finished;
        // The frame on which the routine last ran, so that it runs at most once a frame.
        internal int lastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        // True when the coroutine may run on this frame.
        internal bool Ready
        {
            get { return !finished && Time.time >= resumeTime && (waitingFor == null || waitingFor.finished); }
        }

        // Runs the routine to its next yield.
        internal void Step()
        {
            lastFrame = Scene.frameCount;
            waitingFor = null;
            resumeTime = float.MinValue;
            while (!finished)
            {
                if (stack.Count == 0)
                {
                    finished = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    finished = true;
                    Debug.LogException(e);
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                if (current is WaitForSeconds)
                {
                    resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                }
                else if (current is Coroutine)
                {
                    waitingFor = (Coroutine)current;
                }
                return;
            }
        }
    }
}
