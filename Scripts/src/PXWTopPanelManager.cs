/*
 * Drives the top bar for PXW matches: the back button asks to return to the menu or to quit
 * depending on the screen state, and UpdateData refreshes the turn timer for the current match
 * held in GameHolderBase. When an Async or RandomChallenge match passes its due time while it
 * isn't a local player's turn, the victory button appears; DoVictory then reports the timeout win
 * locally and to the server, and moves to GameEnded once the server confirms. The matchmaker
 * button opens the matchmaking selector.
 */
using System;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.PXW.Model;
using I2.Loc;
using UnityEngine;

public class PXWTopPanelManager : TopPanelManager
{

        /// <summary>
        /// All in-game states (playing, ended, calculation, skip) confirm before going back to the
        /// menu; InMenu confirms before quitting the app; any other state ignores the back press.
        /// </summary>
        protected override void BackPressed()
        {
            switch (State)
            {
                case GameState.InGame:
                case GameState.GameEnded:
                case GameState.Calculation:
                case GameState.Skip:
                    YesNoActionPanelManager.Instance.Init(ScriptLocalization.Get("Really Menu"), () => { MessageManager.Instance.RequestBackToMenu(); },
                        () => { }, "Cancel", "OK");

                    break;
                case GameState.InMenu:
                    YesNoActionPanelManager.Instance.Init (ScriptLocalization.Get("Really quit"), Application.Quit, () => { }, "Cancel", "OK");
                    break;
            }
        }

    protected override void UpdateData()
    {

        // Only the InGame state touches the timer, and an empty current game Guid drops back to
        // the menu first.
        if(State == GameState.InGame)
        {
            if (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid == Guid.Empty)
            {
                ChangeState(GameState.InMenu);
                return;
            }
            if (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games.ContainsKey(GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid) && 
                (GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid].Data.MetaGameInfos.GameType == GameType.Async || GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid].Data.MetaGameInfos.GameType == GameType.RandomChallenge))
            {
                // While the screen reloads this branch is skipped and control falls to the block
                // below, which blanks the timer and hides the victory button.
                if (!MainGameScreenManager.Instance.Reloading)
                {
                    {
                        // The due time is converted to UTC before the server clock is subtracted;
                        // a negative result means the turn deadline has passed.
                        TimeSpan timeLeft =
                            GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid].Data.MetaGameInfos.NextTurnDueTime.ToUniversalTime() -
                                     ServerTimeHolder.Instance.Time;

                        // Cyan marks player one's turn, yellow anyone else's.
                        if (
                            GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().Data.CurrentPlayer ==
                            GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().Data.PlayerOneID)
                            timer.color = Color.cyan;
                        else
                            timer.color = Color.yellow;

                        if (timeLeft.TotalMilliseconds < 0)
                        {
                            timer.text = ScriptLocalization.Get("Out of Time");
                            var gamedata = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid];
                            // Victory is offered only when the player who ran out of time isn't
                            // local and the game hasn't ended yet.
                            if(!gamedata.LocalPlayers.Contains(gamedata.Data.CurrentPlayer) && !MainGameScreenManager.Instance.Reloading && gamedata.Data.MetaGameInfos.GameEnded == false)
                                SetVictoryState(true);
                        }
                        else if (
                            GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid].Data.MetaGameInfos.NextTurnDueTime ==
                            DateTime.MaxValue)
                        {
                            // A due time of DateTime.MaxValue means no deadline, so the timer
                            // stays blank.
                            SetVictoryState(false);
                            timer.text = string.Empty;
                        }
                        else
                        {
                            // Hours aren't capped at 24: 26 h 5 min 9 s left shows as "26:05:09".
                            timer.text = ((int)timeLeft.TotalHours).ToString("00") + ":" + timeLeft.Minutes.ToString("00") + ":" +
                                         timeLeft.Seconds.ToString("00");
                            SetVictoryState(false);
                        }
                    }
                    return;
                }
            }
            // Tutorial matches keep whatever the timer shows; any other match, or one not held
            // (yet), gets a cleared timer and no victory button.
            if (!GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games.ContainsKey(GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid) || GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.Games[GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid].Data.MetaGameInfos.GameType != GameType.Tutorial)
            {
                timer.text = string.Empty;
                SetVictoryState(false);
            }
        }
    }

    public override void MatchMakerClicked()
    {
        SoundManager.Instance.Play("Click");
        MatchmakingSelectManager.Instance.Init(false);
    }

    protected override void DoVictory()
    {
        var gamedata = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData();
        if (gamedata == null)
            return;

        // winningPlayer is 1 when the player to move, who timed out, is PlayerOneID, and 0
        // otherwise.
        var winningPlayer = 0;
        
        if (gamedata.Data.CurrentPlayer == gamedata.Data.PlayerOneID)
        {
            winningPlayer = 1;
        }
        MessageManager.Instance.DisplayEndGameBecauseOfDueTime(winningPlayer, gamedata.Data.Id);
        // The state changes to GameEnded only when the server accepts the due-time end; a failed
        // request leaves the state as it is.
        MessageManager.GameHub.EndGameBecauseOfDueTime(new GuidSignal(GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid)).Done(signal => ChangeState(GameState.GameEnded));
    }


}
