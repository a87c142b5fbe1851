/*
 * Stores integer X and Y board coordinates on a MonoBehaviour, so a collider's object carries its
 * cell.
 */
using UnityEngine;

public class BoardPieceCollider : MonoBehaviour {
	public int X {
		get;
		set;
	}

	public int Y {
		get;
		set;
	}
}
