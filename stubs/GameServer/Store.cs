// Stand-in for the game's server: everything it keeps, in memory (users with their statistics,
// games, chats, notifications, archived games).
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;

namespace PXW.GameServer
{
    public static class Store
    {
        // Held by every reader and writer of what follows.
        public static readonly object Lock = new object();
        public static readonly Dictionary<Guid, PXWStatistics> Users = new Dictionary<Guid, PXWStatistics>();
        public static readonly Dictionary<Guid, PXWGame> Games = new Dictionary<Guid, PXWGame>();
        public static readonly Dictionary<Guid, List<ChatMessage>> Chats = new Dictionary<Guid, List<ChatMessage>>();
        public static readonly Dictionary<Guid, List<ChatMessage>> Notifications = new Dictionary<Guid, List<ChatMessage>>();
        public static readonly HashSet<(Guid, Guid)> Archived = new HashSet<(Guid, Guid)>();

        /// <summary>
        /// Creates and starts an online game between two users (hours: the turn time limit) and
        /// tells both through their notification threads.
        /// </summary>
        public static Guid NewGame(Guid one, Guid two, double hours)
        {
            var game = GameLogicController.CreateNewGame(GameType.Async, one.ToString(), two.ToString(), one, two, Guid.NewGuid(), (int)(hours * 60));
            game.NetworkGameInfos = new NetworkGameInfos();
            new GameLogicController().StartGame(game, null);
            lock (Lock)
            {
                Games[game.Id] = game;
                Chats[game.Id] = new List<ChatMessage>();
                foreach (var user in new[] { one, two })
                {
                    Thread(user).Add(new ChatMessage { Notification = new NotifyCustomTwoPlayerGameCreated { GamePrefix = "pxw", GameId = game.Id, MessageID = Guid.NewGuid() } });
                }
            }
            return game.Id;
        }

        public static List<ChatMessage> Thread(Guid user)
        {
            List<ChatMessage> thread;
            if (!Notifications.TryGetValue(user, out thread))
            {
                Notifications[user] = thread = new List<ChatMessage>();
            }
            return thread;
        }
    }
}
