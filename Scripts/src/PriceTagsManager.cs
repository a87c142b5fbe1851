using garvoVo.Logic.PXW.Model;
using UnityEngine;
using System.Collections.Generic;

public class PriceTagsManager : zfMonoBehaviourSingleton<PriceTagsManager> {
    public void Clear()
    {
        List<GameObject> obs = new List<GameObject>();
        // Children are collected first, because despawning reparents or removes them while the
        // transform is being enumerated.
        foreach (Transform ch in transform)
        {
            obs.Add(ch.gameObject);
        }
        foreach (GameObject ob in obs)
        {
            TrashMan.despawn(ob);
        }
    }
}
