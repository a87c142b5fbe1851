using System;
using System.Collections.Generic;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.Profile;
using Promises;

/// <summary>
/// Users' profiles as the game server knows them.
/// </summary>
public class ProfileRepo : zfMonoBehaviourSingleton<ProfileRepo>
{
    /// <summary>
    /// The user's friends by user id, from the server; none while the server cannot be reached.
    /// </summary>
    public Promise<Dictionary<Guid, FriendInfo>> Friends(Guid userId)
    {
        var friends = new Deferred<Dictionary<Guid, FriendInfo>>();
        garvoVoSignalRHubRunner.Execute<Dictionary<Guid, FriendInfo>, GuidSignal>(SRManager.Instance.GameHub, "Friends", new GuidSignal(userId), Guid.NewGuid(), false, true)
            .Done(reply => friends.Resolve(reply ?? new Dictionary<Guid, FriendInfo>()))
            .Fail(() => friends.Resolve(new Dictionary<Guid, FriendInfo>()));
        return friends.Promise();
    }

    /// <summary>
    /// Asks the user for friendship, or accepts the user's request.
    /// </summary>
    public Promise<BoolSignal> AddFriend(Guid userId)
    {
        return garvoVoSignalRHubRunner.Execute<BoolSignal, GuidSignal>(SRManager.Instance.GameHub, "AddFriend", new GuidSignal(userId), Guid.NewGuid(), false, false);
    }

    /// <summary>
    /// Turns down the user's request for friendship.
    /// </summary>
    public Promise<BoolSignal> RejectFriend(Guid userId)
    {
        return garvoVoSignalRHubRunner.Execute<BoolSignal, GuidSignal>(SRManager.Instance.GameHub, "RejectFriend", new GuidSignal(userId), Guid.NewGuid(), false, false);
    }
}
