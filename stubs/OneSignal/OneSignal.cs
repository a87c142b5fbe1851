// Stand-in for the OneSignal Unity SDK (global namespace): the StartInit builder chain keeps the
// opened-notification handler, and DeliverOpened (a hook for the host loop and tests) hands it a
// tapped notification's additional data. A notification delivered before EndInit waits and is
// handed over when the handler is set, as a tap that launched the app would be.
using System;
using System.Collections.Generic;

public class OneSignal
{
    public enum OSInFocusDisplayOption
    {
        None
    }

    private static Action<OSNotificationOpenedResult> openedHandler;
    private static readonly List<OSNotificationOpenedResult> waiting = new List<OSNotificationOpenedResult>();

    public static UnityBuilder StartInit(string appID, string googleProjectNumber)
    {
        return new UnityBuilder();
    }

    /// <summary>
    /// Host/test hook: delivers an opened notification with this additional data to the handler
    /// set by EndInit, or keeps it until a handler is set.
    /// </summary>
    public static void DeliverOpened(Dictionary<string, object> additionalData)
    {
        var result = new OSNotificationOpenedResult
        {
            notification = new OSNotification
            {
                payload = new OSNotificationPayload { additionalData = additionalData }
            }
        };
        Action<OSNotificationOpenedResult> handler = openedHandler;
        if (handler == null)
        {
            waiting.Add(result);
            return;
        }
        handler(result);
    }

    public class UnityBuilder
    {
        private Action<OSNotificationOpenedResult> notificationOpened;

        internal UnityBuilder()
        {
        }

        public UnityBuilder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
        {
            notificationOpened = handler;
            return this;
        }

        /// <summary>Nothing is shown by the stand-in, so the option changes nothing.</summary>
        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            return this;
        }

        /// <summary>Makes this builder's handler the one that receives opened notifications.</summary>
        public void EndInit()
        {
            openedHandler = notificationOpened;
            if (openedHandler == null)
            {
                return;
            }
            OSNotificationOpenedResult[] pending = waiting.ToArray();
            waiting.Clear();
            foreach (OSNotificationOpenedResult result in pending)
            {
                openedHandler(result);
            }
        }
    }
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}
