using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs named transitions of a 3D object (boards, buttons, the camera's views): each moves the
/// transform to a local position, rotation and scale over its duration.
/// </summary>
public class zfTransformTweener : zfTweenerBase
{
    [Serializable]
    public class Transition
    {
        public string Name;
        public Vector3 Position;
        public Vector3 Rotation;
        public Vector3 Scale = new Vector3(1f, 1f, 1f);
        public float Duration = 0.6f;
    }

    public List<Transition> Transitions = new List<Transition>();

    private Transition target;
    private Vector3 startPosition;
    private Vector3 startRotation;
    private Vector3 startScale;

    protected override float Begin(string transition)
    {
        target = Transitions.Find(t => t.Name == transition);
        if (target == null)
        {
            return DefaultDuration;
        }
        startPosition = transform.localPosition;
        startRotation = transform.localRotation.eulerAngles;
        startScale = transform.localScale;
        return target.Duration;
    }

    protected override void Apply(float t)
    {
        if (target == null)
        {
            return;
        }
        transform.localPosition = Vector3.Lerp(startPosition, target.Position, t);
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(startRotation, target.Rotation, t));
        transform.localScale = Vector3.Lerp(startScale, target.Scale, t);
    }
}
