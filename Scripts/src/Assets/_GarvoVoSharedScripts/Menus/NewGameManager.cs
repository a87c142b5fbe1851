using System;
using System.Collections.Generic;
using Assets.Scripts.AIBehaveRuntime;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.PXW.AI;
using garvoVo.Logic.PXW.Model;
using UnityEngine;

public enum GameManagerMode
{
    Local
}

/// <summary>
/// The lobby of a new game: the players on offer wait in PlayerContainer, and each seat is a drop
/// handler (DropHandlers[0] plays first). A player gets a seat by a click (the last seat) or by
/// being dragged onto one; the seat's former player goes where the newcomer came from. Start
/// begins the game with the seated players, computer players at their level.
/// </summary>
public abstract class NewGameManager : MonoBehaviour
{
    /// <summary>
    /// Local games have no turn limit worth the name; the tutorial uses the same.
    /// </summary>
    private const int LocalTurnTimeMinutes = 30000 * 3;

    public Transform PlayerContainer;
    public GameObject MenuPlayerPrefab;
    public GameObject[] DropHandlers;
    public GameObject PlayerInfo;

    protected GameManagerMode mode;

    private MenuPlayer[] seated = new MenuPlayer[0];

    public abstract void InitLocalGame();

    /// <summary>
    /// Removes every player from the container and the seats.
    /// </summary>
    protected void Clear()
    {
        foreach (Transform child in PlayerContainer)
        {
            Destroy(child.gameObject);
        }
        foreach (var dropHandler in DropHandlers)
        {
            var slot = dropHandler.GetComponent<PlayerDropHandler>();
            if (slot.Content != null)
            {
                Destroy(slot.Content);
                slot.Content = null;
            }
            slot.CheckContent();
        }
        seated = new MenuPlayer[DropHandlers.Length];
    }

    protected void SetPlayer(MenuPlayer player, int index)
    {
        seated[index] = player;
    }

    public void PlayerClicked(GameObject player)
    {
        MoveToSeat(player, DropHandlers.Length - 1);
    }

    public void PlayerDropped(GameObject player, PlayerDropHandler slot)
    {
        MoveToSeat(player, Array.IndexOf(DropHandlers, slot.gameObject));
    }

    public void StartGameClicked()
    {
        if (Array.IndexOf(seated, null) >= 0)
        {
            return;
        }
        var ids = new Guid[seated.Length];
        var aiplayers = new List<Guid>();
        var localplayers = new List<Guid>();
        for (int i = 0; i < seated.Length; i++)
        {
            ids[i] = Guid.NewGuid();
            if (seated[i].IsAI)
            {
                aiplayers.Add(ids[i]);
                AIHolderBase<IAIObject<IpxwAI>, IpxwAI>.Instance.SelectedAIIndex[i] = seated[i].Level;
            }
            else
            {
                localplayers.Add(ids[i]);
            }
        }
        var players = new TwoPlayerGameParameters
        {
            Id1 = ids[0], Name1 = seated[0].Name, Pic1 = seated[0].ImageKey,
            Id2 = ids[1], Name2 = seated[1].Name, Pic2 = seated[1].ImageKey
        };
        var gameType = aiplayers.Count > 0 ? GameType.AI : GameType.LOCAL;
        MenuScreenManagerBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.StartGame(mode == GameManagerMode.Local, gameType, aiplayers, localplayers, players, LocalTurnTimeMinutes);
    }

    private void MoveToSeat(GameObject player, int index)
    {
        var target = DropHandlers[index].GetComponent<PlayerDropHandler>();
        int from = -1;
        for (int i = 0; i < DropHandlers.Length; i++)
        {
            if (DropHandlers[i].GetComponent<PlayerDropHandler>().Content == player)
            {
                from = i;
            }
        }
        var former = target.Content;
        if (former != null && former != player)
        {
            if (from >= 0)
            {
                Seat(former, from);
            }
            else
            {
                former.transform.SetParent(PlayerContainer);
                former.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        else if (from >= 0 && from != index)
        {
            var source = DropHandlers[from].GetComponent<PlayerDropHandler>();
            source.Content = null;
            source.CheckContent();
            SetPlayer(null, from);
        }
        Seat(player, index);
    }

    private void Seat(GameObject player, int index)
    {
        var slot = DropHandlers[index].GetComponent<PlayerDropHandler>();
        player.transform.SetParent(slot.transform);
        player.transform.localPosition = new Vector3();
        player.transform.localScale = new Vector3(1f, 1f, 1f);
        slot.Content = player;
        slot.CheckContent();
        SetPlayer(player.GetComponent<MenuPlayer>(), index);
    }
}
