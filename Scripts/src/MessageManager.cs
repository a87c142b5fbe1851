/*
 * Connects this two-player piece game to the network hub, the game logic and the game screen.
 * SetSpecificGameReferences creates the hub, the connection and the logic controller, and
 * registers the shared singletons. The Display and Request methods wrap their arguments in command
 * objects and pass them to TryDisplay, TryInteraction or TryRequest. The listeners added in
 * RegisterListeners compare each incoming game id with the game holder's current game: the game on
 * screen has the move shown, any other known game gets its menu entry updated, and an unknown id
 * is only logged. Surrender, time-out and back-to-menu paths read and change the holder's game
 * data directly.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using _GarvoVoLibs;
using _GarvoVoSharedScripts.MessageManagerNamespace;
using garvoVo.Logic.PXW.Messages.Signals;
using garvoVo.BaseLogic.Mechanics.ELO_Rating;
using I2.Loc;
using garvoVo.Logic.PXW.Messages.Messages;
using garvoVo.Logic.PXW.Model;
using garvoVo.Logic.PXW.Controller;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.MatchMaking;
using Assets.Scripts.Commands.Displays;
using Assets.Scripts.Commands.Requests;
using _GarvoVoSharedScripts.Helpers;
using Assets._GarvoVoLibs.Net.SignalRHubs;


public class MessageManager : ClientMessageManagerBase<PXWGame, PXWPlayer, PXWStatistics, MessageManager>, IMessageManagerBase, IPXWMessageManager
{
    /// <summary>
    /// Set only in SetSpecificGameReferences and read by other classes through
    /// MessageManager.GameHub, so it stays null until that method has run.
    /// </summary>
    public static Assets.Scripts.Net.garvoVoGamePXWHub GameHub { get; private set; }
	
	protected override void Awake () 
	{
        Db.Log("MessageManager: Awake()");
        base.Awake();
	}

    protected override void SetSpecificGameReferences()
    {
        // The assembly that holds AdvanceAndEarnSignal is handed to SetConnection together with
        // the same "pxw" prefix that the identity manager gets.
        Assembly gameAssembly = typeof(AdvanceAndEarnSignal).Assembly;

        garvoVoIdentityManager._.SetGamePrefix("pxw");
        
        // The hub must exist before SetConnection, which receives it; the same instance is later
        // returned by GetGameHub and used for surrender and archiving.
        GameHub = new Assets.Scripts.Net.garvoVoGamePXWHub();
        SRManager._.SetConnection(gameAssembly, "pxw", GameHub);
        GameLogic = new GameLogicController();
        
        // Stores the generic manager singletons in BaseManagerHolder so that shared code can reach
        // them without the game's type parameters.
        Assets._GarvoVoSharedScripts.Helpers.BaseManagerHolder.OnlinePlayManager = OnlinePlayManagerBase<PXWGame, PXWPlayer, PXWStatistics>.Instance;
        Assets._GarvoVoSharedScripts.Helpers.BaseManagerHolder.GameHolder = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance;
    }


    /**
     * Displays
     **/
    public void DisplayButtonIncome(Guid playerId, int amount, int buttonincomeindex)
    {
        // Every display method here only builds a command from its arguments and queues it through
        // TryDisplay.
        TryDisplay(new DisplayButtonIncomeCommand(playerId, amount, buttonincomeindex));
    }

    public void DisplayButtonExpense(Guid playerId, int amount)
    {
        TryDisplay(new DisplayButtonExpenseCommand(playerId, amount));
    }

    public void DisplayPlacedPiece(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate)
    {
        TryDisplay(new DisplayPlacedPieceCommand(playerId, pieceId, orientation, flipped, startCoordinate));
    }

    public void DisplayPlayerMoved(Guid playerId, int destination)
    {
        TryDisplay(new DisplayPlayerMovedCommand(playerId, destination));
    }

    public void DisplayEarnedBonusPiece(Guid playerId, int pieceIndex)
    {
        TryDisplay(new DisplayEarnedBonusPieceCommand(playerId, pieceIndex));
    }
    public void InteractionPlacePiece(Guid playerId, int pieceIndex, bool moveTimepiece = true)
    {
        TryDisplay(new InteractionPlacePieceCommand(playerId, pieceIndex, moveTimepiece));
    }

    public void DisplayMovedPieceToBack(int pieceID)
    {
        TryDisplay(new MovedPieceToBackCommand(pieceID));
    }

    public void DisplayPlayerTurn(Guid playerId)
    {
        TryDisplay(new DisplayPlayerTurnCommand(playerId));
    }

    public void DisplayEarned7x7Bonus(Guid playerId)
    {
        TryDisplay(new DisplayEarned7x7BonusCommand(playerId));
    }

    /**
     * Requests
     **/
    public void RequestBuyPiece(Guid playerId, int pieceId)
    {
        TryRequest(new RequestBuyPieceCommand(playerId, pieceId));
    }

    public void RequestAdvanceAndEarn(Guid playerId, IPXWAchievementManager achievementManager)
    {
        TryRequest(new RequestAdvanceAndEarnCommand(playerId));
    }

    public void RequestPlacePiece(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, IPXWAchievementManager achievementManager)
    {
        TryRequest(new RequestPlacePieceCommand(playerId, pieceId, orientation, flipped, startCoordinate));
    }

    public void DisplayEndGame(Guid winnerid, bool regularwin, bool surrender)
    {
        // The command takes regularwin before the winner id, which is the reverse of this method's
        // parameter order.
        TryDisplay(new DisplayEndGameCommand(regularwin, winnerid, surrender));
    }

    public void DisplayDiscardBonusPiece(int pieceID)
    {
        TryDisplay(new DisplayDiscardBonusPieceCommand(pieceID));
    }

    public void DisplayPlayerSkipTurn(Guid currentPlayer)
    {
        TryDisplay(new DisplayPlayerSkipTurnCommand(currentPlayer));
    }
	
	public void RequestStartGame(bool local, GameType gameType, List<Guid> aiplayers, Guid gameid, int turntimeminutes, List<Guid> localplayerids, TwoPlayerGameParameters p_name_id_pics, IAdditionalGameData additionalGameData)
    {
        // The command's argument order differs from this method's: the player names and pictures
        // come before localplayerids, the game id and the turn time.
        TryRequest(new RequestStartGameCommand(local, gameType, aiplayers, p_name_id_pics, localplayerids, gameid, turntimeminutes, additionalGameData));
    }
	
	public void DisplayStartGame(bool local, GameType gameType, List<Guid> aiplayers, Guid gameid, int turntimeminutes, List<Guid> localplayerids, TwoPlayerGameParameters p_name_id_pics, IAdditionalGameData additionalGameData)
    {
	    // Entry 0 is built from the ...1 fields and entry 1 from the ...2 fields, so the list
	    // order follows the player order in the parameters.
	    List<PlayerIdNamePic> players = new List<PlayerIdNamePic>
	    {
		    new PlayerIdNamePic(){ImageUrl = p_name_id_pics.Pic1, Id = p_name_id_pics.Id1, Name = p_name_id_pics.Name1},
		    new PlayerIdNamePic(){ImageUrl = p_name_id_pics.Pic2, Id = p_name_id_pics.Id2, Name = p_name_id_pics.Name2}
	    };
	    // Both lists are copied to arrays here, so a null aiplayers or localplayerids throws
	    // before anything is queued.
	    TryDisplay(new DisplayStartGameCommand(local, gameType, aiplayers.ToArray(), players, localplayerids.ToArray(), gameid, turntimeminutes, additionalGameData));
    }

    public void RequestReadyToPlay(Guid gameId)
    {
        TryRequest(new RequestReadyToPlayCommand(gameId));
    }

    public void DisplayReadyToPlay(Guid gameId)
    {
        TryDisplay(new DisplayReadyToPlayCommand(gameId));
    }

    public void RequestChangeGame(Guid gameid)
    {
        TryRequest(new RequestChangeGameCommand(gameid));
    }

    public void DisplayReplayGame(GameReplayData replay)
    {
        TryDisplay(new DisplayReplayGameCommand(replay));
    }

    /// <summary>
    /// Drops what is queued and leaves the game screen for the main menu or the running games; an
    /// ended online game is archived on leaving, as GoToNextGameManager does.
    /// </summary>
    public void RequestBackToMenu(bool toRunningGames = false)
    {
        // current may be null when no game is open; only an online game that has ended is archived
        // on the server and removed from the local Games table.
        var current = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.GetCurrentGameData();
        if (current != null && !current.IsLocal && current.Data.MetaGameInfos.GameEnded)
        {
            GameHub.ArchiveGame(new GuidSignal(current.Data.Id));
            GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.Games.Remove(current.Data.Id);
        }
        EmptyQueues();
        Assets.Scripts.GameScreen.MainGameScreenManager.Instance.EndGame(toRunningGames);
    }

    public void RequestSurrenderAction(Guid surrenderingPlayer, Guid gameId)
    {
        // An online game (also one only in the running games list) ends on the server.
        GameData<PXWGame, PXWPlayer, PXWStatistics> data;
        // A game missing from Games fails TryGetValue and is treated as online. DisplaySurrender
        // runs in every case and itself ignores a game that is not on screen.
        if (!GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.Games.TryGetValue(gameId, out data) || !data.IsLocal)
        {
            GameHub.Surrender(new GuidSignal(gameId));
        }
        DisplaySurrender(surrenderingPlayer, gameId);
    }

    /// <summary>
    /// Ends the game on screen for the player who did not surrender.
    /// </summary>
    public void DisplaySurrender(Guid surrenderId, Guid gameId)
    {
        // Surrenders for a background game change nothing here.
        if (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.CurrentGameGuid != gameId) return;
        // The logic controller ends the game on the current game data and reports back through
        // this manager.
        GameLogicController.Surrender(GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.GetCurrentGameData().Data, surrenderId, this);
    }

    public void NotifyReloadGame(PXWGame game, bool local)
    {
        TryDisplay(new DisplayReloadGameCommand(game, local));
    }

    public void DisplayAdvanceAndEarn(Guid playerId, bool priority = true)
    {
        // True queues the command through TryDisplay and false through TryInteraction. The
        // listeners pass the message's feed priority here, as they do for buying and placing.
        if(priority) TryDisplay(new DisplayAdvanceAndEarnCommand(playerId));
        else TryInteraction(new DisplayAdvanceAndEarnCommand(playerId));
    }

    public void DisplayBuyPiece(Guid playerId, int pieceId, bool priority = true)
	{
        if (priority) TryDisplay(new DisplayBuyPieceCommand(playerId, pieceId));
        else TryInteraction(new DisplayBuyPieceCommand(playerId, pieceId));
    }

    public void DisplayPlacePiece(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, bool priority = true)
    {
        if (priority) TryDisplay(new DisplayPlacePieceCommand(playerId, pieceId, orientation, flipped, startCoordinate));
        else TryInteraction(new DisplayPlacePieceCommand(playerId, pieceId, orientation, flipped, startCoordinate));
    }

    public override void DisplayEndGameBecauseOfDueTime(int winnerIndex, Guid gameid, bool priority = true)
    {
        if (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.CurrentGameGuid != gameid) return;

        // An index of 1 selects player two; every other value, including 0 or an out-of-range
        // number, leaves player one as the winner. The command records the end as neither a
        // regular win nor a surrender.
        Guid winnerGuid = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.GetCurrentGameData().Data.PlayerOneID;
        if (winnerIndex == 1) winnerGuid = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.GetCurrentGameData().Data.PlayerTwoID;
        if (priority) TryDisplay(new DisplayEndGameCommand(false, winnerGuid, false));
        else TryInteraction(new DisplayEndGameCommand(false, winnerGuid, false));
    }

    public void DisplayEndOfGameRanking(List<ELOMatchResult> eloRanks, Guid gameId)
    {
        TryDisplay(new DisplayEndOfGameRankingCommand(eloRanks, gameId));
    }

    public override IGameHubBase GetGameHub()
    {
        return GameHub;
    }

    protected override void RegisterListeners()
    {
        // Chat and game-ended notices go to the named handlers below, and the three move messages
        // are handled inline. Each inline handler casts feedArgs.Message to its own message type.
        LPManager._.AddListener(typeof(garvoVo.BaseLogic.garvoVoMessaging.NotifyChatMessage), ReceiveChat);
        LPManager._.AddListener(typeof(garvoVo.BaseLogic.garvoVoMessaging.NotifyGameEnded), ReceiveGameEnded);
        LPManager._.AddListener(typeof(RequestBuyPieceMessage), (sender, feedArgs) =>
        {
            var data = (RequestBuyPieceMessage) feedArgs.Message;

            // A buy for a known game that is not on screen is ignored, without the menu update
            // that the other two move messages get.
            if (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.Games.ContainsKey(data.GameId))
            {
                if (data.GameId == GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.CurrentGameGuid)
                {
                    DisplayBuyPiece(data.PlayerId, data.PieceId, feedArgs.Priority);
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });
        
        LPManager._.AddListener(typeof(RequestAdvanceAndEarnMessage), (sender, feedArgs) =>
        {
            var data = (RequestAdvanceAndEarnMessage)feedArgs.Message;

            if (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.Games.ContainsKey(data.GameId))
            {
                if (data.GameId == GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.CurrentGameGuid)
                {
                    DisplayAdvanceAndEarn(data.PlayerId, feedArgs.Priority);
                }
				else
				{
                    // For a background game, the menu entry is refreshed, a localized notice is
                    // shown and open games where it is this player's turn are checked.
                    MenuScreenManagerBase<PXWGame, PXWPlayer, PXWStatistics>._.UpdateGame(data.GameId);
					NotificationsManager._.NewNotification(ScriptLocalization.Get("DisplayAdvanceAndEarn"), null);
					NetHelpers.CheckForOpenGamesWhereItIsMyTurn();
				}
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });

        LPManager._.AddListener(typeof(RequestPlacePieceMessage), (sender, feedArgs) =>
        {
            var data = (RequestPlacePieceMessage)feedArgs.Message;

            if (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.Games.ContainsKey(data.GameId))
            {
                if (data.GameId == GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.CurrentGameGuid)
                {
                    DisplayPlacePiece(data.PlayerId, data.PieceId, data.Orientation, data.Flipped, data.Coordinate, feedArgs.Priority);
                }
                else
                {
                    // Same background handling as for advance-and-earn, with the notice text
                    // looked up under "DisplayPlacePiece".
                    MenuScreenManagerBase<PXWGame, PXWPlayer, PXWStatistics>._.UpdateGame(data.GameId);
                    NotificationsManager._.NewNotification(ScriptLocalization.Get("DisplayPlacePiece"), null);
                    NetHelpers.CheckForOpenGamesWhereItIsMyTurn();
                }
            }
            else
            {
                Db.Log("Message Received for game that does not exist on client");
            }
        });
    }

    /// <summary>
    /// A chat line of the game on screen, as it arrives from the other player.
    /// </summary>
    private void ReceiveChat(object sender, Assets._GarvoVoLibs.Net.Base.LPFeedEventArgs feedArgs)
    {
        var data = (garvoVo.BaseLogic.garvoVoMessaging.NotifyChatMessage) feedArgs.Message;
        // Chat for any game other than the one on screen is dropped.
        if (data.GameId != GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.CurrentGameGuid) return;
        var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.GetCurrentGameData().Data;
        // The side index is 1 when the sender is player two and 0 for anyone else, and the shown
        // name is looked up in Players by the sender's id.
        GameChatManager._.AddChat(data.Message, data.Sender == game.PlayerTwoID ? 1 : 0, game.Players[data.Sender].Name, true);
    }

    /// <summary>
    /// The end of an online game as the server tells it: the game on screen ends as it did there,
    /// unless it has already ended here, and then shows the rating changes; a game in the
    /// background has its entry updated.
    /// </summary>
    private void ReceiveGameEnded(object sender, Assets._GarvoVoLibs.Net.Base.LPFeedEventArgs feedArgs)
    {
        var data = (garvoVo.BaseLogic.garvoVoMessaging.NotifyGameEnded) feedArgs.Message;
        // A notice for a background game only refreshes its menu entry, and only if the game is
        // known here; an unknown id is dropped without a log entry.
        if (data.GameId != GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.CurrentGameGuid)
        {
            if (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.Games.ContainsKey(data.GameId)) MenuScreenManagerBase<PXWGame, PXWPlayer, PXWStatistics>._.UpdateGame(data.GameId);
            return;
        }
        var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>._.GetCurrentGameData().Data;
        // A surrender is checked before a time-out. The loser passed on is the first player id
        // that is not the winner, which with two players is the other player. When the game has
        // already ended here, neither branch runs and only the rankings are queued.
        if (!game.MetaGameInfos.GameEnded && data.Surrender) DisplaySurrender(game.Players.Keys.First(id => id != data.WinnerId), data.GameId);
        else if (!game.MetaGameInfos.GameEnded && !data.RegularWin) GameLogicController.EndGameBecauseOfDueTime(game, data.WinnerId, this);
        // After the move still waiting to be shown, whose end would clear the ratings.
        TryInteraction(new DisplayEndOfGameRankingCommand(data.Ranks, data.GameId));
    }

    public void DisplayStartTutorial()
    {
        TryDisplay(new DisplayStartTutorialCommand());
    }
}
