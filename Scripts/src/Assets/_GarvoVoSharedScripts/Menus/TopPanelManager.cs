using UnityEngine;
using UnityEngine.UI;

public enum GameState
{
    InMenu,
    InGame,
    GameEnded,
    Calculation,
    Skip
}

/// <summary>
/// The bar above menu and game: it knows where the app is (State), takes the back key or button,
/// shows the turn timer and the claim-victory button, which the subclass keeps up to date every
/// frame.
/// </summary>
public class TopPanelManager : zfMonoBehaviourSingleton<TopPanelManager>
{
    public GameObject VictoryButton;

    [SerializeField]
    protected Text timer;

    protected GameState State = GameState.InMenu;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackPressed();
        }
        UpdateData();
    }

    /// <summary>
    /// Outside a running match there is no timer and no victory to claim.
    /// </summary>
    public void ChangeState(GameState state)
    {
        State = state;
        if (state != GameState.InGame)
        {
            timer.text = string.Empty;
            SetVictoryState(false);
        }
    }

    public void BackClicked()
    {
        BackPressed();
    }

    public void VictoryClicked()
    {
        SetVictoryState(false);
        DoVictory();
    }

    public virtual void MatchMakerClicked()
    {
    }

    protected virtual void BackPressed()
    {
    }

    protected virtual void DoVictory()
    {
    }

    protected virtual void UpdateData()
    {
    }

    protected void SetVictoryState(bool visible)
    {
        VictoryButton.SetActive(visible);
    }
}
