using UnityEngine;

/// <summary>
/// The client's tuning values: how long UI movements take, how far a drag must go before it
/// starts, how far a dragged piece is shown beside the finger on touch screens, the computer
/// players' names and the game's prefix.
/// </summary>
public class ParameterHolder : zfMonoBehaviourSingleton<ParameterHolder>
{
    public float GUIMovementDuration = 0.6f;

    /// <summary>
    /// In pixels, on either axis.
    /// </summary>
    public float DragTriggerDist = 10f;

    /// <summary>
    /// In fractions of the screen's width and height.
    /// </summary>
    public Vector2 DragDisplacement = new Vector2(0f, 0.1f);

    /// <summary>
    /// The computer players by level (easy, medium, hard); a player's picture is "AI_" and the
    /// index of its name here.
    /// </summary>
    public string[] AINames = { "Lula", "Hoo", "Ute" };

    public string Prefix = "pxw";

    /// <summary>
    /// A computer player's name without its level in brackets: "Hoo (medium)" gives "Hoo".
    /// </summary>
    public static string TrimAIName(string name)
    {
        int bracket = name.IndexOf('(');
        return (bracket < 0 ? name : name.Substring(0, bracket)).Trim();
    }
}
