using System.Text;
using UnityEngine;
using UnityEngine.UI;
using garvoVo.Logic.PXW.Model;
using garvoVo.Logic.PXW.Controller;

/// <summary>
/// A player's board in small, on the in-game HUD and in the running-games list: shows the 81
/// fields of a board as nine lines of nine, '#' for a filled field and '.' for an empty one.
/// </summary>
public class MinimapController : MonoBehaviour
{
    /// <summary>
    /// Set while the big boards switch after a minimap click, so further clicks wait for the
    /// switch to end.
    /// </summary>
    public static bool Moving;

    public Text Map;

    public void UpdateMap(GameBoard board)
    {
        var map = new StringBuilder();
        for (int y = 0; y < BoardController.BOARDLENGTH; y++)
        {
            if (y > 0)
            {
                map.Append('\n');
            }
            for (int x = 0; x < BoardController.BOARDLENGTH; x++)
            {
                // A PieceID of 0 marks an empty field.
                map.Append(board.Fields[x, y].PieceID == 0 ? '.' : '#');
            }
        }
        Map.text = map.ToString();
    }
}
