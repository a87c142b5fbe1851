// Stand-in for the game's server: the hub the client calls (see GameHubBase.cs in the client for
// the calls and their signals). Every move runs through the game's rules; an accepted one is
// pushed to the other player as its Request*Message and kept for the game's replay. A product is
// used only if it is the free default skin or the platform store (stubs/Store) holds its receipt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.Mechanics.Achievements;
using garvoVo.BaseLogic.Profile;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.IAP;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Statistics;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.PXW;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Messages.Messages;
using garvoVo.Logic.PXW.Messages.Signals;
using garvoVo.Logic.PXW.Model;
using garvoVo.Logic.PXW.Model.Dummies;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;

namespace PXW.GameServer
{
    public class garvoVoGamePXWHub : Hub
    {
        // The user signed in on this connection.
        private Guid User
        {
            get
            {
                object user;
                if (!Context.Items.TryGetValue("user", out user)) throw new HubException("not signed in");
                return (Guid)user;
            }
        }

        public async Task<GuidSignal> RegisterOrLogin(GuidSignal signal)
        {
            Guid id = signal.Guid;
            lock (Store.Lock)
            {
                if (!Store.Users.ContainsKey(id))
                {
                    id = Guid.NewGuid();
                    Store.Statistics(id);
                }
            }
            Context.Items["user"] = id;
            await Groups.AddToGroupAsync(Context.ConnectionId, id.ToString());
            Console.WriteLine("user " + id);
            return new GuidSignal(id);
        }

        public MyGamesReplySignal<PXWGame> MyGames(EmptySignal signal)
        {
            Guid user = User;
            lock (Store.Lock)
            {
                var mine = Store.Games.Values.Where(game => game.Players.ContainsKey(user)).ToList();
                return new MyGamesReplySignal<PXWGame>
                {
                    UserId = user,
                    ServerTime = DateTime.UtcNow,
                    Games = mine.Where(game => !game.MetaGameInfos.GameEnded).ToList(),
                    UnarchivedEndedGames = mine.Where(game => game.MetaGameInfos.GameEnded && !Store.Archived.Contains((user, game.Id))).ToList()
                };
            }
        }

        public GameReplySignal<PXWGame> Game(GameSignal signal)
        {
            lock (Store.Lock)
            {
                return new GameReplySignal<PXWGame> { Game = Mine(signal.GameId) };
            }
        }

        public BoolSignal ArchiveGame(GuidSignal signal)
        {
            lock (Store.Lock)
            {
                Store.Archived.Add((User, Mine(signal.Guid).Id));
            }
            return new BoolSignal { Done = true };
        }

        public GameReplayReplySignal GameReplay(GuidSignal signal)
        {
            lock (Store.Lock)
            {
                var id = Mine(signal.Guid).Id;
                return new GameReplayReplySignal { Replay = Store.Replays[id], Moves = Store.Moves[id].ToList() };
            }
        }

        public ChatThreadSignal RequestChatThreadForGame(GuidSignal signal)
        {
            lock (Store.Lock)
            {
                return new ChatThreadSignal { ChatThread = new ChatThread { ChatMessages = Store.Chats[Mine(signal.Guid).Id].ToList() } };
            }
        }

        public async Task<BoolSignal> SendChatMessageForGame(ChatSignal signal)
        {
            var message = new NotifyChatMessage { Sender = User, Message = signal.Message, GameId = signal.GameId, MessageID = Guid.NewGuid() };
            lock (Store.Lock)
            {
                Store.Chats[Mine(signal.GameId).Id].Add(new ChatMessage { Sender = User, Message = signal.Message });
            }
            await Push(Other(signal.GameId), message);
            return new BoolSignal { Done = true };
        }

