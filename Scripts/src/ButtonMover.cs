/*
 * Animates a numbered coin button between a player's coin spot and the piggie bank. Start creates
 * one hidden button instance under the movement layer and caches the Text on its first child. Each
 * move opens the bank's 3D and UGUI tweeners, flies the button to this object's position while it
 * scales up, pauses, flies it on to its target while it scales down, hides it, closes the bank and
 * then calls followup. The one instance is reused, so moves that overlap drive the same object.
 */
using System;
using Assets.Scripts.Shared;
using UnityEngine;
using UnityEngine.UI;

public class ButtonMover : zfMonoBehaviourSingleton<ButtonMover> {
	public GameObject ButtonPrefab;
	public Transform[] PlayerCoinTransforms;
	private GameObject ButtonObject;
	private Text CoinText;
	public float ScaleFactor = 1.0f;
	public float StartScale = 0.5f;

	// Use this for initialization
	void Start() {
		// Start must run before either move method, because both use ButtonObject and CoinText.
		ButtonObject = Instantiate( ButtonPrefab );
		ButtonObject.transform.SetParent( MovementLayerManager.Instance.transform );
		ButtonObject.SetActive( false );
		// The prefab's first child must hold a Text component, which shows the amount.
		CoinText = ButtonObject.transform.GetChild( 0 ).GetComponent<Text>();
	}
	
	public void MoveButtonFromPlayerToBag( int playerindex, int amount, Action followup ) {
		// A zero amount skips the whole animation and calls followup synchronously, so callers
		// continue the same way in both cases.
		if( amount == 0 ) {
			followup();
			return;
		}

		PiggieBankManager.Instance.Piggie3D.StartTransition( "Enter" );

		PiggieBankManager.Instance.GetComponent<zfUGUITweener>().StartTransition( "Enter", () => {
			SoundManager.Instance.Play( "ButtonPay" );
			ButtonObject.SetActive( true );
			ButtonObject.transform.position = PlayerCoinTransforms[playerindex].position;
			ButtonObject.transform.localScale = new Vector3( StartScale, StartScale, StartScale );
			CoinText.text = amount.ToString();

			// First leg goes from the player's coin spot to this manager's own transform and grows
			// from StartScale to ScaleFactor. The second leg starts after a pause of the same
			// length, so the coin's flight takes three GUIMovementDuration periods plus the bank
			// transitions.
			Go.to( ButtonObject.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig()
				.position( transform.position )
				.scale( new Vector3( ScaleFactor, ScaleFactor, ScaleFactor ) )
				.onComplete( t => {
					Run.After( ParameterHolder.Instance.GUIMovementDuration, () => {
						Go.to( ButtonObject.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig()
							.position( PiggieBankManager.Instance.transform.position )
							.scale( new Vector3( StartScale, StartScale, StartScale ) )
							.onComplete( tween => {
								ButtonObject.SetActive( false );
								PiggieBankManager.Instance.Piggie3D.StartTransition( "Exit" );
								// followup waits for the UGUI bank tweener's Exit, while the 3D
								// bank's Exit runs alongside it.
								PiggieBankManager.Instance.GetComponent<zfUGUITweener>().StartTransition( "Exit", () => { followup(); } );
							} ) );
					} );
				} ) );
		} );
	}

	public void MoveButtonFromBagToPlayer( int playerindex, int amount, Action followup ) {
		if( amount == 0 ) {
			followup();
			return;
		}

		PiggieBankManager.Instance.Piggie3D.StartTransition( "Enter" );

		PiggieBankManager.Instance.GetComponent<zfUGUITweener>().StartTransition( "Enter", () => {
			SoundManager.Instance.Play( "ButtonCount" );
			ButtonObject.SetActive( true );
			// Reverse path: the coin starts at the bank and ends at
			// PlayerCoinTransforms[playerindex], which must be a valid index.
			ButtonObject.transform.position = PiggieBankManager.Instance.transform.position;
			ButtonObject.transform.localScale = new Vector3( StartScale, StartScale, StartScale );
			CoinText.text = amount.ToString();

			Go.to( ButtonObject.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig()
				.position( transform.position )
				.scale( new Vector3( ScaleFactor, ScaleFactor, ScaleFactor ) )
				.onComplete( t => {
					Run.After( ParameterHolder.Instance.GUIMovementDuration, () => {
						Go.to( ButtonObject.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig()
							.position( PlayerCoinTransforms[playerindex].position )
							.scale( new Vector3( StartScale, StartScale, StartScale ) )
							.onComplete( tween => {
								ButtonObject.SetActive( false );
								// Here followup is tied to the 3D bank's Exit, and the UGUI
								// tweener's Exit starts without a callback.
								PiggieBankManager.Instance.Piggie3D.StartTransition( "Exit", () => { followup(); } );
								PiggieBankManager.Instance.GetComponent<zfUGUITweener>().StartTransition( "Exit" );
							} ) );
					} );
				} ) );
		} );
	}
}
