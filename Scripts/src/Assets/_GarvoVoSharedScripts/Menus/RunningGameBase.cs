using System;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the running online games: the subclass fills it from its game (Init); the entry
/// opens the game, offers to surrender it (an ended one: its replay) and keeps the time left for
/// the current turn.
/// </summary>
public abstract class RunningGameBase<TGame, TPlayer, TStatistics> : MonoBehaviour
    where TGame : IBaseGameBase
{
    public Button OpenButton;
    public Button AcceptButton;
    public Button RejectButton;
    public Button SurrenderButton;
    public Button VictoryButton;
    public Button ReplayButton;
    public GameObject Focus;
    public Text Gametype;
    public Text OppenentName;
    public RawImage OpponentRawImage;
    public Text ActionPending;
    public Text TimeLeft;

    protected TGame game;
    protected TPlayer opponent;
    protected bool updatetime;

    public abstract void Init(TGame g, bool infocus);

    protected abstract void AddAdditionalInfo(IAdditionalGameData additionalGameData);

    protected abstract void SetVisibilityAdditionalElements(bool visible);

    void Awake()
    {
        OpenButton.onClick.AddListener(OpenClicked);
        SurrenderButton.onClick.AddListener(SurrenderClicked);
        ReplayButton.onClick.AddListener(ReplayClicked);
    }

    void Update()
    {
        if (updatetime)
        {
            UpdateTime();
        }
    }

    /// <summary>
    /// Shows the time left for the current turn as hours:minutes:seconds (nothing without a due
    /// time).
    /// </summary>
    protected void UpdateTime()
    {
        if (game.MetaGameInfos.NextTurnDueTime == DateTime.MaxValue)
        {
            TimeLeft.text = string.Empty;
            return;
        }
        TimeSpan timeLeft = game.MetaGameInfos.NextTurnDueTime.ToUniversalTime() - ServerTimeHolder.Instance.Time;
        if (timeLeft.TotalMilliseconds < 0)
        {
            TimeLeft.text = ScriptLocalization.Get("Out of Time");
        }
        else
        {
            TimeLeft.text = ((int)timeLeft.TotalHours).ToString("00") + ":" + timeLeft.Minutes.ToString("00") + ":" + timeLeft.Seconds.ToString("00");
        }
    }

    public void OpenClicked()
    {
        MessageManager.Instance.RequestChangeGame(game.Id);
    }

    /// <summary>
    /// Shows the game again from its start, as a game of its own beside the online one: its
    /// recorded moves are handed to the listeners as they arrived during the game, and the
    /// replay's controls advance them.
    /// </summary>
    public void ReplayClicked()
    {
        MessageManager.GameHub.GameReplay(new GuidSignal(game.Id)).Done(reply =>
        {
            reply.Replay.GameId = Guid.NewGuid();
            MessageManager.Instance.DisplayReplayGame(reply.Replay);
            foreach (var move in reply.Moves)
            {
                move.GameId = reply.Replay.GameId;
                LPManager.Instance.Dispatch(move, false);
            }
        });
    }

    public void SurrenderClicked()
    {
        YesNoActionPanelManager.Instance.Init(ScriptLocalization.Get("Surrender Popup"), delegate
        {
            MessageManager.Instance.RequestSurrenderAction(AccountInformationHolder.Instance.Id, game.Id);
        }, delegate { }, ScriptLocalization.Get("Yes"), ScriptLocalization.Get("No"));
    }
}
