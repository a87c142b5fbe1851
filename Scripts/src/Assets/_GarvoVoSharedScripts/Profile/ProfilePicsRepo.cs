using System;
using System.Collections.Generic;
using Promises;
using UnityEngine;

/// <summary>
/// Players' profile pictures by image url, each made once and then kept. The pictures are art
/// the client does not have, so each is a blank texture named by its url.
/// </summary>
public class ProfilePicsRepo : zfMonoBehaviourSingleton<ProfilePicsRepo>
{
    private readonly Dictionary<string, Texture> pictures = new Dictionary<string, Texture>();

    /// <summary>
    /// Resolves with the url and its picture.
    /// </summary>
    public Promise<Tuple<string, Texture>> GetProfilePic(string imageUrl)
    {
        string key = imageUrl ?? "";
        Texture picture;
        if (!pictures.TryGetValue(key, out picture))
        {
            picture = new Texture2D(1, 1) { name = key };
            pictures[key] = picture;
        }
        var loaded = new Deferred<Tuple<string, Texture>>();
        loaded.Resolve(Tuple.Create(imageUrl, picture));
        return loaded.Promise();
    }
}
