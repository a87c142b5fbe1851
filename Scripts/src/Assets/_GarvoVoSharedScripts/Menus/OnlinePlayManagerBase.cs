using System;
using System.Collections;
using System.Collections.Generic;
using Assets._GarvoVoSharedScripts.Controller;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using UnityEngine;

/// <summary>
/// The list of the user's online games: MyGamesAPICall fetches them and Fill lays out one entry per
/// game (the invitations first) under Content, an ended game's with its replay button; UpdateGame
/// shows a game's new state in its entry.
/// </summary>
public abstract class OnlinePlayManagerBase<TGame, TPlayer, TStatistics> : zfMonoBehaviourSingleton<OnlinePlayManagerBase<TGame, TPlayer, TStatistics>>
    where TGame : IBaseGameBase
{
    public Transform Content;
    public GameObject RunningGamePrefab;
    public GameObject InvitePrefab;

    protected Dictionary<Guid, TGame> allgames = new Dictionary<Guid, TGame>();

    private readonly Dictionary<Guid, RunningGameBase<TGame, TPlayer, TStatistics>> entries = new Dictionary<Guid, RunningGameBase<TGame, TPlayer, TStatistics>>();

    public abstract void MyGamesAPICall(Guid focusid);

    /// <summary>
    /// Makes a game from the server ready for the client.
    /// </summary>
    protected abstract void RefitGame(TGame g);

    /// <summary>
    /// The game holder has the game's new state: its entry shows it.
    /// </summary>
    public virtual void UpdateGame(Guid gameid)
    {
        var game = GameHolderBase<TGame, TPlayer, TStatistics>.Instance.Games[gameid].Data;
        allgames[gameid] = game;
        RunningGameBase<TGame, TPlayer, TStatistics> entry;
        if (entries.TryGetValue(gameid, out entry))
        {
            entry.Init(game, entry.Focus.activeSelf);
            entry.ReplayButton.gameObject.SetActive(game.MetaGameInfos.GameEnded);
        }
    }

    /// <summary>
    /// Replaces the list, one entry a frame: the invitations, then the games except the special
    /// local ones; the entry of focusid is marked.
    /// </summary>
    protected IEnumerator Fill(List<TGame> games, List<TGame> localgames, List<NotifyCustomTwoPlayerGameCreated> notifications, Guid focusid)
    {
        foreach (Transform child in Content)
        {
            Destroy(child.gameObject);
        }
        entries.Clear();

        foreach (var notification in notifications)
        {
            var invite = Instantiate(InvitePrefab);
            invite.transform.SetParent(Content, false);
            invite.GetComponent<GameInviteNotificationBase<TGame, TPlayer, TStatistics>>().Init(notification);
            yield return null;
        }

        var skipped = new HashSet<Guid>();
        foreach (var g in localgames)
        {
            skipped.Add(g.Id);
        }
        foreach (var g in games)
        {
            if (skipped.Contains(g.Id))
            {
                continue;
            }
            var entry = Instantiate(RunningGamePrefab);
            entry.transform.SetParent(Content, false);
            var runningGame = entry.GetComponent<RunningGameBase<TGame, TPlayer, TStatistics>>();
            entries[g.Id] = runningGame;
            runningGame.Init(g, g.Id == focusid);
            runningGame.ReplayButton.gameObject.SetActive(g.MetaGameInfos.GameEnded);
            yield return null;
        }
    }
}
