/*
 * Lets the current player back out of placing a piece. Show and Hide play the cancel control's
 * Enter and Exit transitions. Cancel hides the placement UI, zooms the timeline and then the
 * player's board back out, and flies the piece in a two-leg arc back to the empty circle spot. It
 * then turns purchasing back on and returns the interaction state to PlayerTurn. All three methods
 * do nothing during the tutorial, and Cancel relies on PieceToPlace still naming the piece being
 * placed.
 */
using Assets.Scripts.GameScreen;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;
using UnityEngine;

public class CancelManager : zfMonoBehaviourSingleton<CancelManager> {
	public void Show() {
		if( MainGameScreenManager.Instance.InTutorial ) {
			return;
		}

		GetComponent<zfUGUITweener>().StartTransition( "Enter" );
	}

	public void Hide() {
		if( MainGameScreenManager.Instance.InTutorial ) {
			return;
		}

		GetComponent<zfUGUITweener>().StartTransition( "Exit" );
	}

	public void Cancel() {
		if( MainGameScreenManager.Instance.InTutorial ) {
			return;
		}

		var currentplayer = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().Data.CurrentPlayer;
		// Board index 0 is player one; it becomes 1 only when the current player is PlayerTwoID.
		int playernumber = 0;

		if( currentplayer == GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().Data.PlayerTwoID ) {
			playernumber = 1;
		}

		NextPiecesManager.Instance.Hide();
		MainGameScreenManager.Instance.PlayerBoardManagers[playernumber].ExitAllButtons();
		CurrentPriceTagManager.Instance.Exit();
		PuzzleCircleManager.Instance.HideBlocker();

		// The zoom-out sound plays only if the timeline is not already in Enter, so repeating the
		// transition stays silent.
		if( CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().CurrentTransition != "Enter" ) {
			SoundManager.Instance.Play( "ZoomOut" );
		}

		// The board zoom starts only after the timeline transition completes, and the piece
		// returns only after the board zoom completes.
		CenterTimelineManager.Instance.GetComponent<zfTransformTweener>().StartTransition( "Enter", () => {
			if( MainGameScreenManager.Instance.PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().CurrentTransition != "Enter" ) {
				SoundManager.Instance.Play( "ZoomOut" );
			}

			MainGameScreenManager.Instance.PlayerBoardManagers[playernumber].GetComponent<zfTransformTweener>().StartTransition( "Enter", () => {
				var piece = PuzzleCircleManager.Instance.PuzzlePieces[MainGameScreenManager.Instance.PieceToPlace];
				// The midpoint lies halfway between the piece and the empty spot and is then
				// lifted 2 units on y; for example, from (0,0,0) to (4,0,0) the arc peaks at
				// (2,2,0).
				var midpoint = piece.transform.position + ( MainGameScreenManager.Instance.EmptyCircleSpot.position - piece.transform.position ) / 2;
				midpoint = new Vector3( midpoint.x, midpoint.y + 2, midpoint.z );

				// reset rotation in outer board position
				piece.GetComponent<PieceHandler>().ResetOrientation(); // to erase inertia, and rotation etc.
				// Both the visual piece and its AllPieces data entry are reset, so the display and
				// the model agree on orientation.
				PieceController.ResetOrientation( GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().Data.AllPieces[MainGameScreenManager.Instance.PieceToPlace] ); // the piece's inner data.

				// The first half-duration leg eases out to the midpoint while rotating back to
				// identity, and the second eases in to the spot, so the whole arc takes one
				// GUIMovementDuration.
				Go.to( piece.transform, ParameterHolder.Instance.GUIMovementDuration / 2.0f, new GoTweenConfig()
					.position( midpoint )
					.setEaseType( GoEaseType.SineOut )
					.rotation( Quaternion.identity )
                    .onComplete( ( tween ) => {

                        Go.to( piece.transform, ParameterHolder.Instance.GUIMovementDuration / 2.0f, new GoTweenConfig()
					        .position( MainGameScreenManager.Instance.EmptyCircleSpot.position )
					        .setEaseType( GoEaseType.SineIn )
					        .onComplete( ( goTween ) => {
						        piece.transform.SetParent( MainGameScreenManager.Instance.EmptyCircleSpot );
						        piece.transform.SetAsFirstSibling();
						        // About 0.01 seconds after the piece lands, purchase dragging,
						        // price tags and the PlayerTurn state come back and AllInOneAction
						        // is cleared.
						        Run.After( 0.01f, () => {
							        PuzzleCircleManager.Instance.EnablePurchaseDragging();
							        PuzzleCircleManager.Instance.ShowPriceTags();
							        MainGameScreenManager.Instance.InteractionState = InteractionState.PlayerTurn;
							        MainGameScreenManager.Instance.AllInOneAction = false;
						        } );
					        } ) );
                    } ) );

			} );
		} );
	}
}
