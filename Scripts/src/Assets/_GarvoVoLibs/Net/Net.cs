using System;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
using Promises;

namespace Assets._GarvoVoLibs.Net
{
    /// <summary>
    /// The server calls that belong to the user rather than to a game, made on the game's hub
    /// connection (see GameHubBase.cs for the methods).
    /// </summary>
    public static class Net
    {
        public static class Achievements
        {
            /// <summary>
            /// The signed-in user's achievements.
            /// </summary>
            public static Promise<AchievementsReplySignal> MyAchievementsForGame(EmptySignal signal)
            {
                return garvoVoSignalRHubRunner.Execute<AchievementsReplySignal, EmptySignal>(SRManager.Instance.GameHub, "MyAchievementsForGame", signal, Guid.NewGuid(), false, false);
            }
        }

        public static class Social
        {
            /// <summary>
            /// The signed-in user's notifications for the game named by the prefix in the signal.
            /// </summary>
            public static Promise<ChatThreadSignal> RequestNotificationsThreadForUser(StringSignal signal)
            {
                return garvoVoSignalRHubRunner.Execute<ChatThreadSignal, StringSignal>(SRManager.Instance.GameHub, "RequestNotificationsThreadForUser", signal, Guid.NewGuid(), false, false);
            }
        }
    }
}
