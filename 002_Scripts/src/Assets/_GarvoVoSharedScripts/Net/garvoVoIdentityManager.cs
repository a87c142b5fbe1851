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
        var signedIn = new Deferred();
        garvoVoSignalRHubRunner.Execute<GuidSignal, GuidSignal>(SRManager.Instance.GameHub, "RegisterOrLogin", new GuidSignal(garvoVoId), Guid.NewGuid(), false, false)
            .Done(reply =>
            {
                PlayerPrefs.SetString("garvoVoId", reply.Guid.ToString());
                signedIn.Resolve();
            });
        return signedIn.Promise();
    }
}
