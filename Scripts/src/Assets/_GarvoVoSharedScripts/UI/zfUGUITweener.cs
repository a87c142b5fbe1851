using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs named transitions of a UI panel: each moves it to a local position and fades its
/// CanvasGroup (when it has one) to an alpha over its duration.
/// </summary>
public class zfUGUITweener : zfTweenerBase
{
    [Serializable]
    public class Transition
    {
        public string Name;
        public Vector3 Position;
        public float Alpha = 1f;
        public float Duration = 0.6f;
    }

    public List<Transition> Transitions = new List<Transition>();

    private Transition target;
    private CanvasGroup group;
    private Vector3 startPosition;
    private float startAlpha;

    protected override float Begin(string transition)
    {
        target = Transitions.Find(t => t.Name == transition);
        if (target == null)
        {
            return DefaultDuration;
        }
        group = GetComponent<CanvasGroup>();
        startPosition = transform.localPosition;
        startAlpha = group != null ? group.alpha : 1f;
        return target.Duration;
    }

    protected override void Apply(float t)
    {
        if (target == null)
        {
            return;
        }
        transform.localPosition = Vector3.Lerp(startPosition, target.Position, t);
        if (group != null)
        {
            group.alpha = Mathf.Lerp(startAlpha, target.Alpha, t);
        }
    }
}
