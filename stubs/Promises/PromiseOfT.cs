// Stand-in for the Promises plug-in (namespace Promises): a promise carrying a T that a Deferred<T>
// resolves or rejects once. Done callbacks get the resolved value, Fail callbacks the rejection
// value, Always callbacks run either way; callbacks run in the order they were added, and one added
// after the promise settled runs at once.
using System;
using System.Collections.Generic;

namespace Promises
{
    public class Promise<T>
    {
        private enum State
        {
            Pending,
            Resolved,
            Rejected
        }

        private enum Kind
        {
            Done,
            Fail,
            Always
        }

        private readonly object gate = new object();
        private readonly List<KeyValuePair<Kind, Action<T>>> callbacks = new List<KeyValuePair<Kind, Action<T>>>();
        private State state = State.Pending;
        private T value;

        public Promise<T> Done(Action<T> callback)
        {
            return Add(Kind.Done, callback);
        }

        public Promise<T> Fail(Action<T> callback)
        {
            return Add(Kind.Fail, callback);
        }

        public Promise<T> Fail(Action callback)
        {
            return Add(Kind.Fail, v => callback());
        }

        public Promise<T> Always(Action callback)
        {
            return Add(Kind.Always, v => callback());
        }

        /// <summary>Settles the promise as resolved with the value; ignored once settled.</summary>
        internal void Resolve(T result)
        {
            Settle(State.Resolved, result);
        }

        /// <summary>Settles the promise as rejected with the value; ignored once settled.</summary>
        internal void Reject(T reason)
        {
            Settle(State.Rejected, reason);
        }

        private Promise<T> Add(Kind kind, Action<T> callback)
        {
            lock (gate)
            {
                if (state == State.Pending)
                {
                    callbacks.Add(new KeyValuePair<Kind, Action<T>>(kind, callback));
                    return this;
                }
            }
            if (Matches(kind, state))
            {
                callback(value);
            }
            return this;
        }

        private void Settle(State newState, T result)
        {
            KeyValuePair<Kind, Action<T>>[] pending;
            lock (gate)
            {
                if (state != State.Pending)
                {
                    return;
                }
                value = result;
                state = newState;
                pending = callbacks.ToArray();
                callbacks.Clear();
            }
            foreach (KeyValuePair<Kind, Action<T>> entry in pending)
            {
                if (Matches(entry.Key, newState))
                {
                    entry.Value(result);
                }
            }
        }

        private static bool Matches(Kind kind, State settled)
        {
            return kind == Kind.Always
                || (kind == Kind.Done && settled == State.Resolved)
                || (kind == Kind.Fail && settled == State.Rejected);
        }
    }
}
