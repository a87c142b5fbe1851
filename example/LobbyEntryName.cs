// The start: names a player entry of the local lobby after whom it offers ("You" for the profile
// player in the first seat, "Guest", and the computer levels "Easy", "Medium", "Hard"), so that a
// user can press or drag it by that name.
using UnityEngine;

public class LobbyEntryName : MonoBehaviour
{
    private static readonly string[] Levels = { "Easy", "Medium", "Hard" };

    void Start()
    {
        var player = GetComponent<MenuPlayer>();
        if (player.IsAI)
        {
            name = Levels[player.Level];
        }
        else
        {
            name = transform.parent.GetComponent<PlayerDropHandler>() != null ? "You" : "Guest";
        }
    }
}
