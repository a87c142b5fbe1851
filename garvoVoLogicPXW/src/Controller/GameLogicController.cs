/*
 * Runs a two-player, turn-based board game: it builds the initial game state, applies each
 * player's actions, decides whose turn follows, and scores and closes the game. A player either
 * buys one of the first three remaining pieces or advances past the opponent for buttons. Buying
 * sets PieceToPlace; PlacePiece consumes it and moves the player's counter through MoveCounter,
 * which pays income and may queue a bonus piece by setting PieceToPlace again. PieceToPlace equal
 * to -1 means no placement is pending, and only then does CheckPlayerChange hand the turn to
 * whoever is behind on the time track. The game ends by scoring when both counters reach
 * EndTimeIndex, or through Surrender or EndGameBecauseOfDueTime.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.PXW.Model;
using garvoVo.Logic.PXW.Model.Dummies;
using garvoVo.BaseLogic.Social;

namespace garvoVo.Logic.PXW.Controller {
    /// <summary>
    ///     This class is the gateway to the PXWLogic and is the class that server should use to create games, update models and so on.
    ///     It also handles manager-calls.
    /// </summary>
    public class GameLogicController : IGameLogicController<PXWGame, PXWPlayer, PXWStatistics> {
        /// <summary>
        /// Builds a game from a custom description; the first and last entries of
        /// SortedPlayerNamePairs become player one and player two, and player one moves first.
        /// </summary>
        public PXWGame CreateNewGame(CustomGameDescription gd) {
            // The count is checked on Invitees, while the two players are taken from
            // SortedPlayerNamePairs.
            if (!(gd.Invitees.Count == 2)) throw new Exception("you need 2 players for LHB");
            var p1 = gd.SortedPlayerNamePairs.First();
            var p2 = gd.SortedPlayerNamePairs.Last();
            var pxwGame = CreateNewGame(gd.GameType, p1.Name, p2.Name, p1.Id, p2.Id, gd.GameId, gd.TurnTimeInMinutes);
            // Image URLs are set here because the static overload only takes names and ids;
            // indexing by Id assumes the created players carry the ids passed in.
            pxwGame.Players[p1.Id].ImageUrl = p1.ImageUrl;
            pxwGame.Players[p2.Id].ImageUrl = p2.ImageUrl;
            return pxwGame;
        }


        /// <summary>
        /// Starts the turn clock, then lets CheckPlayerChange announce the first turn; the current
        /// player keeps it unless the other player's TimeIndex is lower.
        /// </summary>
        public void StartGame(PXWGame game, IMessageManagerBase mm) {
            game.MetaGameInfos.NextTurnDueTime = DateTime.UtcNow + game.MetaGameInfos.TimeForTurn;
            // A null manager is replaced by a dummy; any manager passed in must implement
            // IPXWMessageManager or the cast throws InvalidCastException.
            if (mm == null) mm = new DummyMessageManager();
            CheckPlayerChange(game, (IPXWMessageManager)mm, new DummyAchievementManager());
        }

        public IAdditionalGameData GetAdditionalGameData(PXWGame game) {
            return new EmptyAdditionalGameData();
        }
        
        #region Methods

        /// <summary>
        /// Creates the full initial state: a time track ending at 53, income on every sixth space
        /// from 5 to 53, and bonus pieces on every sixth space from 26 to 50.
        /// </summary>
        public static PXWGame CreateNewGame(GameType gameType, string PlayerOneName, string PlayerTwoName,
            Guid playerOneId, Guid playerTwoId, Guid gameid, int turnTimeInMinutes) {
            var game = new PXWGame{
                CurrentPlayer = Guid.Empty,
                Id = gameid,
                MetaGameInfos = new MetaGameInfos {GameType = gameType, TimeForTurn = TimeSpan.FromMinutes(turnTimeInMinutes), GameStartDate = DateTime.UtcNow},
                EndTimeIndex = 53,
                IncomeIndexes = new List<int> {5, 11, 17, 23, 29, 35, 41, 47, 53},
                BonusPieceIndexes = new List<int> {26, 32, 38, 44, 50},
                PieceToPlace = -1,
                Bonus7x7 = Guid.Empty,
                TurnSteps = new List<TurnStep>(),
                PiecesLeft = new List<int>(),
                Players = new Dictionary<Guid, PXWPlayer>()
            };
            // The first turn deadline is counted from now using the turn length given in minutes.
            game.MetaGameInfos.NextTurnDueTime = DateTime.UtcNow + game.MetaGameInfos.TimeForTurn;
            game.PlayerOneID = playerOneId;
            game.PlayerTwoID = playerTwoId;
            // TurnSteps begins with one empty step.
            game.TurnSteps.Add(new TurnStep());

            // Generate Pieces
            game.AllPieces = PieceController.CreateAllPieces(game.PiecesLeft);

            // Generate Players
            var player1 = PlayerController.CreatePlayer(PlayerOneName, playerOneId);
            // If both players ended up with the same Id, the second Add would throw
            // ArgumentException.
            game.Players.Add(player1.Id, player1);
            var player2 = PlayerController.CreatePlayer(PlayerTwoName, playerTwoId);
            game.Players.Add(player2.Id, player2);

            game.CurrentPlayer = player1.Id;

            // A fresh random non-negative seed per game.
            game.StartSeed = new Random().Next();

            return game;
        }

        #region Player Actions

        /// <summary>
        /// Moves the current player to one space ahead of the opponent and pays one button per
        /// space moved. Example: player at 10, opponent at 14 gives new index 15, a move of 5 and 5
        /// buttons; with the opponent at 53 the target is capped at 53.
        /// </summary>
        public static void AdvanceAndEarn(PXWGame game, Guid playerID, IPXWMessageManager messageManager, IPXWAchievementManager achievementManager) {
            if (playerID != game.CurrentPlayer) throw new Exception("Wrong Player");
            if (game.PieceToPlace != -1) throw new Exception("Expecting piece placement");

            var player = game.Players[playerID];
            var oldTimeIndex = player.TimeIndex;
            var newTimeIndex = game.Players.First(p => p.Key != playerID).Value.TimeIndex + 1;
            if (newTimeIndex > game.EndTimeIndex) newTimeIndex = game.EndTimeIndex;
            var moveCounter = newTimeIndex - oldTimeIndex;

            // MoveCounter reads player.TimeIndex as the starting point, so the index must be
            // updated only after it runs, or the income spaces in between would be skipped.
            MoveCounter(game, playerID, moveCounter, messageManager, achievementManager);
            player.TimeIndex = newTimeIndex;
            player.Buttons += moveCounter;
            // Passes -1 as the income index, unlike track income, which passes its position in
            // IncomeIndexes.
            messageManager.DisplayButtonIncome(playerID, moveCounter, -1);
            // A bonus piece earned during the move must be placed before the turn can change;
            // PlacePiece then calls CheckPlayerChange.
            if (game.PieceToPlace > -1) messageManager.InteractionPlacePiece(playerID, game.PieceToPlace, true);
            else CheckPlayerChange(game, messageManager, achievementManager);
        }

        /// <summary>
        ///     This moves a player's counter ahead, collecting income and earning bonus pieces on the way.
        /// </summary>
        /// <param name="game"></param>
        /// <param name="playerID"></param>
        /// <param name="amount"></param>
        /// <param name="messageManager"></param>
        /// <param name="achievementManager"></param>
        private static void MoveCounter(PXWGame game, Guid playerID, int amount, IPXWMessageManager messageManager, IPXWAchievementManager achievementManager) {
            // Walks every space from the one after the start up to and including the target.
            // Example: from 3 with amount 4 it visits 4 to 7 and pays income on 5.
            var player = game.Players[playerID];
            var oldIndex = player.TimeIndex;
            var newIndex = player.TimeIndex + amount;
            var bonusIndex = -1;
            var actions = new List<Action>(); // these will be stored and later executed, so that they can be executed in the right order
            for (var i = oldIndex + 1; i <= newIndex; i++) {
                // collect income
                if (game.IncomeIndexes.Contains(i)) {
                    // achievementManager may be null; the null-conditional call skips the unlock
                    // then.
                    if (player.ButtonIncome > 9) achievementManager?.UnlockVeryPretty(playerID);
                    player.Buttons += player.ButtonIncome;
                    // The loop variable is copied so the queued lambda captures this space, not
                    // the value i holds when the loop ends.
                    var incomeIndex = i;
                    // The message carries the space's position in IncomeIndexes, e.g. space 17
                    // gives 2.
                    actions.Add(() => messageManager.DisplayButtonIncome(playerID, player.ButtonIncome, game.IncomeIndexes.IndexOf(incomeIndex)));
                }

                // Place bonuspieces
                if (game.BonusPieceIndexes.Contains(i) && i > game.Players.First(p => p.Key != playerID).Value.TimeIndex) {
                    // The enclosing check grants the bonus only when this space lies strictly
                    // ahead of the opponent's counter, so a space the opponent already reached
                    // gives nothing.
                    bonusIndex = game.BonusPieceIndexes.IndexOf(i);
                    // A per-iteration copy, because bonusIndex is shared across iterations and the
                    // lambda runs later.
                    var queuedBonusIndex = bonusIndex;
                    var hasFreeFields = false;
                    // Scans the board until the first empty field, PieceID 0, and leaves both
                    // loops as soon as one is found.
                    for (var x = 0; x < BoardController.BOARDLENGTH; x++) {
                        for (var y = 0; y < BoardController.BOARDLENGTH; y++) {
                            if (player.Board.Fields[x, y].PieceID == 0) {
                                hasFreeFields = true;
                                break;
                            }
                        }
                        if (hasFreeFields) break;
                    }
                    // If player has no free space for bonus piece it immediately discards it:
                    if (hasFreeFields) {
                        actions.Add(() => messageManager.DisplayEarnedBonusPiece(playerID, queuedBonusIndex + PieceController.BONUSPIECEBASEID));
                        // Bonus piece ids are the bonus position plus BONUSPIECEBASEID; setting
                        // PieceToPlace makes the callers request a placement instead of changing
                        // the turn.
                        game.PieceToPlace = queuedBonusIndex + PieceController.BONUSPIECEBASEID;
                    } else {
                        actions.Add(() => messageManager.DisplayDiscardBonusPiece(queuedBonusIndex + PieceController.BONUSPIECEBASEID));
                    }
                }
            }

            // check for taunt achievement: player lands on the other player's field
            var otherPlayerID = game.PlayerOneID;
            // The opponent is found through the two stored player ids.
            if (otherPlayerID == playerID) otherPlayerID = game.PlayerTwoID;
            // With AdvanceAndEarn the target is the opponent's index plus one, so a match there
            // only happens when the cap at EndTimeIndex brings both to the same space.
            if (game.Players[otherPlayerID].TimeIndex == newIndex) {
                achievementManager?.UnlockTaunt(playerID);
            }

            // Move
            messageManager.DisplayPlayerMoved(playerID, newIndex);
            // Queued income and bonus messages are sent after the move message, so clients see the
            // counter move first.
            foreach (var action in actions) {
                action();
            }
        }

        /// <summary>
        ///     Buys the piece if possible.
        /// </summary>
        /// <param name="game"></param>
        /// <param name="playerID"></param>
        /// <param name="pieceID"></param>
        /// <param name="messageManager"></param>
        /// <exception cref="Exception"></exception>
        public static void BuyPiece(PXWGame game, Guid playerID, int pieceID, IPXWMessageManager messageManager) {
            // Buys one of the first three pieces in PiecesLeft if the player can pay for it, then
            // waits for its placement.
            if (playerID != game.CurrentPlayer) throw new Exception("Wrong Player");
            var player = game.Players[playerID];
            if (!game.PiecesLeft.Contains(pieceID)) throw new Exception("Piece with id " + pieceID + " not available");
            // Only positions 0 to 2 of the queue can be bought.
            if (game.PiecesLeft.IndexOf(pieceID) > 2) throw new Exception("Piece with id " + pieceID + " unreachable");
            if (game.AllPieces[pieceID].ButtonCost > player.Buttons) throw new Exception("Not enough buttons to afford piece with id " + pieceID);
            if (game.PieceToPlace != -1) throw new Exception("Expecting Piece placement");

            var piece = game.AllPieces[pieceID];
            var piecesInFront = game.PiecesLeft.IndexOf(pieceID);
            // Each piece in front of the bought one moves to the back, so the queue continues
            // after it. Example: buying C from [A,B,C,D] gives [B,C,D,A], then [C,D,A,B], and
            // after removal [D,A,B].
            while (piecesInFront > 0) {
                var frontPiece = game.PiecesLeft[0];
                // Remove drops the first matching id, which is the front entry as long as ids in
                // the list are distinct.
                game.PiecesLeft.Remove(frontPiece);
                game.PiecesLeft.Add(frontPiece);
                messageManager.DisplayMovedPieceToBack(frontPiece);
                piecesInFront--;
            }
            game.PiecesLeft.Remove(pieceID);
            player.Buttons -= piece.ButtonCost;
            messageManager.DisplayButtonExpense(playerID, piece.ButtonCost);

            // While PieceToPlace is set, AdvanceAndEarn and BuyPiece both throw, so PlacePiece
            // must come next.
            game.PieceToPlace = pieceID;
            messageManager.InteractionPlacePiece(playerID, pieceID, true);
        }

        /// <summary>
        /// Places the pending piece with the requested rotation and flip, raises income, then moves
        /// the counter by the piece's time cost.
        /// </summary>
        public static void PlacePiece(PXWGame game, Guid playerID, int pieceID, int orientation, bool flipped, Coordinate coordinate, IPXWMessageManager messageManager, IPXWAchievementManager achievementManager) {
            if (playerID != game.CurrentPlayer) throw new Exception("Wrong Player");
            var player = game.Players[playerID];
            if (game.PieceToPlace != pieceID) throw new Exception("Not expecting placement of " + pieceID + " but of " + game.PieceToPlace);
            var piece = game.AllPieces[pieceID];
            // Orientation is rebuilt from the reset state: orientation clockwise turns, then an
            // optional flip; zero or a negative value leaves the reset orientation.
            PieceController.ResetOrientation(piece);
            for (var i = 0; i < orientation; i++) {
                PieceController.TurnClockwise(piece);
            }
            if (flipped) {
                PieceController.Flip(piece);
            }

            BoardController.PlacePiece(game, playerID, piece, coordinate, false, messageManager, achievementManager);
            // Cleared before MoveCounter so that a bonus piece earned during this move can set
            // PieceToPlace again without being wiped.
            game.PieceToPlace = -1;
            // Income rises before moving, so income spaces crossed in this same move already pay
            // the new amount.
            player.ButtonIncome += piece.ButtonGain;
            // Move
            var oldTimeIndex = player.TimeIndex;
            var newTimeIndex = oldTimeIndex + piece.TimeCost;
            if (newTimeIndex > game.EndTimeIndex) newTimeIndex = game.EndTimeIndex;
            var moveCounter = newTimeIndex - oldTimeIndex;
            // A zero move, for example at the end of the track, skips MoveCounter.
            if (moveCounter != 0) MoveCounter(game, playerID, moveCounter, messageManager, achievementManager);

            // Set after MoveCounter because it scans from the old index.
            player.TimeIndex = newTimeIndex;

        // A pending bonus piece keeps the turn with this player.
        if (game.PieceToPlace > -1) messageManager.InteractionPlacePiece(playerID, game.PieceToPlace, true);
            else CheckPlayerChange(game, messageManager, achievementManager);
        }

        /// <summary>
        ///     Checks all game states, including do the other player still has time units for turn. If there is take his turn, else take the turn of this player.
        /// </summary>
        /// <param name="game"></param>
        /// <returns>Returns if game is ended.</returns>
        public static bool CheckPlayerChange(PXWGame game, IPXWMessageManager messageManager, IPXWAchievementManager achievementManager) {
            var ret = false;
            // Nothing changes while a placement is pending.
            if (game.PieceToPlace != -1) return false;
            var oldPlayer = game.Players[game.CurrentPlayer];
            var anotherPlayer = game.Players.First(p => p.Key != game.CurrentPlayer).Value;
            // The turn passes only to a player strictly behind; on a tie the current player moves
            // again. Example: current at 20, other at 18 switches; other at 20 does not. The
            // deadline is reset only on a switch.
            if (anotherPlayer.TimeIndex < oldPlayer.TimeIndex) {
                game.MetaGameInfos.NextTurnDueTime = DateTime.UtcNow + game.MetaGameInfos.TimeForTurn;
                game.CurrentPlayer = anotherPlayer.Id;
            }
            game.PieceToPlace = -1;
            // The game ends only when both counters sit on EndTimeIndex.
            if (oldPlayer.TimeIndex == game.EndTimeIndex && anotherPlayer.TimeIndex == game.EndTimeIndex) {
                ret = true;
                DoEndGame(game, messageManager);
            }
            else {
                var canBuyPiece = false;
                // Looks for a piece among the first three that fits the current player's board and
                // is affordable.
                for (var i = 0; i < 3; i++) {
                    if (i >= game.PiecesLeft.Count) break;
                    var piece = game.AllPieces[game.PiecesLeft[i]];
                    if (PieceController.CanPlacePiece(piece, game.Players[game.CurrentPlayer], game, messageManager)) {
                        if (game.Players[game.CurrentPlayer].Buttons < piece.ButtonCost) continue;
                        canBuyPiece = true;
                        break;
                    }
                }
                // A normal turn is shown when the network game version is below 108, a piece is
                // buyable, or the game type is none of the three listed; otherwise the turn is
                // skipped by advancing, which calls this method again.
                if (game.NetworkGameInfos.Version < 108 || canBuyPiece || (game.MetaGameInfos.GameType != GameType.OnlineQuickGame && game.MetaGameInfos.GameType != GameType.OnlineFriendGame && game.MetaGameInfos.GameType != GameType.EmailComputerGame)) messageManager.DisplayPlayerTurn(game.CurrentPlayer);
                else {
                    messageManager.DisplayPlayerSkipTurn(game.CurrentPlayer);
                    AdvanceAndEarn(game, game.CurrentPlayer, messageManager, achievementManager);
                }
            }

            return ret;
        }

        /// <summary>
        ///     Calculates points at end of game including counting holes, 7x7 bonus and buttons.
        /// </summary>
        /// <param name="game"></param>
        private static void DoEndGame(PXWGame game, IPXWMessageManager messageManager) {
            // For each player Score is buttons plus 7 for the bonus plus 2 per filled field, and
            // ClassicScore is buttons plus 7 minus 2 per empty field. Example: 20 buttons, 30
            // filled, 10 empty, no bonus gives Score 80 and ClassicScore 0.
            foreach (var player in game.Players.Values) {
                var result = player.Buttons;
                int resultClassic = result;
                player.Stats.Holes = 0;
                player.Stats.HoleScore = 0;
                player.Stats.BonusScore = 0;
                if (game.Bonus7x7 == player.Id) {
                    result += 7;
                    resultClassic += 7;
                    player.Stats.BonusScore = 7;
                }

                for (var x = 0; x < BoardController.BOARDLENGTH; x++) {
                    for (var y = 0; y < BoardController.BOARDLENGTH; y++) {
                        if (player.Board.Fields[x, y].PieceID != 0) {
                            player.Stats.PatchScore += 2;
                            result += 2;
                        }
                        else {
                            player.Stats.Holes += 1;
                            player.Stats.HoleScore -= 2;
                            resultClassic -= 2;
                        }
                    }
                }

                player.Score = result;
                player.ClassicScore = resultClassic;
            }

            var p1 = game.Players[game.PlayerOneID];
            var p2 = game.Players[game.PlayerTwoID];

            var winnerid = Guid.Empty;
            // The winner is decided by Score, not ClassicScore.
            if (p1.Score > p2.Score) {
                winnerid = p1.Id;
            }
            else if (p2.Score > p1.Score) {
                winnerid = p2.Id;
            }
            else {
                // On a tie the player who is not current wins.
                winnerid = game.Players.Keys.First(g => g != game.CurrentPlayer);
            }
            game.MetaGameInfos.GameEnded = true;
            game.MetaGameInfos.WinnerId = winnerid;
            game.MetaGameInfos.GameEndDate = DateTime.UtcNow;
            var losingid = game.Players.Values.Select(player => player.Id).First(id => id != winnerid);
            if (game.MetaGameInfos.PlayerIdRankDictionary == null) {
                game.MetaGameInfos.PlayerIdRankDictionary = new Dictionary<Guid, int>();
            }
            // The winner gets rank 1 and the loser rank 0.
            game.MetaGameInfos.PlayerIdRankDictionary[winnerid] = 1;
            game.MetaGameInfos.PlayerIdRankDictionary[losingid] = 0;

            messageManager.DisplayEndGame(winnerid, true, false);
        }

        /// <summary>
        /// The player who is not surrendering is the winner; ranks are written the same way as at a
        /// normal end.
        /// </summary>
        public static void Surrender(PXWGame game, Guid surrenderId, IPXWMessageManager messageManager) {
            var other = game.Players.Values.FirstOrDefault(p => p.Id != surrenderId);
            game.MetaGameInfos.WinnerId = other.Id;
            game.MetaGameInfos.GameEnded = true;
            game.MetaGameInfos.GameEndDate = DateTime.UtcNow;
            var winnerid = game.MetaGameInfos.WinnerId;
            var losingid = Guid.Empty;
            foreach (var player in game.Players.Values) {
                // With two players this leaves the surrendering player as the loser.
                if (player.Id != winnerid) losingid = player.Id;
            }
            if (game.MetaGameInfos.PlayerIdRankDictionary == null) {
                game.MetaGameInfos.PlayerIdRankDictionary = new Dictionary<Guid, int>();
            }
            game.MetaGameInfos.PlayerIdRankDictionary[winnerid] = 1;
            game.MetaGameInfos.PlayerIdRankDictionary[losingid] = 0;

            messageManager.DisplayEndGame(other.Id, true, true);
        }

        /// <summary>
        ///     Undoes the last step of the LHB Game.
        /// </summary>
        /// <param name="game"></param>
        public static bool SetGameToPreviousState(PXWGame game) {
            // Without a stored state only a pending bought piece is cleared; ids below
            // BONUSPIECEBASEID are bought pieces, and -1 stays -1.
            if (game.PreviousState == null) {
                if (game.PieceToPlace < PieceController.BONUSPIECEBASEID) game.PieceToPlace = -1; // bonuspieces could not be undone.
                return false;
            }

            // The return value tells whether the undo gives the turn back to another player.
            var newPlayer = game.CurrentPlayer != game.PreviousState.CurrentPlayer;

            var previousState = game.PreviousState;
            game.Players = previousState.Players;
            game.CurrentPlayer = previousState.CurrentPlayer;

            game.PiecesLeft = previousState.PiecesLeft;
            game.Bonus7x7 = previousState.Bonus7x7;
            // Cleared so only one step can be undone.
            game.PreviousState = null;

            game.PieceToPlace = previousState.PieceToPlace;

            // A restored pending placement survives only when it is a bonus piece.
            if (game.PieceToPlace < PieceController.BONUSPIECEBASEID) game.PieceToPlace = -1; // bonuspieces could not be undone.
            return newPlayer;
        }

        /// <summary>
        /// Is called when time runs out.
        /// End the game.
        /// </summary>
        /// <param name="game"></param>
        /// <param name="winner">The player with remaining time.</param>
        public static void EndGameBecauseOfDueTime(PXWGame game, Guid winner, IPXWMessageManager messageManager) {
            // The caller names the winner; the other player becomes the loser and ranks are stored
            // as at a normal end.
            game.MetaGameInfos.GameEnded = true;
            game.MetaGameInfos.WinnerId = winner;
            game.MetaGameInfos.GameEndDate = DateTime.UtcNow;
            var winnerid = game.MetaGameInfos.WinnerId;
            var losingid = game.Players.Values.Select(player => player.Id).First(id => id != winnerid);
            if (game.MetaGameInfos.PlayerIdRankDictionary == null) {
                game.MetaGameInfos.PlayerIdRankDictionary = new Dictionary<Guid, int>();
            }
            game.MetaGameInfos.PlayerIdRankDictionary[winnerid] = 1;
            game.MetaGameInfos.PlayerIdRankDictionary[losingid] = 0;
            messageManager.DisplayEndGame(winner, false, false);
        }

        #endregion Methods

        #endregion
    }
}
