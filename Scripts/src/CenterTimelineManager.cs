/*
 * Places and moves the two players' tokens along a row of timeline spots and plays effects on the
 * timeline buttons. Init parks the 7x7 piece at its space and stacks both tokens on spot 0, player
 * one 0.5 units above player two. SetPiece jumps a token straight to a spot. AdvancePiece finds
 * the spot holding the token by name and steps it forward one spot at a time with AdvanceOne,
 * resolving at the destination. A token landing on a spot that already has a child is raised 0.5
 * units.
 */
using System;
using garvoVo.Logic.PXW.Model;
using Promises;
using UnityEngine;

public class CenterTimelineManager : zfMonoBehaviourSingleton<CenterTimelineManager> {
	[SerializeField]
	private Transform[] timelineSpots;
	[SerializeField]
	private GameObject player1Token;
	[SerializeField]
	private GameObject player2Token;
	public Transform[] PieceSpaces;
	public Transform Piece7X7Space;
	public GameObject Piece7X7;
	[SerializeField]
	private GameObject[] buttons;

	public void Init( PXWGame game ) {
		Piece7X7.transform.position = Piece7X7Space.position;
		Piece7X7.transform.SetParent( Piece7X7Space );

		player2Token.transform.position = timelineSpots[0].position;
		player2Token.transform.SetParent( timelineSpots[0], true );
		player1Token.transform.SetParent( timelineSpots[0], true );
		player1Token.transform.position = timelineSpots[0].position;
		player1Token.transform.position = new Vector3( player1Token.transform.position.x, player1Token.transform.position.y + 0.5f, player1Token.transform.position.z );
	}

	public void SetPiece( Guid playerId, int destination, bool forcebottom ) {
		var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().Data;
		GameObject token = player1Token;

		if( playerId == game.PlayerTwoID ) {
			token = player2Token;
		}

		var dest = timelineSpots[destination];
		token.transform.SetParent( dest );
		token.transform.position = dest.position;
		// After SetParent the token counts as a child too, so more than one child means another
		// object is already there; forcebottom keeps the token at the spot's base anyway.
		if( dest.childCount > 1 && !forcebottom ) {
			token.transform.position = new Vector3( token.transform.position.x, token.transform.position.y + 0.5f, token.transform.position.z );
		}
	}

	public Promise AdvancePiece( Guid playerId, int destination ) {
		var def = new Deferred();

		if( GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData() == null ) {
			def.Resolve();
			return def.Promise();
		}

		var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().Data;

		GameObject token = player1Token;

		if( playerId == game.PlayerTwoID ) {
			token = player2Token;
		}

		// Tokens are matched by child name, so the two tokens need distinct names.
		var found = false;
		var index = -1;

		for( int i = 0; i < timelineSpots.Length; i++ ) {
			foreach( Transform child in timelineSpots[i] )
				if( child.name == token.name ) {
					found = true;
				}

			if( found ) {
				index = i;
				break;
			}
		}

		// divisor is the number of steps, so each step gets GUIMovementDuration divided by it and
		// the whole advance lasts about one duration. From spot 2 to spot 6 that is 4 steps of a
		// quarter duration each; when the token is already at the destination, onDone runs at
		// once.
		AdvanceOne( index, destination, token, destination - index, () => { def.Resolve(); } );

		return def.Promise();
	}

	private void AdvanceOne( int index, int endindex, GameObject token, int divisor, Action onDone ) {
		// Each call moves exactly one spot forward and recurses from the tween's completion until
		// index reaches endindex.
		if( index == endindex ) {
			onDone();
			return;
		}

		SoundManager.Instance.Play( "Move" );
		index++;
		var dest = timelineSpots[index];
		var offset = new Vector3();

		// This is checked before reparenting, so any child already on the spot lifts the token by
		// 0.5.
		if( dest.childCount > 0 ) offset.y += 0.5f;

		token.transform.SetParent( dest );

		// The tween runs in local space, so offset is relative to the new parent spot.
		Go.to( token.transform, ParameterHolder.Instance.GUIMovementDuration / divisor, new GoTweenConfig()
			.localPosition( offset )
			.onComplete( t => { AdvanceOne( index, endindex, token, divisor, onDone ); } ) );
	}

	public Promise AnimateButton( int index ) {
		var def = new Deferred();
		buttons[index].GetComponent<Animator>().speed = OptionsManager.Instance.CurrentAnimationSpeedMultiplier;
		buttons[index].GetComponent<Animator>().SetTrigger( "Effect" );

		// The promise resolves after one second divided by the animation speed multiplier, so a
		// multiplier of 2 gives 0.5 seconds, matching the animator's faster speed.
		Run.After( 1.0f / OptionsManager.Instance.CurrentAnimationSpeedMultiplier, () => {
			def.Resolve();
		} );

		return def.Promise();
	}
}
