using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.PXW.Model;

/// <summary>
/// While a piece is being placed, shows the next patches of the circle, the three the opponent
/// can reach after this purchase, each as "id: buttons/time".
/// </summary>
public class NextPiecesManager : zfMonoBehaviourSingleton<NextPiecesManager>
{
    public GameObject Panel;
    public Text NextPieces;

    public void Show()
    {
        var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().Data;
        var placing = MainGameScreenManager.Instance.PieceToPlace;
        // The circle goes on after the piece being placed: a bought piece has already left it, so
        // the next ones start at the front; a piece dragged straight from the circle is still in it
        // and the ones after it come next.
        var start = game.PiecesLeft.IndexOf(placing) + 1;
        var next = new List<string>();
        for (int i = 0; i < game.PiecesLeft.Count && next.Count < 3; i++)
        {
            var id = game.PiecesLeft[(start + i) % game.PiecesLeft.Count];
            if (id != placing)
            {
                next.Add(id + ": " + game.AllPieces[id].ButtonCost + "/" + game.AllPieces[id].TimeCost);
            }
        }
        NextPieces.text = string.Join("   ", next);
        Panel.SetActive(true);
    }

    public void Hide()
    {
        Panel.SetActive(false);
    }
}
