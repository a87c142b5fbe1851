// Stand-in for the Promises plug-in (namespace Promises): a promise without a value that a
// Deferred resolves once; Done callbacks run when it resolves, or at once if it already has.
using System;
using System.Collections.Generic;

namespace Promises
{
    public class Promise
    {
        private readonly object gate = new object();
        private readonly List<Action> doneCallbacks = new List<Action>();
        private bool resolved;

        public Promise Done(Action callback)
        {
            lock (gate)
            {
                if (!resolved)
                {
                    doneCallbacks.Add(callback);
                    return this;
                }
            }
            callback();
            return this;
        }

        /// <summary>Settles the promise; later calls are ignored.</summary>
        internal void Resolve()
        {
            Action[] callbacks;
            lock (gate)
            {
                if (resolved)
                {
                    return;
                }
                resolved = true;
                callbacks = doneCallbacks.ToArray();
                doneCallbacks.Clear();
            }
            foreach (Action callback in callbacks)
            {
                callback();
            }
        }
    }
}
