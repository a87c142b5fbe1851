/*
 * Indexes the serialized piece prefabs by the numeric ID in their names during Awake, so pieces
 * can be looked up by ID; a later prefab with the same ID replaces an earlier one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PrefabHolder : zfMonoBehaviourSingleton<PrefabHolder> {

    [SerializeField]
    private GameObject[] PuzzlePieces;

    [SerializeField]
    private GameObject[] HUDPuzzlePieces;

    public Dictionary<int, GameObject> PuzzlePiecesDict = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> HUDPuzzlePiecesDict = new Dictionary<int, GameObject>();


    protected override void Awake()
    {
        base.Awake();
        foreach (GameObject prefab in PuzzlePieces)
        {
            PuzzlePiecesDict[Convert.ToInt32(prefab.name)] = prefab;
        }

        foreach (GameObject prefab in HUDPuzzlePieces)
        {
            // The ID is the text before the first underscore, so "12_hud" maps to 12; a name
            // without an underscore or with a non-numeric ID throws.
            HUDPuzzlePiecesDict[Convert.ToInt32(prefab.name.Remove(prefab.name.IndexOf("_")))] = prefab;
        }
	}
}
