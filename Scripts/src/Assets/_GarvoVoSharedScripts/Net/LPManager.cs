using System;
using System.Collections.Generic;
using Assets._GarvoVoLibs.Net.Base;
using garvoVo.Logic.Base.garvoVoMessaging;

/// <summary>
/// Hands the messages that arrive from the server to the listeners registered for their type.
/// </summary>
public class LPManager : zfMonoBehaviourSingleton<LPManager>
{
    private readonly Dictionary<Type, List<Action<object, LPFeedEventArgs>>> listeners = new Dictionary<Type, List<Action<object, LPFeedEventArgs>>>();

    public void AddListener(Type messageType, Action<object, LPFeedEventArgs> handler)
    {
        List<Action<object, LPFeedEventArgs>> handlers;
        if (!listeners.TryGetValue(messageType, out handlers))
        {
            handlers = new List<Action<object, LPFeedEventArgs>>();
            listeners[messageType] = handlers;
        }
        handlers.Add(handler);
    }

    /// <summary>
    /// Calls every listener of the message's type, in the order they were added.
    /// </summary>
    public void Dispatch(garvoVoMessageBase message, bool priority)
    {
        List<Action<object, LPFeedEventArgs>> handlers;
        if (!listeners.TryGetValue(message.GetType(), out handlers))
        {
            return;
        }
        var feedArgs = new LPFeedEventArgs(message, priority);
        foreach (var handler in handlers.ToArray())
        {
            handler(this, feedArgs);
        }
    }
}
