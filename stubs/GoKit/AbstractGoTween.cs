// Stand-in for GoKit (global namespace): AbstractGoTween, the tween that onUpdate and onComplete
// callbacks receive, and GoTween, the running tween behind it: it takes its start values on its
// first frame, moves its properties with Time.deltaTime, sets the end values exactly on its last
// frame, then calls onComplete. A tween whose Unity target was destroyed stops without calling
// anything.
using System;
using System.Collections.Generic;

public abstract class AbstractGoTween
{
}

internal sealed class GoTween : AbstractGoTween
{
    private readonly object target;
    private readonly float duration;
    private readonly List<GoTweenProperty> properties;
    private readonly GoEaseType? easeType;
    private readonly Action<AbstractGoTween> onUpdate;
    private readonly Action<AbstractGoTween> onComplete;
    private bool started;
    private float elapsed;

    internal GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        properties = new List<GoTweenProperty>(config.properties);
        easeType = config.easeType;
        onUpdate = config.updateCallback;
        onComplete = config.completeCallback;
    }

    /// <summary>True while the target exists (a destroyed Unity object equals null).</summary>
    internal bool TargetAlive
    {
        get
        {
            UnityEngine.Object unityObject = target as UnityEngine.Object;
            return ReferenceEquals(unityObject, null) || unityObject != null;
        }
    }

    /// <summary>
    /// Moves the properties on by one frame, or to their exact end values on the last frame;
    /// returns true when the tween has finished.
    /// </summary>
    internal bool Step(float deltaTime)
    {
        if (!started)
        {
            started = true;
            foreach (GoTweenProperty property in properties)
            {
                property.Init(target);
            }
        }
        elapsed += deltaTime;
        // A tenth of a millisecond of slack, so that summed frame steps end on the expected frame.
        bool finished = elapsed >= duration - 1e-4f;
        foreach (GoTweenProperty property in properties)
        {
            if (finished)
            {
                property.Finish(target);
            }
            else
            {
                property.Apply(target, Ease(elapsed / duration));
            }
        }
        return finished;
    }

    /// <summary>Calls onUpdate, and onComplete after the last frame.</summary>
    internal void Report(bool finished)
    {
        if (onUpdate != null)
        {
            onUpdate(this);
        }
        if (finished && onComplete != null)
        {
            onComplete(this);
        }
    }

    private float Ease(float t)
    {
        if (easeType == GoEaseType.SineIn)
        {
            return 1f - (float)Math.Cos(t * Math.PI / 2.0);
        }
        if (easeType == GoEaseType.SineOut)
        {
            return (float)Math.Sin(t * Math.PI / 2.0);
        }
        return t;
    }
}
