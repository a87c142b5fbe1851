using System;
using UnityEngine;

/// <summary>
/// The common part of the maker's tweeners. StartTransition moves the object to the named pose
/// that the scene set up (without one it only takes DefaultDuration), remembers the name as
/// CurrentTransition and calls back when the transition's time has passed. A transition that is
/// already the current one is not started again unless forced; its call-back comes when it is
/// reached. A later transition takes over the pose, while the earlier one still calls back at
/// its end. Every transition but "Exit" shows the object at once; "Exit" hides it at its end.
/// </summary>
public abstract class zfTweenerBase : MonoBehaviour
{
    public float DefaultDuration = 0.6f;

    private Move current;

    public string CurrentTransition { get; private set; }

    public void StartTransition(string transition, Action onComplete = null, bool force = false)
    {
        if (transition == CurrentTransition && !force)
        {
            current.Then(onComplete);
            return;
        }
        if (transition != "Exit")
        {
            gameObject.SetActive(true);
        }
        CurrentTransition = transition;
        var move = new Move(this, transition);
        current = move;
        move.Then(onComplete);
        Go.to(move, Begin(transition), new GoTweenConfig()
            .floatProp("Progress", 1f)
            .onComplete(tween => move.Finish()));
    }

    /// <summary>
    /// Takes the start pose for the named transition and returns how long the transition takes.
    /// </summary>
    protected abstract float Begin(string transition);

    /// <summary>
    /// Sets the pose the fraction t of the way from the start pose to the transition's pose.
    /// </summary>
    protected abstract void Apply(float t);

    /// <summary>
    /// One started transition: GoKit moves its Progress from 0 to 1 over the duration.
    /// </summary>
    private class Move
    {
        private readonly zfTweenerBase owner;
        private readonly string transition;
        private Action callbacks;
        private bool done;
        private float progress;

        public Move(zfTweenerBase owner, string transition)
        {
            this.owner = owner;
            this.transition = transition;
        }

        public float Progress
        {
            get { return progress; }
            set
            {
                progress = value;
                if (owner != null && owner.current == this)
                {
                    owner.Apply(value);
                }
            }
        }

        public void Then(Action onComplete)
        {
            if (onComplete == null)
            {
                return;
            }
            if (done)
            {
                onComplete();
            }
            else
            {
                callbacks += onComplete;
            }
        }

        public void Finish()
        {
            // A destroyed tweener calls nothing back, as GoKit drops the tweens of destroyed targets.
            if (owner == null)
            {
                return;
            }
            done = true;
            if (owner.current == this && transition == "Exit")
            {
                owner.gameObject.SetActive(false);
            }
            if (callbacks != null)
            {
                callbacks();
            }
        }
    }
}
