/*
 * Drives the singleton price-tag panel showing a button cost and a time cost. Enter fills both
 * texts and runs the "Enter" tween, and its promise resolves when that transition completes. The
 * Animate methods send "Start" to one animator and "Stop" to the other, and Exit stops both
 * animators before running the "Exit" tween.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentPriceTagManager : zfMonoBehaviourSingleton<CurrentPriceTagManager>{
    public Animator ButtonAnimator;
    public Animator TimeAnimator;
    public Text ButtonText;
    public Text TimeText;
    zfUGUITweener tweener;

    /// <summary>
    /// The tweener is fetched before base.Awake runs.
    /// </summary>
    protected override void Awake(){
        this.tweener = this.GetComponent<zfUGUITweener>();
        base.Awake();
    }

    public Promises.Promise Enter(int buttons, int time){
        var def = new Promises.Deferred();
        this.TimeText.text = time.ToString();
        this.ButtonText.text = buttons.ToString();
        // The callback resolves the deferred, so callers can chain work after the enter animation
        // ends.
        this.tweener.StartTransition("Enter",() =>{
            def.Resolve();
        });
        return def.Promise();
    }

    public void AnimateButtons(){
        this.ButtonAnimator.SetTrigger("Start");
        this.TimeAnimator.SetTrigger("Stop");
    }

    public void AnimateTime(){
        this.ButtonAnimator.SetTrigger("Stop");
        this.TimeAnimator.SetTrigger("Start");
    }

    public void StopAnimations(){
        this.ButtonAnimator.SetTrigger("Stop");
        this.TimeAnimator.SetTrigger("Stop");
    }

    public void Exit(){
        this.StopAnimations();
        // No callback is passed, so nothing can wait for the exit tween to finish.
        this.tweener.StartTransition("Exit", null);
    }
}
