using System;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using Promises;
using UnityEngine;

/// <summary>
/// Who this device is on the game server: the user id the server handed out (kept in the
/// PlayerPrefs setting "garvoVoId", empty until the first sign-in) and the game's prefix.
/// </summary>
public class garvoVoIdentityManager : zfMonoBehaviourSingleton<garvoVoIdentityManager>
{
    /// <summary>
    /// Scene setting: achievements are not sent to Steam.
    /// </summary>
    public bool DisableSteam;

    public string GamePrefix { get; private set; }

    // The sign-in under way, which a second caller shares rather than registering again.
    private Promise signingIn;

    public Guid garvoVoId
    {
        get
        {
            Guid id;
            return Guid.TryParse(PlayerPrefs.GetString("garvoVoId", ""), out id) ? id : Guid.Empty;
        }
    }

    public void SetGamePrefix(string prefix)
    {
        GamePrefix = prefix;
    }

    /// <summary>
    /// Signs this device in on the server's connection (registering it the first time) and keeps
    /// the user id the server answers. Resolves once signed in; while offline it stays pending.
    /// </summary>
    public Promise RegisterOrLogin()
    {
        if (signingIn != null)
        {
            return signingIn;
        }
        var signedIn = new Deferred();
        signingIn = signedIn.Promise();
        garvoVoSignalRHubRunner.Execute<GuidSignal, GuidSignal>(SRManager.Instance.GameHub, "RegisterOrLogin", new GuidSignal(garvoVoId), Guid.NewGuid(), false, false)
            .Done(reply =>
            {
                PlayerPrefs.SetString("garvoVoId", reply.Guid.ToString());
                signingIn = null;
                signedIn.Resolve();
            })
            .Fail(error => signingIn = null);
        return signedIn.Promise();
    }
}
