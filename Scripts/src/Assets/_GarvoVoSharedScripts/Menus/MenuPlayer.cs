using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player of the lobby: who it is (name, computer or human, computer level 0 easy to 2 hard,
/// picture key) with its name on NameText.
/// </summary>
public class MenuPlayer : MonoBehaviour
{
    public Text NameText;

    public bool IsAI { get; private set; }
    public int Level { get; private set; }
    public string Name { get; private set; }
    public string ImageKey { get; private set; }

    /// <summary>
    /// local: the player plays on this device (every lobby player of a local game does); info:
    /// what else is known of the player (nothing in a local game).
    /// </summary>
    public void Init(bool local, bool isAI, int level, string name, object info, string imageKey)
    {
        IsAI = isAI;
        Level = level;
        Name = name;
        ImageKey = imageKey;
        NameText.text = name;
    }
}
