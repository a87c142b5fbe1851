/*
 * Rotates a Circleplacer when the player drags horizontally or holds A, D or the arrow keys, and
 * passes the last drag delta to the circle as inertia on release. Start falls back to the parent's
 * Circleplacer and copies its RotationMultiplicator once, so later changes to that value are not
 * picked up.
 */
using Assets.Scripts.GameScreen;
using UnityEngine;
using UnityEngine.EventSystems;

public class CircleRotatorDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
	Vector3 previousMousePosition;
	Vector3 lastDragDist;
	public Circleplacer TargetCircle;
	float multiplicator;

	public void Start() {
		if( TargetCircle == null ) {
			TargetCircle = transform.parent.GetComponent<Circleplacer>();
		}

		multiplicator = TargetCircle.RotationMultiplicator;
	}

	public void OnDrag( PointerEventData eventData ) {
		// The delta comes from Input.mousePosition rather than eventData; a 10 pixel horizontal
		// move with a multiplicator of 0.5 adds 5 to Rotation.
		lastDragDist = Input.mousePosition - previousMousePosition;
		previousMousePosition = Input.mousePosition;
		TargetCircle.Rotation += lastDragDist.x * multiplicator;
	}

	public void Update() {
		if( MainGameScreenManager.Instance.InteractionState != InteractionState.PlayerTurn ) {
			return;
		}

		if( Input.GetKey( KeyCode.D ) || Input.GetKey( KeyCode.RightArrow ) ) {
			// Keys rotate at 100 times the multiplicator per second through deltaTime, and only
			// during PlayerTurn; right and D subtract, left and A add.
			TargetCircle.Rotation -= Time.deltaTime * multiplicator * 100.0f;
		}
		else if( Input.GetKey( KeyCode.A ) || Input.GetKey( KeyCode.LeftArrow ) ) {
			TargetCircle.Rotation += Time.deltaTime * multiplicator * 100.0f;
		}
	}

	public void OnBeginDrag( PointerEventData eventData ) {
		previousMousePosition = Input.mousePosition;
		TargetCircle.Inertia = false;
	}

	public void OnEndDrag( PointerEventData eventData ) {
		TargetCircle.Inertia = true;
		// InertiaSpeed is the last single drag event's x delta, not an average over the drag.
		TargetCircle.InertiaSpeed = lastDragDist.x;
	}
}
