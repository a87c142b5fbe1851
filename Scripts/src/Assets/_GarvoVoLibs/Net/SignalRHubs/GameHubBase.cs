// The game server's hub as the client calls it (SignalR, Newtonsoft JSON protocol).
//
// Connection: SRManager connects to <ServerUrl>/<hub name>?game=<game prefix>, e.g.
// http://localhost:5000/garvoVoGamePXWHub?game=pxw. Payloads are written with Newtonsoft.Json
// using JsonHelper.Settings: TypeNameHandling.Auto (members typed by an interface or abstract
// class, such as IAdditionalGameData, IGameStatistics and garvoVoMessageBase, carry "$type") and
// property names as declared (no camel case). The server must use the same settings.
//
// Hub methods: each takes one argument, the signal, and returns the reply (JSON null where the
// reply is not read). The user of a call is the one who signed in on that connection.
//   RegisterOrLogin(GuidSignal: the id this device had, or Guid.Empty)
//       -> GuidSignal: the user id for this device (a new one for Guid.Empty or an unknown id).
//       The client sends it first on every new connection.  (garvoVoIdentityManager)
//   MyGames(EmptySignal) -> MyGamesReplySignal<TGame>: the user's running games, the ended
//       ones not yet archived, the user id and the server time (UTC).
//   Game(GameSignal) -> GameReplySignal<TGame>: one game by id.
//   ArchiveGame(GuidSignal: game id) -> BoolSignal: the ended game leaves the user's list.
//   GameReplay(GuidSignal: game id) -> GameReplayReplySignal: the game's GameReplayData and its
//       accepted moves in order, each as the Request*Message pushed for it.  (RunningGameBase)
//   EndGameBecauseOfDueTime(GuidSignal: game id) -> GameCommandReplySignal: ends a game whose
//       player to move ran out of time; the other player wins.
//   Surrender(GuidSignal: game id) -> GameCommandReplySignal: the user gives the game up; the
//       other player wins.
//   Both, and a move that ends a game, push NotifyGameEnded (the winner, how, the rating changes)
//       to both players.
//   EnableIAP(SetGameSettingSignal: Key "iap_selectedskin", Value sku) -> BoolSignal: stores
//       the user's setting if the product may be used; Done false with an ErrorCode if not.
//   GetGameSetting(StringSignal: key) -> StringSignal: the user's stored value for the key (the
//       default skin's sku until one is stored).
//   Ranking(GuidSignal: user id) -> RankingReplySignal: RankingInfo.MyRankName is "Rank<n>".
//   Statistics(GuidSignal: user id) -> StatisticsReplySignal: the user's IGameStatistics.
//   RequestChatThreadForGame(GuidSignal: game id) -> ChatThreadSignal: the game's chat.
//   SendChatMessageForGame(ChatSignal) -> BoolSignal: adds the user's line to the game's chat;
//       the other player gets it pushed as NotifyChatMessage.
//   RequestNotificationsThreadForUser(StringSignal: game prefix) -> ChatThreadSignal: the
//       user's notifications (ChatMessage.Notification set, e.g. NotifyCustomTwoPlayerGameCreated).
//                                                                 (Net.Social)
//   MyAchievementsForGame(EmptySignal) -> AchievementsReplySignal: the user's achievements by
//       game prefix and name (those the rules unlocked for the user in ended games).
//                                                                 (Net.Achievements)
//   Friends(GuidSignal: user id) -> Dictionary<Guid, FriendInfo>: the user's friends, and the
//       users the user asked or was asked by (AcceptedSelf: the user asked or accepted).
//   AddFriend(GuidSignal: user id) -> BoolSignal: asks that user for friendship, or accepts.
//   RejectFriend(GuidSignal: user id) -> BoolSignal: turns down that user's request.
//                                                                 (ProfileRepo)
//   The game's own hub (garvoVoGamePXWHub) adds the moves, each answered with a
//   GameCommandReplySignal: BuyPiece(BuyPieceSignal), PlacePiece(PlacePieceSignal),
//   AdvanceAndEarn(AdvanceAndEarnSignal).
//
// Push: the server sends a message to a client as
//   Message(string messageType, string json)
// where messageType is the message's MessageType (its class's full name, e.g.
// garvoVo.Logic.PXW.Messages.Messages.RequestBuyPieceMessage) and json the message written with
// the settings above. The other player's moves arrive this way as Request*Message.
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.IAP;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Statistics;
using Promises;

namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    /// <summary>
    /// Client proxy for the hub methods every game's server hub has (see the list above); a game's
    /// hub derives from it with its reply types and adds its moves.
    /// </summary>
    public class GameHubBase<TGameReply, TMyGamesReply> : IGameHubBase
    {
        public GameHubBase(string hubName)
        {
            HubName = hubName;
        }

        public string HubName { get; private set; }

        public void ArchiveGame(GuidSignal signal)
        {
            garvoVoSignalRHubRunner.Execute<BoolSignal, GuidSignal>(this, "ArchiveGame", signal, Guid.NewGuid(), false, false);
        }

        public Promise<BoolSignal> EnableIAP(SetGameSettingSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<BoolSignal, SetGameSettingSignal>(this, "EnableIAP", signal, Guid.NewGuid(), false, false);
        }

        public Promise<GameCommandReplySignal> EndGameBecauseOfDueTime(GuidSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<GameCommandReplySignal, GuidSignal>(this, "EndGameBecauseOfDueTime", signal, Guid.NewGuid(), false, false);
        }

        public Promise<TGameReply> Game(GameSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<TGameReply, GameSignal>(this, "Game", signal, Guid.NewGuid(), false, false);
        }

        public Promise<GameReplayReplySignal> GameReplay(GuidSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<GameReplayReplySignal, GuidSignal>(this, "GameReplay", signal, Guid.NewGuid(), false, false);
        }

        public Promise<StringSignal> GetGameSetting(StringSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<StringSignal, StringSignal>(this, "GetGameSetting", signal, Guid.NewGuid(), false, false);
        }

        public Promise<TMyGamesReply> MyGames(EmptySignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<TMyGamesReply, EmptySignal>(this, "MyGames", signal, Guid.NewGuid(), false, false);
        }

        public Promise<RankingReplySignal> Ranking(GuidSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<RankingReplySignal, GuidSignal>(this, "Ranking", signal, Guid.NewGuid(), false, false);
        }

        public Promise<ChatThreadSignal> RequestChatThreadForGame(GuidSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<ChatThreadSignal, GuidSignal>(this, "RequestChatThreadForGame", signal, Guid.NewGuid(), false, false);
        }

        public Promise<GameCommandReplySignal> Surrender(GuidSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<GameCommandReplySignal, GuidSignal>(this, "Surrender", signal, Guid.NewGuid(), false, false);
        }

        public Promise<BoolSignal> SendChatMessageForGame(ChatSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<BoolSignal, ChatSignal>(this, "SendChatMessageForGame", signal, Guid.NewGuid(), false, false);
        }

        public Promise<StatisticsReplySignal> Statistics(GuidSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<StatisticsReplySignal, GuidSignal>(this, "Statistics", signal, Guid.NewGuid(), false, false);
        }
    }
}
