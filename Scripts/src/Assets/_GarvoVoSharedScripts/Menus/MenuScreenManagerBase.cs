using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.PXW.Model;
using UnityEngine;

/// <summary>
/// The main menu: its GameObject holds the menu's panels (main, play with the local lobby and the
/// tutorial, running online games, options), of which one is shown at a time. It starts local
/// games, refreshes online games that change in the background and reloads a game from the server.
/// </summary>
public abstract class MenuScreenManagerBase<TGame, TPlayer, TStatistics> : zfMonoBehaviourSingleton<MenuScreenManagerBase<TGame, TPlayer, TStatistics>>
    where TGame : IBaseGameBase
{
    public GameObject MainPanel;
    public GameObject PlayPanel;
    public GameObject RunningPanel;
    public GameObject OptionsPanel;
    public NewGameManager NewGameManager;

    protected abstract void AdditionalSetup();

    protected abstract IAdditionalGameData CreateAdditionalGameData();

    protected abstract void LocalOrCustomGameStartedAnalytics(IAdditionalGameData addData, GameType gameType);

    /// <summary>
    /// Shows the menu, ready to use (after the intro and after a game); with showMain its main
    /// panel, else the caller picks the panel.
    /// </summary>
    public void FullyLoaded(bool showMain)
    {
        gameObject.SetActive(true);
        AdditionalSetup();
        TopPanelManager.Instance.ChangeState(GameState.InMenu);
        SoundManager.Instance.PlayIfDone("Theme");
        if (showMain)
        {
            Show(MainPanel);
        }
    }

    public void PlayClicked()
    {
        Show(PlayPanel);
        NewGameManager.InitLocalGame();
        TutorialMenuManager.Instance.Init();
    }

    public void RunningClicked()
    {
        Show(RunningPanel);
        OnlinePlayManagerBase<TGame, TPlayer, TStatistics>.Instance.MyGamesAPICall(Guid.Empty);
    }

    public void OptionsClicked()
    {
        Show(OptionsPanel);
        OptionsManager.Instance.Init();
    }

    public void BackClicked()
    {
        Show(MainPanel);
    }

    /// <summary>
    /// Shows a game fetched from the server (already in the game holder) from its previous state.
    /// </summary>
    public void ReloadGame(TGame game)
    {
        LoadingBlockerManager.Instance.HideBlock();
        MessageManager.Instance.NotifyReloadGame((PXWGame)(object)game, false);
    }

    /// <summary>
    /// An online game that is not on screen has changed.
    /// </summary>
    public void UpdateGame(Guid gameId)
    {
        OnlinePlayManagerBase<TGame, TPlayer, TStatistics>.Instance.UpdateGame(gameId);
    }

    /// <summary>
    /// Starts a game from the lobby once the loading screen is up; the game's start hides the menu.
    /// </summary>
    public void StartGame(bool local, GameType gameType, List<Guid> aiplayers, List<Guid> localplayers, TwoPlayerGameParameters players, int turntimeminutes)
    {
        var addData = CreateAdditionalGameData();
        LocalOrCustomGameStartedAnalytics(addData, gameType);
        SoundManager.Instance.Stop("Theme");
        SoundManager.Instance.StartPlayingGameMusic();
        zfTransitionQueueManager.Instance.Play("ToLoadingScreen", delegate
        {
            MessageManager.Instance.RequestStartGame(local, gameType, aiplayers, Guid.NewGuid(), turntimeminutes, localplayers, players, addData);
        });
    }

    /// <summary>
    /// Shows one panel, and the menu itself if it is hidden (a notification may open a panel
    /// before the intro has brought the menu up).
    /// </summary>
    private void Show(GameObject panel)
    {
        if (!gameObject.activeSelf)
        {
            FullyLoaded(false);
        }
        MainPanel.SetActive(panel == MainPanel);
        PlayPanel.SetActive(panel == PlayPanel);
        RunningPanel.SetActive(panel == RunningPanel);
        OptionsPanel.SetActive(panel == OptionsPanel);
    }
}
