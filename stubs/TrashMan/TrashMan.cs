// Stand-in for the TrashMan object pool (global namespace): spawn gives a copy of a prefab, reusing
// a despawned (inactive) copy of the same prefab when there is one, else Object.Instantiate;
// despawn deactivates a copy made by spawn and keeps it under the pool's own GameObject ("TrashMan")
// for reuse, and destroys any other object. The pool's GameObject is made on first use and made
// again when it was destroyed (a reset scene drops the pool with it).
using System.Collections.Generic;
using UnityEngine;

public class TrashMan : MonoBehaviour
{
    private static TrashMan pool;

    // Every copy made by spawn, with its prefab.
    private readonly Dictionary<GameObject, GameObject> prefabOfCopy = new Dictionary<GameObject, GameObject>();
    // The despawned copies of each prefab, waiting to be reused.
    private readonly Dictionary<GameObject, List<GameObject>> despawned = new Dictionary<GameObject, List<GameObject>>();

    private static TrashMan Pool
    {
        get
        {
            if (pool == null)
            {
                pool = new GameObject("TrashMan").AddComponent<TrashMan>();
            }
            return pool;
        }
    }

    /// <summary>
    /// A despawned copy of the prefab, back at the scene root with the prefab's position, rotation
    /// and scale and active again; or a new copy when none is waiting.
    /// </summary>
    public static GameObject spawn(GameObject go)
    {
        TrashMan trashMan = Pool;
        List<GameObject> waiting;
        if (trashMan.despawned.TryGetValue(go, out waiting))
        {
            waiting.RemoveAll(copy => copy == null);
            if (waiting.Count > 0)
            {
                GameObject copy = waiting[0];
                waiting.RemoveAt(0);
                copy.transform.SetParent(null, false);
                copy.transform.localScale = go.transform.localScale;
                copy.transform.rotation = go.transform.rotation;
                copy.transform.position = go.transform.position;
                copy.SetActive(true);
                return copy;
            }
        }
        GameObject made = Instantiate(go);
        trashMan.prefabOfCopy[made] = go;
        return made;
    }

    /// <summary>
    /// Deactivates a copy made by spawn and keeps it for reuse; any other object is destroyed.
    /// </summary>
    public static void despawn(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        TrashMan trashMan = Pool;
        GameObject prefab;
        if (!trashMan.prefabOfCopy.TryGetValue(go, out prefab))
        {
            Destroy(go);
            return;
        }
        List<GameObject> waiting;
        if (!trashMan.despawned.TryGetValue(prefab, out waiting))
        {
            waiting = new List<GameObject>();
            trashMan.despawned[prefab] = waiting;
        }
        if (waiting.Contains(go))
        {
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(trashMan.transform, false);
        waiting.Add(go);
    }
}