        public ChatThreadSignal RequestNotificationsThreadForUser(StringSignal signal)
        {
            lock (Store.Lock)
            {
                var thread = Store.Thread(User).Where(message => ((NotifyCustomTwoPlayerGameCreated)message.Notification).GamePrefix == signal.String);
                return new ChatThreadSignal { ChatThread = new ChatThread { ChatMessages = thread.ToList() } };
            }
        }

        public StatisticsReplySignal Statistics(GuidSignal signal)
        {
            lock (Store.Lock)
            {
                return new StatisticsReplySignal { GameStatistics = Known(signal.Guid) };
            }
        }

        // Rank<n>: n users have a higher rating.
        public RankingReplySignal Ranking(GuidSignal signal)
        {
            lock (Store.Lock)
            {
                var rating = Known(signal.Guid).CurrentELOScore;
                return new RankingReplySignal { RankingInfo = new RankingInfo { MyRankName = "Rank" + Store.Users.Values.Count(user => user.CurrentELOScore > rating) } };
            }
        }

        // The statistics of a user who has signed in (or played); an unknown id is refused.
        private static PXWStatistics Known(Guid user)
        {
            PXWStatistics statistics;
            if (!Store.Users.TryGetValue(user, out statistics)) throw new HubException("no user " + user);
            return statistics;
        }

        // The user's friends and those who asked the user or were asked: AcceptedSelf when the
        // user asked or accepted.
        public Dictionary<Guid, FriendInfo> Friends(GuidSignal signal)
        {
            lock (Store.Lock)
            {
                return Store.Friends.Where(pair => pair.Item1 == signal.Guid || pair.Item2 == signal.Guid)
                    .Select(pair => pair.Item1 == signal.Guid ? pair.Item2 : pair.Item1).Distinct()
                    .ToDictionary(other => other, other => new FriendInfo { AcceptedSelf = Store.Friends.Contains((signal.Guid, other)) });
            }
        }

        // The user asks another for friendship, or accepts the other's request.
        public BoolSignal AddFriend(GuidSignal signal)
        {
            lock (Store.Lock)
            {
                Store.Friends.Add((User, signal.Guid));
            }
            return new BoolSignal { Done = true };
        }

        // The user turns down the other's request.
        public BoolSignal RejectFriend(GuidSignal signal)
        {
            lock (Store.Lock)
            {
                Store.Friends.Remove((signal.Guid, User));
            }
            return new BoolSignal { Done = true };
        }

        // The player to move ran out of time: the caller, the other player, wins.
        public Task<GameCommandReplySignal> EndGameBecauseOfDueTime(GuidSignal signal)
        {
            return Move(signal.Guid, User, game =>
            {
                if (game.CurrentPlayer == User || game.MetaGameInfos.NextTurnDueTime > DateTime.UtcNow) throw new Exception("time is not out");
                GameLogicController.EndGameBecauseOfDueTime(game, User, new DummyMessageManager());
            }, null);
        }

        public Task<GameCommandReplySignal> Surrender(GuidSignal signal)
        {
            return Move(signal.Guid, User, game => GameLogicController.Surrender(game, User, new DummyMessageManager()), null);
        }

        // The achievements the rules unlocked for the user in games that have ended.
        public AchievementsReplySignal MyAchievementsForGame(EmptySignal signal)
        {
            lock (Store.Lock)
            {
                var mine = Store.Unlocks.Where(unlock => unlock.Item2 == User && Store.Games[unlock.Item1].MetaGameInfos.GameEnded).Select(unlock => unlock.Item3).Distinct();
                var pxw = mine.ToDictionary(name => name, name => new AchievementTuple { Unlocked = true });
                return new AchievementsReplySignal { AchievementInfo = new AchievementInfo { TriggeredAchievements = new Dictionary<string, Dictionary<string, AchievementTuple>> { { garvoVoPXWConstants.Prefix, pxw } } } };
            }
        }

