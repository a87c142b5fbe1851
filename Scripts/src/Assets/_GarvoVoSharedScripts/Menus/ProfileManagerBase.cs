using System;
using Promises;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The user's profile screen: ProfileClicked signs in, shows ProfilePanel and has the subclass
/// load the user's statistics into the texts. Also hands out profile pictures by key.
/// </summary>
public abstract class ProfileManagerBase : zfMonoBehaviourSingleton<ProfileManagerBase>
{
    public GameObject ProfilePanel;

    [SerializeField]
    protected Text ELOText;
    [SerializeField]
    protected Text GamesWonText;
    [SerializeField]
    protected Text GamesLostText;
    [SerializeField]
    protected Text GamesPlayedText;
    [SerializeField]
    protected Text FriendlyGamesWonText;
    [SerializeField]
    protected Text FriendlyGamesLostText;
    [SerializeField]
    protected Text FriendlyGamesPlayedText;

    /// <summary>
    /// The user whose statistics are shown.
    /// </summary>
    protected Guid ID;

    /// <summary>
    /// The signed-in user's player id.
    /// </summary>
    public Guid myID
    {
        get { return AccountInformationHolder.Instance.Id; }
    }

    protected abstract void LoadStatistics();

    /// <summary>
    /// The picture for a profile image key or URL.
    /// </summary>
    public static Promise<Texture> GetProfileImage(string imageUrl)
    {
        var deferred = new Deferred<Texture>();
        ProfilePicsRepo.Instance.GetProfilePic(imageUrl)
            .Done(pic => deferred.Resolve(pic.Item2))
            .Fail(() => deferred.Reject());
        return deferred.Promise();
    }

    public void ProfileClicked()
    {
        ProfilePanel.SetActive(true);
        garvoVoIdentityManager.Instance.RegisterOrLogin().Done(() =>
        {
            ID = garvoVoIdentityManager.Instance.garvoVoId;
            LoadStatistics();
        });
    }

    public void CloseClicked()
    {
        ProfilePanel.SetActive(false);
    }
}
