// Stand-in for the game's server: everything it keeps, in memory (users with their statistics,
// games, chats, notifications, archived games, friendships, game settings, achievements, each
// game's start and moves for its replay).
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
using garvoVo.BaseLogic.Mechanics.ELO_Rating;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.PXW;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.MatchMaking;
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
        // A game's replay: how it started, and its accepted moves in order.
        public static readonly Dictionary<Guid, GameReplayData> Replays = new Dictionary<Guid, GameReplayData>();
        public static readonly Dictionary<Guid, List<garvoVoMessageBase>> Moves = new Dictionary<Guid, List<garvoVoMessageBase>>();
        // (user, other): the user asked the other for friendship or accepted; both ways: friends.
        public static readonly HashSet<(Guid, Guid)> Friends = new HashSet<(Guid, Guid)>();
        // Each user's game settings by (user, key): the selected skin.
        public static readonly Dictionary<(Guid, string), string> Settings = new Dictionary<(Guid, string), string>();
        // The achievements the rules unlocked: (game, user, name).
        public static readonly HashSet<(Guid, Guid, string)> Unlocks = new HashSet<(Guid, Guid, string)>();

        /// <summary>
        /// Creates and starts an online game between two users (hours: the turn time limit), with
        /// each one's selected skin, and tells both through their notification threads.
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
                game.NetworkGameInfos.AdditionalGameData = new PXWAdditionalGameData
                {
                    SelectedSkins = new Dictionary<Guid, string> { { one, Setting(one, garvoVoPXWConstants.SelectedSkin) }, { two, Setting(two, garvoVoPXWConstants.SelectedSkin) } }
                };
                Replays[game.Id] = new GameReplayData
                {
                    GameId = game.Id, Version = game.NetworkGameInfos.Version, PlayerOrder = new List<Guid> { one, two },
                    PlayerDict = game.Players.ToDictionary(p => p.Key, p => new ReplayPlayerInfo { Name = p.Value.Name, ProfilePic = p.Value.ImageUrl }),
                    AdditionalGameData = new PXWAdditionalGameData { Pieces = game.PiecesLeft.ToList(), SelectedSkins = ((PXWAdditionalGameData)game.NetworkGameInfos.AdditionalGameData).SelectedSkins }
                };
                Moves[game.Id] = new List<garvoVoMessageBase>();
                foreach (var user in new[] { one, two })
                {
                    Thread(user).Add(new ChatMessage { Notification = new NotifyCustomTwoPlayerGameCreated { GamePrefix = "pxw", GameId = game.Id, MessageID = Guid.NewGuid() } });
                }
            }
            return game.Id;
        }

        // A user's statistics; a new user starts at a rating of 1000.
        public static PXWStatistics Statistics(Guid user)
        {
            PXWStatistics statistics;
            if (!Users.TryGetValue(user, out statistics))
            {
                Users[user] = statistics = new PXWStatistics { CurrentELOScore = 1000, HighestELOScore = 1000 };
            }
            return statistics;
        }

        /// <summary>
        /// Adds an ended game to both players' statistics, with their new ratings (Elo, K = 32).
        /// </summary>
        public static List<ELOMatchResult> End(PXWGame game)
        {
            var winner = game.MetaGameInfos.WinnerId;
            var loser = game.Players.Keys.First(id => id != winner);
            var expected = 1 / (1 + Math.Pow(10, (Statistics(loser).CurrentELOScore - Statistics(winner).CurrentELOScore) / 400.0));
            var change = (int)Math.Round(32 * (1 - expected));
            var ranks = new List<ELOMatchResult>();
            foreach (var player in game.Players.Values)
            {
                var old = Statistics(player.Id);
                var won = player.Id == winner;
                var rating = old.CurrentELOScore + (won ? change : -change);
                Users[player.Id] = (PXWStatistics)old.Combine(old, new PXWStatistics
                {
                    PlayedMatches = 1, WonMatches = won ? 1 : 0, LostMatches = won ? 0 : 1, HighestELOScore = rating,
                    Holes = player.Stats.Holes, HoleScore = player.Stats.HoleScore, PatchScore = player.Stats.PatchScore, BonusScore = player.Stats.BonusScore
                });
                ranks.Add(new ELOMatchResult { PlayerId = player.Id, OldRating = old.CurrentELOScore, NewRating = rating });
            }
            return ranks;
        }

        // A user's stored setting; unset, the selected skin is the free default one.
        public static string Setting(Guid user, string key)
        {
            string value;
            return Settings.TryGetValue((user, key), out value) ? value : garvoVoPXWConstants.DefaultSkin;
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