        // The client names only the sku: whether it is bought is asked of the store.
        public BoolSignal EnableIAP(SetGameSettingSignal signal)
        {
            if (signal.Value != garvoVoPXWConstants.DefaultSkin && !global::Store.PlatformStore.HasReceipt(signal.Value))
            {
                return new BoolSignal { ErrorCode = "Not bought: " + signal.Value };
            }
            lock (Store.Lock)
            {
                Store.Settings[(User, signal.Key)] = signal.Value;
            }
            return new BoolSignal { Done = true };
        }

        public StringSignal GetGameSetting(StringSignal signal)
        {
            lock (Store.Lock)
            {
                return new StringSignal(Store.Setting(User, signal.String));
            }
        }

        public Task<GameCommandReplySignal> BuyPiece(BuyPieceSignal signal)
        {
            return Move(signal.GameId, signal.PlayerId, game => GameLogicController.BuyPiece(game, signal.PlayerId, signal.PieceId, new DummyMessageManager()),
                new RequestBuyPieceMessage(signal.PlayerId, signal.PieceId));
        }

        public Task<GameCommandReplySignal> PlacePiece(PlacePieceSignal signal)
        {
            return Move(signal.GameId, signal.PlayerId, game => GameLogicController.PlacePiece(game, signal.PlayerId, signal.PieceId, signal.Orientation, signal.Flipped, signal.Coordinate, new DummyMessageManager(), new AchievementManager(signal.GameId)),
                new RequestPlacePieceMessage(signal.PlayerId, signal.PieceId, signal.Orientation, signal.Flipped, signal.Coordinate));
        }

        public Task<GameCommandReplySignal> AdvanceAndEarn(AdvanceAndEarnSignal signal)
        {
            return Move(signal.GameId, signal.PlayerId, game => GameLogicController.AdvanceAndEarn(game, signal.PlayerId, new DummyMessageManager(), new AchievementManager(signal.GameId)),
                new RequestAdvanceAndEarnMessage(signal.PlayerId));
        }

        // The caller's game by id.
        private PXWGame Mine(Guid gameId)
        {
            PXWGame game;
            if (!Store.Games.TryGetValue(gameId, out game) || !game.Players.ContainsKey(User)) throw new HubException("no game " + gameId);
            return game;
        }

        // The caller's opponent in a game.
        private Guid Other(Guid gameId)
        {
            lock (Store.Lock)
            {
                return Mine(gameId).Players.Keys.First(id => id != User);
            }
        }

        // Runs the caller's move through the rules and pushes it (if any) to the other player; an
        // end is pushed to both.
        private async Task<GameCommandReplySignal> Move(Guid gameId, Guid playerId, Action<PXWGame> move, garvoVoMessageBase message)
        {
            NotifyGameEnded ended = null;
            lock (Store.Lock)
            {
                var game = Mine(gameId);
                if (playerId != User || game.MetaGameInfos.GameEnded) throw new HubException("not your move");
                try
                {
                    move(game);
                }
                catch (Exception e)
                {
                    throw new HubException(e.Message);
                }
                if (game.MetaGameInfos.GameEnded)
                {
                    var surrender = message == null && game.MetaGameInfos.WinnerId != User;
                    ended = new NotifyGameEnded { GameId = gameId, MessageID = Guid.NewGuid(), WinnerId = game.MetaGameInfos.WinnerId, Surrender = surrender, RegularWin = message != null, Ranks = Store.End(game) };
                }
            }
            Guid other = Other(gameId);
            if (message != null)
            {
                message.GameId = gameId;
                message.MessageID = Guid.NewGuid();
                lock (Store.Lock) Store.Moves[gameId].Add(message);
                await Push(other, message);
            }
            if (ended != null)
            {
                await Push(other, ended);
                await Push(User, ended);
            }
            return new GameCommandReplySignal();
        }

        private Task Push(Guid user, garvoVoMessageBase message)
        {
            return Clients.Group(user.ToString()).SendAsync("Message", message.MessageType, JsonConvert.SerializeObject(message, JsonHelper.Settings));
        }
    }
}
