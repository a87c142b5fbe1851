// Stand-in for Steamworks.NET (namespace Steamworks): Callback<T>.Create registers a handler for
// the Steam client stand-in's answers of type T. Answers are queued and handed out on a later
// frame by CallbackDispatcher.RunCallbacks, which SteamManager's Update calls. A handler whose
// target is a destroyed Unity object is dropped.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T>
    {
        private static readonly List<Callback<T>> registered = new List<Callback<T>>();

        private readonly Action<T> func;

        private Callback(Action<T> func)
        {
            this.func = func;
        }

        public static Callback<T> Create(Action<T> func)
        {
            var callback = new Callback<T>(func);
            registered.Add(callback);
            return callback;
        }

        /// <summary>Hands the data to every registered handler whose target still exists.</summary>
        internal static void Dispatch(T data)
        {
            registered.RemoveAll(callback => IsDestroyed(callback.func.Target));
            foreach (Callback<T> callback in registered.ToArray())
            {
                callback.func(data);
            }
        }

        private static bool IsDestroyed(object target)
        {
            // A destroyed Unity object compares equal to null, as in Unity.
            UnityEngine.Object unityObject = target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }
    }

    /// <summary>The queue of answers waiting for the next RunCallbacks.</summary>
    internal static class CallbackDispatcher
    {
        private static readonly Queue<Action> queued = new Queue<Action>();

        /// <summary>Queues data for the registered Callback&lt;T&gt; handlers.</summary>
        internal static void Post<T>(T data)
        {
            Enqueue(() => Callback<T>.Dispatch(data));
        }

        internal static void Enqueue(Action answer)
        {
            queued.Enqueue(answer);
        }

        /// <summary>Runs the answers queued before this call; ones queued meanwhile wait.</summary>
        internal static void RunCallbacks()
        {
            int count = queued.Count;
            for (int i = 0; i < count; i++)
            {
                queued.Dequeue()();
            }
        }
    }
}
