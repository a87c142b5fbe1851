using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chat of an online game: its messages, one a line, on ChatText; a new message while the chat
/// is not Shown lights the available-message image and sets the chat button running.
/// </summary>
public class GameChatManager : zfMonoBehaviourSingleton<GameChatManager>
{
    public Text ChatText;
    public Image AvailableCharMessageImage;
    public GameObject ChatButton;
    public bool Shown;

    /// <summary>
    /// Readies the chat for the local player of a game; enabled says whether it can be opened.
    /// </summary>
    public void Setup(string playerName, Guid gameId, int playerNumber, bool enabled, Guid playerId)
    {
        ChatButton.SetActive(enabled);
    }

    public void Clear()
    {
        ChatText.text = string.Empty;
    }

    /// <summary>
    /// notify: a message that has just come in (not one from the game's history).
    /// </summary>
    public void AddChat(string message, int playerNumber, string playerName, bool notify)
    {
        ChatText.text += playerName + ": " + message + "\n";
        if (notify && !Shown)
        {
            AvailableCharMessageImage.gameObject.SetActive(true);
            ChatButton.GetComponent<Animator>().SetBool("Running", true);
        }
    }
}
