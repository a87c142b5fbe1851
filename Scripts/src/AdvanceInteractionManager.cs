/*
 * Shows and hides the advance interaction panel. Show prepares the token drag handler, turns on
 * only the from and to colour images for the current player (index 0 for player one, 1 for player
 * two), then plays the tweener's Enter transition. Hide clears the AdvanceAndEarn animator's
 * Playing flag and plays Exit.
 */
using garvoVo.Logic.PXW.Model;
using UnityEngine;
using UnityEngine.UI;

public class AdvanceInteractionManager : zfMonoBehaviourSingleton<AdvanceInteractionManager> {

	[SerializeField]
	private zfUGUITweener tweener;
	[SerializeField]
	private Image[] fromColors;
	[SerializeField]
	private Image[] toColors;
	[SerializeField]
	private Player2DTokenDragHandler tokenDragHandler;

	public void Show() {
		tokenDragHandler.Setup();

		var gamedata = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData();
		int playernr = 0;

		if( gamedata.Data.PlayerTwoID == gamedata.Data.CurrentPlayer ) {
			playernr = 1; // highlight is for upcoming tokenDragHandler being dragged
		}

		// fromColors and toColors are read by the same index, so toColors needs at least as many
		// entries as fromColors; with player two current, only index 1 of each stays active.
		for( int i = 0; i < fromColors.Length; i++ ) {
			fromColors[i].gameObject.SetActive( playernr == i );
			toColors[i].gameObject.SetActive( playernr == i );
		}

		tweener.StartTransition( "Enter" );
	}

	public void Hide() {
		PuzzleCircleManager.Instance.AdvanceAndEarnAnimator.SetBool( "Playing", false );
		tweener.StartTransition( "Exit" );
	}
}
