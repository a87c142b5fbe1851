// Stand-in for GoKit (global namespace): GoTweenConfig, the fluent description of a tween: the
// properties to move (each to an end value, or by it when isRelative), the ease type and the
// onUpdate/onComplete callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
    internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
    internal GoEaseType? easeType;
    internal Action<AbstractGoTween> updateCallback;
    internal Action<AbstractGoTween> completeCallback;

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
    {
        properties.Add(new PositionTweenProperty(endValue, isRelative, false));
        return this;
    }

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        properties.Add(new PositionTweenProperty(endValue, isRelative, true));
        return this;
    }

    public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false)
    {
        properties.Add(new RotationTweenProperty(endValue, isRelative, false));
        return this;
    }

    public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
    {
        properties.Add(new RotationTweenProperty(endValue, isRelative, true));
        return this;
    }

    /// <summary>Tweens the target's localScale.</summary>
    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        properties.Add(new ScaleTweenProperty(endValue, isRelative));
        return this;
    }

    /// <summary>Tweens a float property or field of the target, found by name.</summary>
    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        properties.Add(new FloatTweenProperty(propertyName, endValue, isRelative));
        return this;
    }

    /// <summary>Tweens a colour of the target Material ("_Color", its Material.color).</summary>
    public GoTweenConfig materialColor(Color endValue, string colorName, bool isRelative)
    {
        properties.Add(new MaterialColorTweenProperty(endValue, colorName, isRelative));
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate)
    {
        updateCallback = onUpdate;
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
    {
        completeCallback = onComplete;
        return this;
    }
}
