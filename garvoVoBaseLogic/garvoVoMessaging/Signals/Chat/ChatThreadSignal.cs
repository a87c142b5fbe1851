using System;
using System.Collections.Generic;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat
{
    [Serializable]
    public class ChatThreadSignal
    {
        public ChatThread ChatThread { get; set; }
    }

    [Serializable]
    public class ChatThread
    {
        public List<ChatMessage> ChatMessages { get; set; }
    }

    /// <summary>
    /// A line of a chat, or a notification sent through the chat.
    /// </summary>
    [Serializable]
    public class ChatMessage
    {
        public Guid Sender { get; set; }
        public string Message { get; set; }
        public garvoVoMessageBase Notification { get; set; }
    }

    /// <summary>
    /// A line the signed-in user writes in a game's chat.
    /// </summary>
    [Serializable]
    public class ChatSignal : garvoVoBaseSignal<ChatSignal>
    {
        public string Message { get; set; }
    }
}
