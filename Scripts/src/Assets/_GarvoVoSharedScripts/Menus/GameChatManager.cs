using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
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
    public InputField ChatInput;
    public bool Shown;

    private string playerName;
    private Guid gameId;
    private int playerNumber;

    /// <summary>
    /// Readies the chat for the local player of a game; enabled says whether it can be opened.
    /// </summary>
    public void Setup(string playerName, Guid gameId, int playerNumber, bool enabled, Guid playerId)
    {
        this.playerName = playerName;
        this.gameId = gameId;
        this.playerNumber = playerNumber;
        ChatButton.SetActive(enabled);
    }

    /// <summary>
    /// Sends the line typed in ChatInput to the game's chat as the local player.
    /// </summary>
    public void SendClicked()
    {
        var message = ChatInput.text;
        if (message.Length == 0)
        {
            return;
        }
        ChatInput.text = string.Empty;
        MessageManager.GameHub.SendChatMessageForGame(new ChatSignal { GameId = gameId, Message = message })
            .Done(signal => AddChat(message, playerNumber, playerName, false));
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
