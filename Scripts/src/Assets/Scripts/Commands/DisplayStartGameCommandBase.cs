using System;
using System.Collections.Generic;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Starts a new game on screen: the game's own command creates the game data, this makes it
    /// the current game (with the players' pictures, and the computer players marked), swaps the
    /// menu for the game screen, lets the first board enter, plays "PlayStart" and the patch
    /// animation, and then asks for the game to be started (RequestReadyToPlay).
    /// </summary>
    public abstract class DisplayStartGameCommandBase<TGame, TPlayer, TStatistics> : ICommand
        where TGame : IBaseGameBase
    {
        protected bool local;
        protected GameType gameType;
        protected Guid[] aiplayers;
        protected List<PlayerIdNamePic> PlayerIdNamePics;
        protected Guid[] localPlayers;
        protected Guid gameId;
        protected int turntimeminutes;
        protected IAdditionalGameData additionalGameData;

        protected DisplayStartGameCommandBase(bool local, GameType gameType, Guid[] aiplayers, List<PlayerIdNamePic> players,
            Guid[] localplayers, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData)
        {
            this.local = local;
            this.gameType = gameType;
            this.aiplayers = aiplayers;
            PlayerIdNamePics = players;
            localPlayers = localplayers;
            gameId = gameid;
            this.turntimeminutes = turntimeminutes;
            this.additionalGameData = additionalGameData;
        }

        protected abstract GameData<TGame, TPlayer, TStatistics> CreateGameData();

        public Promise<Exception> Execute()
        {
            var deferred = new Deferred<Exception>();
            try
            {
                var game = CreateGameData();
                var players = game.Data.BasePlayersDict();
                foreach (var pic in PlayerIdNamePics)
                {
                    players[pic.Id].ImageUrl = pic.ImageUrl;
                }
                // The mark lets a saved game know its computer players when it is loaded again.
                foreach (var aiplayer in aiplayers)
                {
                    players[aiplayer].IsAI = true;
                }
                Enter(game, gameId, false, deferred);
            }
            catch (Exception exception)
            {
                deferred.Reject(exception);
            }
            return deferred.Promise();
        }

        /// <summary>
        /// Makes the game current, swaps the menu for the game screen (reloading or not), lets the
        /// first board enter, plays "PlayStart" and the patch animation, asks for the game to be
        /// started and resolves.
        /// </summary>
        internal static void Enter(GameData<TGame, TPlayer, TStatistics> game, Guid gameId, bool reloading, Deferred<Exception> deferred)
        {
            GameHolderBase<TGame, TPlayer, TStatistics>.Instance.Games[gameId] = game;
            GameHolderBase<TGame, TPlayer, TStatistics>.Instance.CurrentGameGuid = gameId;

            MenuScreenManagerBase<TGame, TPlayer, TStatistics>.Instance.gameObject.SetActive(false);
            MainGameScreenManager.Instance.gameObject.SetActive(true);
            MainGameScreenManager.Instance.InitGameScreen(reloading, false, gameId).Done(delegate
            {
                MainGameScreenManager.Instance.PlayerBoardManagers[0].GetComponent<zfTransformTweener>().StartTransition("Enter", null, false);
                zfTransitionQueueManager.Instance.Play("PlayStart", delegate
                {
                    MainGameScreenManager.Instance.DoPatchAnimation().Done(delegate
                    {
                        MessageManager.Instance.RequestReadyToPlay(gameId);
                        deferred.Resolve();
                    });
                });
            });
        }
    }
}
