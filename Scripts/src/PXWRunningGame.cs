/*
 * Fills the running-game panel for one PXWGame: it picks the non-local player as opponent, shows
 * their name and profile image, sets the turn or ended status text, and draws both players' boards
 * on the two minimaps. Init needs the game's player dictionary to hold the local account and an
 * opponent, and refreshes the remaining time only for non-Skill games.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.PXW.Model;
using I2.Loc;
using UnityEngine;

public class PXWRunningGame : RunningGameBase<PXWGame, PXWPlayer, PXWStatistics>
{
    public MinimapController MinimapOne;
    public MinimapController MinimapTwo;

    public override void Init(PXWGame g, bool infocus)
    {
        SetVisibilityAdditionalElements(true);

        updatetime = true;

        AcceptButton.gameObject.SetActive(false);

        RejectButton.gameObject.SetActive(false);

        SurrenderButton.gameObject.SetActive(true);

        VictoryButton.gameObject.SetActive(false);

        Focus.SetActive(infocus);

        game = g;

        Gametype.text = ScriptLocalization.Get(g.MetaGameInfos.GameType.ToString());

        opponent = null;
        // The opponent is the last player whose Id differs from the local account's; with two
        // players that is simply the other one.
        foreach (KeyValuePair<Guid, PXWPlayer> p in g.Players)
        {
            if (p.Value.Id != AccountInformationHolder.Instance.Id)
            {
                opponent = p.Value;
            }
        }
        OppenentName.text = opponent.Name;

        if (opponent.ImageUrl == null)
        {
            opponent.ImageUrl = garvoVoIdentityManager.Instance.GamePrefix + "_std";
        }
        if (opponent.Name == null)
        {
            opponent.Name = "NoName";
        }

        string imagekey = opponent.ImageUrl;

        // Names containing "(" are treated as AI players: the trimmed name's index in AINames
        // picks the image key instead of ImageUrl, e.g. index 2 gives "AI_2".
        if (opponent.Name.Contains("("))
        {
            string name = ParameterHolder.TrimAIName(opponent.Name);
            int index = Array.IndexOf(ParameterHolder.Instance.AINames, name);
            imagekey = "AI_" + index;
        }
        ProfileManagerBase.GetProfileImage(imagekey).Done(tex => { OpponentRawImage.texture = tex; });

        // Skill games show neither timer nor status text; other games show the status in green on
        // the local turn, white on the opponent's turn, or cyan once ended.
        if (game.MetaGameInfos.GameType != GameType.Skill)
        {
            if (!game.MetaGameInfos.GameEnded)
            {
                TimeLeft.gameObject.SetActive(true);
                ActionPending.gameObject.SetActive(true);
                // It is the local turn whenever the current player is anyone but the opponent.
                bool localturn = g.CurrentPlayer != opponent.Id;
                if (localturn)
                {
                    ActionPending.text = ScriptLocalization.Get("Waiting for Action");
                    ActionPending.color = Color.green;
                }
                else
                {
                    ActionPending.text = ScriptLocalization.Get("Waiting for Opponent");
                    ActionPending.color = Color.white;
                }
            }
            else
            {
                TimeLeft.gameObject.SetActive(false);
                ActionPending.gameObject.SetActive(true);
                ActionPending.color = Color.cyan;
                ActionPending.text = ScriptLocalization.Get("Game Ended");
            }
        }
        else
        {
            TimeLeft.gameObject.SetActive(false);
            ActionPending.gameObject.SetActive(false);
        }

        // MinimapOne gets the first board whose key isn't the opponent's Id, which is the local
        // player's; MinimapTwo gets the opponent's.
        MinimapOne.UpdateMap(game.Players.First(pair => pair.Key != opponent.Id).Value.Board);
        MinimapTwo.UpdateMap(opponent.Board);

        if (game.MetaGameInfos.GameType != GameType.Skill)
        {
            UpdateTime();
        }
    }

    protected override void AddAdditionalInfo(IAdditionalGameData additionalGameData)
    {
    }

    protected override void SetVisibilityAdditionalElements(bool visible)
    {
        MinimapOne.gameObject.SetActive(visible);
        MinimapTwo.gameObject.SetActive(visible);
    }
}
