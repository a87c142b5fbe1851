/*
 * Shows a piece's button and time cost in a label that follows a 3D object on the transition queue
 * manager's canvas, and can break off to fly to another transform and later return. Init must run
 * first, since it stores the parent that ResumeFollow restores.
 */
using garvoVo.Logic.PXW.Model;
using UnityEngine;
using UnityEngine.UI;

public class PriceTag : MonoBehaviour {

	[SerializeField]
	private Follow3dObject follow3DObject;

	[SerializeField]
	private Text buttonAmount;

    [SerializeField]
    private Text timeAmount;

    [SerializeField]
	private Image backgroundImage;

    [SerializeField]
    private Image activeBackgroundImage;

    private Transform originalParent;


	public void Init(Piece piece, Transform followTarget){
		buttonAmount.text = piece.ButtonCost.ToString ();
        timeAmount.text = piece.TimeCost.ToString ();
		follow3DObject.ObjectToFollow = followTarget;
		follow3DObject.ObjectCanvas = zfTransitionQueueManager.Instance.GetComponent<Canvas> ();
        originalParent = transform.parent;
    }

	public void ChangeFollowTarget(Transform newfollowTarget){
		follow3DObject.ObjectToFollow = newfollowTarget;
	}

    public void FlyToNewTarget(Transform newTarget)
    {
        follow3DObject.Follow = false;
        // The tween aims at the target's position at call time, while the reparenting below
        // happens at once rather than when the tween ends.
        Go.to(transform, 0.2f, new GoTweenConfig()
			.position(newTarget.position,false)
            );
        transform.parent = newTarget;
    }

    public void ResumeFollow()
    {
        // Going back to the stored parent and turning following back on returns the tag to
        // tracking its 3D object.
        transform.parent = originalParent;
        follow3DObject.Follow = true;
    }

	public void ActivateImage(bool active){
        activeBackgroundImage.gameObject.SetActive(active);
	}
		
}
