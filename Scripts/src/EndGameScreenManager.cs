using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using garvoVo.BaseLogic.Mechanics.ELO_Rating;
using garvoVo.Logic.PXW.Model;

/// <summary>
/// The end screen over the finished game: the winner, how the game ended, both players' names and
/// scores (classic or positive, as set in the options), and the rating changes once the server
/// sends them. Its buttons lead back to the main menu or to the running games; it closes as soon
/// as the game leaves the screen.
/// </summary>
public class EndGameScreenManager : zfMonoBehaviourSingleton<EndGameScreenManager>
{
    public GameObject Panel;
    public Text WinnerName;
    public Text Result;
    public Text PlayerOneName;
    public Text PlayerOneScore;
    public Text PlayerTwoName;
    public Text PlayerTwoScore;
    public Text Ratings;

    private Guid shownGame;

    public void Init(Guid winnerid, bool regularwin, bool surrender)
    {
        var holder = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance;
        var game = holder.GetCurrentGameData().Data;
        shownGame = holder.CurrentGameGuid;

        WinnerName.text = ScriptLocalization.Get("Winner") + ": " + game.Players[winnerid].Name;
        // A game ends regularly when both tokens reach the end or a player surrenders; otherwise a
        // player ran out of time for a turn.
        Result.text = ScriptLocalization.Get(surrender ? "Surrender" : regularwin ? "Game Ended" : "Out of Time");

        var classic = ((PXWOptionsManager)OptionsManager.Instance).ClassicScoreSetting;
        var one = game.Players[game.PlayerOneID];
        var two = game.Players[game.PlayerTwoID];
        PlayerOneName.text = one.Name;
        PlayerOneScore.text = (classic ? one.ClassicScore : one.Score).ToString();
        PlayerTwoName.text = two.Name;
        PlayerTwoScore.text = (classic ? two.ClassicScore : two.Score).ToString();
        Ratings.text = string.Empty;
        Panel.SetActive(true);
    }

    /// <summary>
    /// One line per player of the game on screen: "name: old -> new (change)".
    /// </summary>
    public void ShowRatings(List<ELOMatchResult> eloRanks)
    {
        var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().Data;
        var lines = new List<string>();
        foreach (var rank in eloRanks)
        {
            PXWPlayer player;
            if (game.Players.TryGetValue(rank.PlayerId, out player))
            {
                var change = rank.NewRating - rank.OldRating;
                lines.Add(player.Name + ": " + rank.OldRating + " -> " + rank.NewRating + " (" + (change >= 0 ? "+" : "") + change + ")");
            }
        }
        Ratings.text = string.Join("\n", lines);
    }

    public void BackToMenuClicked()
    {
        MessageManager.Instance.RequestBackToMenu(false);
    }

    public void ToRunningGamesClicked()
    {
        MessageManager.Instance.RequestBackToMenu(true);
    }

    void Update()
    {
        // Leaving the game, by these buttons or the in-game menu, clears or changes the current
        // game, and the end screen goes with it.
        if (Panel.activeSelf && GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.CurrentGameGuid != shownGame)
        {
            Panel.SetActive(false);
        }
    }
}
