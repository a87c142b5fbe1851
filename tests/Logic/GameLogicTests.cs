/*
 * Checks the game rules on the logic controller alone, without the scene. Games come from
 * CreateNewGame, and moves go through the static BuyPiece, PlacePiece and AdvanceAndEarn and
 * related calls. A recording message manager captures, in order and with their arguments, the
 * display and request messages these calls send. Helpers build a game with a chosen circle order
 * and version, and list a board's filled cells. The later tests let the AI classes play turns or
 * whole games through the same manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.PXW.AI;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Messages.Messages;
using garvoVo.Logic.PXW.Model;
using Newtonsoft.Json;
using Xunit;

namespace PXW.Tests.Logic
{
    public class GameLogicTests
    {
        /// <summary>
        /// Ids for the two players, shared by every test in the class; NewGame passes Ann first,
        /// and the tests treat her as the starting player.
        /// </summary>
        private static readonly Guid Ann = Guid.NewGuid();
        private static readonly Guid Bob = Guid.NewGuid();

        /// <summary>A game as the client starts it, with the circle in the order given.</summary>
        private static PXWGame NewGame(GameType type = GameType.AI, int version = 0, params int[] circle)
        {
            var game = GameLogicController.CreateNewGame(type, "Ann", "Bob", Ann, Bob, Guid.NewGuid(), 60);
            // The version decides the skip rule tested below; 0 leaves that rule off, even for
            // online games.
            game.NetworkGameInfos = new NetworkGameInfos { Version = version };
            if (circle.Length > 0)
                game.PiecesLeft = circle.Concat(game.PiecesLeft.Except(circle)).ToList();
            return game;
        }

        /// <summary>
        /// Collects every field with a non-zero piece id on the player's 9×9 board as an (x, y)
        /// pair.
        /// </summary>
        private static HashSet<(int, int)> Filled(PXWGame game, Guid player)
        {
            var cells = new HashSet<(int, int)>();
            for (var x = 0; x < 9; x++)
                for (var y = 0; y < 9; y++)
                    if (game.Players[player].Board.Fields[x, y].PieceID != 0) cells.Add((x, y));
            return cells;
        }

        [Fact]
        public void NewGameFromADescriptionSetsUpBothPlayersAndTheCircleAndStartShowsTheFirstTurn()
        {
            var description = new CustomGameDescription
            {
                GameId = Guid.NewGuid(), GameType = GameType.OnlineFriendGame, TurnTimeInMinutes = 30,
                Invitees = new List<Guid> { Ann, Bob },
                SortedPlayerNamePairs = new List<PlayerIdNamePic>
                {
                    new PlayerIdNamePic { Id = Ann, Name = "Ann", ImageUrl = "ann.png" },
                    new PlayerIdNamePic { Id = Bob, Name = "Bob", ImageUrl = "bob.png" }
                }
            };
            var controller = new GameLogicController();
            // The description's first sorted pair becomes the current player, and each player
            // keeps the image url given for them.
            var game = controller.CreateNewGame(description);

            Assert.Equal(description.GameId, game.Id);
            Assert.Equal(Ann, game.CurrentPlayer);
            Assert.Equal("bob.png", game.Players[Bob].ImageUrl);
            Assert.All(game.Players.Values, p => Assert.Equal(5, p.Buttons));
            // There are 33 patches numbered 1 to 33; the last in the circle costs 2 buttons and 1
            // time and covers 2 cells.
            Assert.Equal(Enumerable.Range(1, 33), game.PiecesLeft.OrderBy(id => id));
            var last = game.AllPieces[game.PiecesLeft.Last()];
            Assert.Equal((2, 1, 2), (last.ButtonCost, last.TimeCost, last.ShapeCoordinates.Count));

            game.NetworkGameInfos = new NetworkGameInfos();
            var (manager, recorder) = RecordingMessageManager.Create(game);
            // Starting a game whose first player has buttons to spend emits only the turn display,
            // for that player.
            controller.StartGame(game, manager);
            Assert.Equal(new[] { "DisplayPlayerTurn" }, recorder.Names);
            Assert.Equal(Ann, recorder.Last("DisplayPlayerTurn")[0]);

            description.Invitees.RemoveAt(1);
            // With a single invitee left, creation throws.
            Assert.Throws<Exception>(() => controller.CreateNewGame(description));
        }

        [Fact]
        public void BuyingAPatchTurnsTheOnesBeforeItToTheBackPaysAndAsksForItsPlacement()
        {
            var game = NewGame(circle: new[] { 5, 7, 2 });
            var (manager, recorder) = RecordingMessageManager.Create(game);

            // Patch 2 is third in the circle: the two patches before it go to the back, then the
            // cost is paid and placement is requested.
            GameLogicController.BuyPiece(game, Ann, 2, manager);

            Assert.Equal(new[] { "DisplayMovedPieceToBack", "DisplayMovedPieceToBack", "DisplayButtonExpense", "InteractionPlacePiece" }, recorder.Names);
            // Of the 32 patches left, the last two are 5 and 7; Ann's 5 buttons minus the cost of
            // 2 leave 3.
            Assert.Equal(new[] { 5, 7 }, game.PiecesLeft.Skip(30));
            Assert.DoesNotContain(2, game.PiecesLeft);
            Assert.Equal(3, game.Players[Ann].Buttons);
            Assert.Equal(2, game.PieceToPlace);
        }

        [Fact]
        public void PlacingATurnedAndFlippedPatchFillsItsCellsMovesTimeAndPassesTheTurn()
        {
            var game = NewGame(circle: new[] { 5, 2, 3 });
            var (manager, recorder) = RecordingMessageManager.Create(game);
            GameLogicController.BuyPiece(game, Ann, 5, manager);

            // At orientation 1, flipped, at (0,0), the patch fills the four cells below. Its time
            // cost moves Ann to 2, and the patch adds income 1.
            GameLogicController.PlacePiece(game, Ann, 5, 1, true, new Coordinate { X = 0, Y = 0 }, manager, null);

            Assert.Equal(new HashSet<(int, int)> { (0, 0), (1, 0), (1, 1), (1, 2) }, Filled(game, Ann));
            Assert.Equal(2, game.Players[Ann].TimeIndex);
            Assert.Equal(1, game.Players[Ann].ButtonIncome);
            Assert.Equal(-1, game.PieceToPlace);
            Assert.Equal(Bob, game.CurrentPlayer);
            // Skip(2) passes over the buy's expense and placement-request messages, since patch 5
            // had nothing before it to move back.
            Assert.Equal(new[] { "DisplayPlacedPiece", "DisplayPlayerMoved", "DisplayPlayerTurn" }, recorder.Names.Skip(2));
        }

        [Fact]
        public void AdvancingMovesOneSpacePastTheOpponentForAButtonASpace()
        {
            var game = NewGame();
            // With the opponent at 3, Ann moves to 4, one space past, and earns a button per
            // space: 5 + 4 = 9.
            game.Players[Bob].TimeIndex = 3;
            var (manager, recorder) = RecordingMessageManager.Create(game);

            GameLogicController.AdvanceAndEarn(game, Ann, manager, null);

            Assert.Equal(4, game.Players[Ann].TimeIndex);
            Assert.Equal(9, game.Players[Ann].Buttons);
            Assert.Equal(new object[] { Ann, 4, -1 }, recorder.Last("DisplayButtonIncome"));
            Assert.Equal(Bob, game.CurrentPlayer);
        }

        [Fact]
        public void AGameOfAdvancesEndsWhenBothReachTheLastSpaceWithScoresRanksAndAWinner()
        {
            var game = NewGame();
            var (manager, recorder) = RecordingMessageManager.Create(game);
            // All 81 cells, row by row; each bonus patch earned in this advance-only game takes
            // the next one.
            var free = new Queue<Coordinate>(Enumerable.Range(0, 81).Select(i => new Coordinate { X = i % 9, Y = i / 9 }));

            while (!game.MetaGameInfos.GameEnded)
            {
                // Nothing is bought here, so PieceToPlace differs from -1 only when a bonus patch
                // waits to be placed.
                if (game.PieceToPlace != -1)
                    GameLogicController.PlacePiece(game, game.CurrentPlayer, game.PieceToPlace, 0, false, free.Dequeue(), manager, null);
                else
                    GameLogicController.AdvanceAndEarn(game, game.CurrentPlayer, manager, null);
            }

            Assert.All(game.Players.Values, p => Assert.Equal(53, p.TimeIndex));
            foreach (var player in game.Players.Values)
            {
                var filled = Filled(game, player.Id).Count;
                // The score is buttons plus 2 per filled cell; the classic score is buttons minus
                // 2 per empty cell.
                Assert.Equal(player.Buttons + 2 * filled, player.Score);
                Assert.Equal(player.Buttons - 2 * (81 - filled), player.ClassicScore);
            }
            var winner = game.Players.Values.OrderByDescending(p => p.Score).First();
            // A strict lead, so only one player can be the expected winner.
            Assert.True(winner.Score > game.Players.Values.Min(p => p.Score));
            Assert.Equal(winner.Id, game.MetaGameInfos.WinnerId);
            Assert.Equal(1, game.MetaGameInfos.PlayerIdRankDictionary[winner.Id]);
            Assert.Equal(new object[] { winner.Id, true, false }, recorder.Last("DisplayEndGame"));
            // Five bonus patches are earned over the whole track.
            Assert.Equal(5, recorder.Names.Count(n => n == "DisplayEarnedBonusPiece"));
        }

        [Fact]
        public void OnATieTheOneWhoMovedKeepsTheTurnAndTheOtherWins()
        {
            var game = NewGame();
            // Ann moves from 52 to 53 for one button, matching Bob's 6. With equal scores she
            // keeps the turn, and Bob is the winner.
            game.Players[Ann].TimeIndex = 52;
            game.Players[Bob].TimeIndex = 53;
            game.Players[Bob].Buttons = 6;
            var (manager, recorder) = RecordingMessageManager.Create(game);

            GameLogicController.AdvanceAndEarn(game, Ann, manager, null);

            Assert.Equal(Ann, game.CurrentPlayer);
            Assert.Equal(game.Players[Ann].Score, game.Players[Bob].Score);
            Assert.Equal(Bob, game.MetaGameInfos.WinnerId);
        }

        [Fact]
        public void TheBehindPlayerMovesAndOnATieTheMoverKeepsTheTurn()
        {
            var game = NewGame();
            var (manager, _) = RecordingMessageManager.Create(game);
            game.Players[Ann].TimeIndex = 4;
            game.Players[Bob].TimeIndex = 4;
            // At equal positions CheckPlayerChange reports no change and the current player stays;
            // once Ann is ahead at 5, the turn goes to Bob.
            Assert.False(GameLogicController.CheckPlayerChange(game, manager, null));
            Assert.Equal(Ann, game.CurrentPlayer);
            game.Players[Ann].TimeIndex = 5;
            GameLogicController.CheckPlayerChange(game, manager, null);
            Assert.Equal(Bob, game.CurrentPlayer);
        }

        [Theory]
        [InlineData(GameType.OnlineQuickGame, 108, true)]
        [InlineData(GameType.OnlineQuickGame, 107, false)]
        [InlineData(GameType.AI, 108, false)]
        public void APlayerWhoCanBuyNothingIsSkippedOnlyInOnlineGamesFromVersion108(GameType type, int version, bool skipped)
        {
            // Circle 1,2,3 comes first and Ann has no buttons, so she can buy none of the patches
            // in reach.
            var game = NewGame(type, version, 1, 2, 3);
            game.Players[Ann].Buttons = 0;
            var (manager, recorder) = RecordingMessageManager.Create(game);

            new GameLogicController().StartGame(game, manager);

            Assert.Equal(skipped, recorder.Names.Contains("DisplayPlayerSkipTurn"));
            Assert.Equal(skipped ? Bob : Ann, game.CurrentPlayer);
            // A skip moves Ann to 1 and hands the turn to Bob; without it she stays at 0 and keeps
            // the turn.
            Assert.Equal(skipped ? 1 : 0, game.Players[Ann].TimeIndex);
        }

        [Fact]
        public void SurrenderAndDueTimeEndTheGameForTheOtherPlayer()
        {
            var game = NewGame();
            var (manager, recorder) = RecordingMessageManager.Create(game);
            // Surrender ranks the surrendering player 0 and names Bob as winner; its end flags
            // differ from those of a due-time end.
            GameLogicController.Surrender(game, Ann, manager);
            Assert.True(game.MetaGameInfos.GameEnded);
            Assert.Equal(0, game.MetaGameInfos.PlayerIdRankDictionary[Ann]);
            Assert.Equal(new object[] { Bob, true, true }, recorder.Last("DisplayEndGame"));

            game = NewGame();
            // Ending for due time with Ann leaves her as winner with rank 1.
            GameLogicController.EndGameBecauseOfDueTime(game, Ann, manager);
            Assert.Equal(Ann, game.MetaGameInfos.WinnerId);
            Assert.Equal(1, game.MetaGameInfos.PlayerIdRankDictionary[Ann]);
            Assert.Equal(new object[] { Ann, false, false }, recorder.Last("DisplayEndGame"));
        }

        [Fact]
        public void UndoRestoresTheStateBeforeTheLastStepOnce()
        {
            var game = NewGame(circle: new[] { 5, 2, 3 });
            var (manager, _) = RecordingMessageManager.Create(game);
            // A JSON round trip builds a separate copy of the game as the state to go back to, so
            // the buy below leaves that copy unchanged.
            game.PreviousState = JsonConvert.DeserializeObject<PXWGame>(JsonConvert.SerializeObject(game));
            GameLogicController.BuyPiece(game, Ann, 2, manager);

            // The call returns false here, yet the circle, Ann's buttons and the placement request
            // are back to the snapshot, and the snapshot is cleared.
            Assert.False(GameLogicController.SetGameToPreviousState(game));
            Assert.Equal(new[] { 5, 2, 3 }, game.PiecesLeft.Take(3));
            Assert.Equal(5, game.Players[Ann].Buttons);
            Assert.Equal(-1, game.PieceToPlace);
            Assert.Null(game.PreviousState);

            // With no snapshot left, a second undo changes nothing.
            game.PieceToPlace = 1000;
            Assert.False(GameLogicController.SetGameToPreviousState(game));
            Assert.Equal(1000, game.PieceToPlace);
        }

        [Theory]
        [InlineData(typeof(PXWTestAI), typeof(PXWEasyAI))]
        [InlineData(typeof(PXWHardAI), typeof(PXWTestAI))]
        [InlineData(typeof(PXWEasyAI), typeof(PXWHardAI))]
        public void TwoComputerPlayersPlayAWholeGameToAWinner(Type first, Type second)
        {
            var game = NewGame();
            var (manager, recorder) = RecordingMessageManager.Create(game);
            // With an AI set for both players, the single StartGame call below plays the game
            // through to its end.
            recorder.AIs[Ann] = (IpxwAI) Activator.CreateInstance(first);
            recorder.AIs[Bob] = (IpxwAI) Activator.CreateInstance(second);

            new GameLogicController().StartGame(game, manager);

            Assert.True(game.MetaGameInfos.GameEnded);
            Assert.Contains(game.MetaGameInfos.WinnerId, new[] { Ann, Bob });
            Assert.Contains("RequestBuyPiece", recorder.Names);
            // Every placed patch is either bought or an earned bonus, and each placement ends up
            // on a board.
            Assert.Equal(recorder.Names.Count(n => n == "RequestBuyPiece") + recorder.Names.Count(n => n == "DisplayEarnedBonusPiece"),
                recorder.Names.Count(n => n == "DisplayPlacedPiece"));
            Assert.Equal(game.Players.Values.Sum(p => p.Board.PieceTuples.Count), recorder.Names.Count(n => n == "DisplayPlacedPiece"));
        }

        [Theory]
        [InlineData(typeof(PXWEasyAI))]
        [InlineData(typeof(PXWTestAI))]
        [InlineData(typeof(PXWHardAI))]
        public void AComputerPlayersTurnLeavesEveryPatchInItsBaseOrientation(Type level)
        {
            // Circle 2,3,33 comes first, and Ann's board is filled except column 4, where Fill's
            // condition is false.
            var game = NewGame(GameType.AI, 0, 2, 3, 33);
            RulesTests.Fill(game, Ann, (x, y) => x != 4);
            var (manager, _) = RecordingMessageManager.Create(game);

            ((IpxwAI) Activator.CreateInstance(level)).DoPlayerTurn(game, game.Players[Ann], manager);

            // Whatever the AI tried while choosing, every patch definition ends up in orientation
            // 0 and unflipped.
            Assert.All(game.AllPieces.Values, p => Assert.Equal((0, false), (p.Orientation, p.Flipped)));
        }

        [Theory]
        [InlineData(typeof(PXWEasyAI))]
        [InlineData(typeof(PXWTestAI))]
        [InlineData(typeof(PXWHardAI))]
        public void AComputerPlayerBuysFromTheLastTwoPatchesOfTheCircle(Type level)
        {
            var game = NewGame();
            // Only two patches remain in the circle.
            game.PiecesLeft = new List<int> { 2, 3 };
            var (manager, recorder) = RecordingMessageManager.Create(game);

            ((IpxwAI) Activator.CreateInstance(level)).DoPlayerTurn(game, game.Players[Ann], manager);

            Assert.Contains((int) recorder.Last("RequestBuyPiece")[1], new[] { 2, 3 });
        }

        [Fact]
        public void TheHardPlayerPlacesABonusPatchWhereEverySpotLeavesAHole()
        {
            var game = NewGame();
            // Only (4,4) and (5,4) stay open; after the waiting bonus patch is placed, one of them
            // is still free, giving 80 filled cells.
            RulesTests.Fill(game, Ann, (x, y) => !(y == 4 && (x == 4 || x == 5)));
            game.PieceToPlace = 1000;
            var (manager, _) = RecordingMessageManager.Create(game);

            new PXWHardAI().DoPlacePiece(game, game.Players[Ann], manager);

            Assert.Equal(80, Filled(game, Ann).Count);
        }

        [Fact]
        public void StatisticsCombineAddsCountersAndMessagesCarryTheirTypeName()
        {
            var combined = (PXWStatistics) new PXWStatistics().Combine(
                new PXWStatistics { PlayedMatches = 2, WonMatches = 1, HighestELOScore = 1300, PatchScore = 10, Holes = 3 },
                new PXWStatistics { PlayedMatches = 3, LostMatches = 2, HighestELOScore = 1200, PatchScore = 4, Holes = 2 });
            // The counters add up (5 played, 14 patch score, 5 holes), the highest ELO is the
            // larger 1300, and the current ELO comes out as 1200.
            Assert.Equal((5, 1, 2, 1300, 14, 1200, 5), (combined.PlayedMatches, combined.WonMatches, combined.LostMatches, combined.HighestELOScore, combined.PatchScore, combined.CurrentELOScore, combined.Holes));

            // Each message reports its class's full name as its type.
            Assert.Equal(typeof(RequestBuyPieceMessage).FullName, new RequestBuyPieceMessage().MessageType);
            Assert.Equal(typeof(RequestPlacePieceMessage).FullName, new RequestPlacePieceMessage(Ann, 1, 0, false, new Coordinate()).MessageType);
            Assert.Equal(typeof(RequestAdvanceAndEarnMessage).FullName, new RequestAdvanceAndEarnMessage().MessageType);
        }
    }
}
