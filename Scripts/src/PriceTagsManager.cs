/*
 * Clears this object by despawning every child through TrashMan.
 */
using UnityEngine;
using System.Collections.Generic;

public class PriceTagsManager : zfMonoBehaviourSingleton<PriceTagsManager> {
    public void Clear()
    {
        // Children are copied to a list first so despawning does not change the transform while it
        // is being iterated.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in transform)
        {
            children.Add(child.gameObject);
        }
        foreach (GameObject child in children)
        {
            TrashMan.despawn(child);
        }
    }
}
