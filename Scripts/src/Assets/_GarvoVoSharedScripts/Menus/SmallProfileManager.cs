using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The small profile of a player in a game: name and picture, and for a human player of an online
/// game the statistics and rank, which the subclass fetches, and the friend buttons.
/// </summary>
public abstract class SmallProfileManager : zfMonoBehaviourSingleton<SmallProfileManager>
{
    public Text NameText;
    public RawImage Picture;
    public GameObject Statistics;
    public GameObject FriendButton;
    public GameObject AcceptRejectFriend;

    [SerializeField]
    protected Text ELOText;
    [SerializeField]
    protected Text GamesWonText;
    [SerializeField]
    protected Text GamesLostText;
    [SerializeField]
    protected Text GamesPlayedText;
    [SerializeField]
    protected Image[] RankImages;

    protected Guid ID;

    protected abstract void GetStatistics();

    protected abstract void GetRank();

    /// <summary>
    /// offline: a game without the server (the tutorial), so there is nothing to fetch.
    /// </summary>
    public void Init(bool isAI, bool offline, Guid id, string name, string imageUrl, bool isOwn, bool showFriendButton, bool showAcceptRejectFriend)
    {
        ID = id;
        NameText.text = name;
        ProfileManagerBase.GetProfileImage(imageUrl).Done(texture => { Picture.texture = texture; });
        ELOText.text = GamesWonText.text = GamesLostText.text = GamesPlayedText.text = string.Empty;
        foreach (var image in RankImages)
        {
            image.gameObject.SetActive(false);
        }
        Statistics.SetActive(!isAI && !offline);
        FriendButton.SetActive(showFriendButton);
        AcceptRejectFriend.SetActive(showAcceptRejectFriend);
        if (isAI || offline)
        {
            return;
        }
        GetStatistics();
        GetRank();
    }

    /// <summary>
    /// The friend button and the accept button: asks the player for friendship, or accepts.
    /// </summary>
    public void FriendClicked()
    {
        FriendButton.SetActive(false);
        AcceptRejectFriend.SetActive(false);
        ProfileRepo.Instance.AddFriend(ID);
    }

    public void RejectFriendClicked()
    {
        AcceptRejectFriend.SetActive(false);
        ProfileRepo.Instance.RejectFriend(ID);
    }

    public void CloseClicked()
    {
        zfTransitionQueueManager.Instance.Play("ExitSmallProfile", null);
    }
}
