/*
 * Resets one spot on a circular layout to an empty state and shows or hides it based on its local
 * depth. Clear removes every child except ButtonMarker, builds a fresh effect instance with a
 * child PriceTagParent under it, and leaves both the effect and ButtonMarker inactive.
 */
using UnityEngine;

public class CircleSpot : MonoBehaviour
{
    public Transform PriceTagParent;
    [SerializeField]
    GameObject pieceSpotEffectPrefab;
    [HideInInspector]
    public GameObject PieceSpotEffect;
    public GameObject ButtonMarker;

    public void Clear()
    {
        var toDel = new System.Collections.Generic.List<GameObject>();
        // Children are gathered into a list first and removed in a second loop, so the transform's
        // child collection is not changed while it is being enumerated.
        foreach (Transform child in transform)
            if (child.gameObject != ButtonMarker)
                toDel.Add(child.gameObject);
        // A direct child equal to PieceSpotEffect is destroyed outright; every other removed child
        // goes to TrashMan.despawn.
        foreach (var c in toDel)
            if (c == PieceSpotEffect)
                Destroy(c);
            else
                TrashMan.despawn(c);
        GameObject effectInstance = (GameObject)Instantiate(pieceSpotEffectPrefab);
        effectInstance.transform.SetParent(transform);
        effectInstance.transform.localPosition = new Vector3();
        effectInstance.transform.rotation = pieceSpotEffectPrefab.transform.rotation;
        // PieceSpotEffect refers to the first child of the new instance, not the instance itself.
        PieceSpotEffect = effectInstance.transform.GetChild(0).gameObject;

        var tagParent = new GameObject("PriceTagParent");
        tagParent.transform.SetParent(effectInstance.transform);
        tagParent.transform.localPosition = new Vector3(2.5f, 0, 0);
        PriceTagParent = tagParent.transform;
        PieceSpotEffect.SetActive(false);
        ButtonMarker.SetActive(false);
    }
    public bool CheckVisibility()
    {
        // The spot is active only while its local z is below -10: z = -12 shows it, z = -5 hides
        // it.
        gameObject.SetActive(transform.localPosition.z < -10);
        return transform.localPosition.z < -10;
    }
}
