using UnityEngine;

/// <summary>
/// The panel where the user picks how to find an online opponent.
/// </summary>
public class MatchmakingSelectManager : zfMonoBehaviourSingleton<MatchmakingSelectManager>
{
    public GameObject Panel;

    /// <summary>
    /// invite: opened to invite a particular player (the top panel's button opens it without).
    /// </summary>
    public void Init(bool invite)
    {
        Panel.SetActive(true);
    }

    public void CloseClicked()
    {
        Panel.SetActive(false);
    }
}
