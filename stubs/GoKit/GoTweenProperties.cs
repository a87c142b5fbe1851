// Stand-in for GoKit (global namespace): the tweenable properties of a GoTweenConfig. Each checks
// its target when the tween is made, takes its start value on the tween's first frame, moves
// between start and end by the eased fraction, and sets the end value itself on the last frame.
using System;
using System.Reflection;
using UnityEngine;

internal abstract class GoTweenProperty
{
    /// <summary>Throws when the target cannot carry this property.</summary>
    internal abstract void Check(object target);

    /// <summary>Takes the start value (and the end value of a relative tween).</summary>
    internal abstract void Init(object target);

    internal abstract void Apply(object target, float t);

    internal abstract void Finish(object target);

    protected static Transform AsTransform(object target, string property)
    {
        Transform transform = target as Transform;
        if (ReferenceEquals(transform, null))
        {
            throw new ArgumentException("GoKit: " + property + " needs a Transform target, not " + target);
        }
        return transform;
    }
}

internal sealed class PositionTweenProperty : GoTweenProperty
{
    private readonly Vector3 value;
    private readonly bool isRelative;
    private readonly bool local;
    private Vector3 start;
    private Vector3 end;

    internal PositionTweenProperty(Vector3 value, bool isRelative, bool local)
    {
        this.value = value;
        this.isRelative = isRelative;
        this.local = local;
    }

    internal override void Check(object target)
    {
        AsTransform(target, local ? "localPosition" : "position");
    }

    internal override void Init(object target)
    {
        start = Get((Transform)target);
        end = isRelative ? start + value : value;
    }

    internal override void Apply(object target, float t)
    {
        Set((Transform)target, Vector3.Lerp(start, end, t));
    }

    internal override void Finish(object target)
    {
        Set((Transform)target, end);
    }

    private Vector3 Get(Transform transform)
    {
        return local ? transform.localPosition : transform.position;
    }

    private void Set(Transform transform, Vector3 position)
    {
        if (local)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }
    }
}

internal sealed class RotationTweenProperty : GoTweenProperty
{
    private readonly Quaternion value;
    private readonly bool isRelative;
    private readonly bool local;
    private Quaternion start;
    private Quaternion end;

    internal RotationTweenProperty(Quaternion value, bool isRelative, bool local)
    {
        this.value = value;
        this.isRelative = isRelative;
        this.local = local;
    }

    internal override void Check(object target)
    {
        AsTransform(target, local ? "localRotation" : "rotation");
    }

    internal override void Init(object target)
    {
        start = Get((Transform)target);
        end = isRelative ? start * value : value;
    }

    internal override void Apply(object target, float t)
    {
        Set((Transform)target, Slerp(start, end, t));
    }

    internal override void Finish(object target)
    {
        Set((Transform)target, end);
    }

    private Quaternion Get(Transform transform)
    {
        return local ? transform.localRotation : transform.rotation;
    }

    private void Set(Transform transform, Quaternion rotation)
    {
        if (local)
        {
            transform.localRotation = rotation;
        }
        else
        {
            transform.rotation = rotation;
        }
    }

    /// <summary>Spherical interpolation along the shorter arc.</summary>
    private static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        double sign = 1.0;
        if (dot < 0.0)
        {
            dot = -dot;
            sign = -1.0;
        }
        double wa;
        double wb;
        if (dot > 0.9995)
        {
            wa = 1.0 - t;
            wb = t;
        }
        else
        {
            double angle = Math.Acos(dot);
            double sin = Math.Sin(angle);
            wa = Math.Sin((1.0 - t) * angle) / sin;
            wb = Math.Sin(t * angle) / sin;
        }
        wb *= sign;
        double x = wa * a.x + wb * b.x;
        double y = wa * a.y + wb * b.y;
        double z = wa * a.z + wb * b.z;
        double w = wa * a.w + wb * b.w;
        double length = Math.Sqrt(x * x + y * y + z * z + w * w);
        return new Quaternion((float)(x / length), (float)(y / length), (float)(z / length), (float)(w / length));
    }
}

internal sealed class ScaleTweenProperty : GoTweenProperty
{
    private readonly Vector3 value;
    private readonly bool isRelative;
    private Vector3 start;
    private Vector3 end;

    internal ScaleTweenProperty(Vector3 value, bool isRelative)
    {
        this.value = value;
        this.isRelative = isRelative;
    }

    internal override void Check(object target)
    {
        AsTransform(target, "scale");
    }

    internal override void Init(object target)
    {
        start = ((Transform)target).localScale;
        end = isRelative ? start + value : value;
    }

    internal override void Apply(object target, float t)
    {
        ((Transform)target).localScale = Vector3.Lerp(start, end, t);
    }

    internal override void Finish(object target)
    {
        ((Transform)target).localScale = end;
    }
}

internal sealed class FloatTweenProperty : GoTweenProperty
{
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    private readonly string name;
    private readonly float value;
    private readonly bool isRelative;
    private PropertyInfo property;
    private FieldInfo field;
    private float start;
    private float end;

    internal FloatTweenProperty(string name, float value, bool isRelative)
    {
        this.name = name;
        this.value = value;
        this.isRelative = isRelative;
    }

    /// <summary>Finds the float property (with getter and setter) or field of that name.</summary>
    internal override void Check(object target)
    {
        if (target == null)
        {
            throw new ArgumentException("GoKit: floatProp(\"" + name + "\") needs a target");
        }
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            PropertyInfo candidate = type.GetProperty(name, Members | BindingFlags.DeclaredOnly);
            if (candidate != null && candidate.PropertyType == typeof(float) && candidate.CanRead && candidate.CanWrite)
            {
                property = candidate;
                return;
            }
            FieldInfo candidateField = type.GetField(name, Members | BindingFlags.DeclaredOnly);
            if (candidateField != null && candidateField.FieldType == typeof(float))
            {
                field = candidateField;
                return;
            }
        }
        throw new ArgumentException("GoKit: " + target.GetType().Name + " has no float property or field \"" + name + "\"");
    }

    internal override void Init(object target)
    {
        start = Get(target);
        end = isRelative ? start + value : value;
    }

    internal override void Apply(object target, float t)
    {
        Set(target, Mathf.Lerp(start, end, t));
    }

    internal override void Finish(object target)
    {
        Set(target, end);
    }

    private float Get(object target)
    {
        return property != null ? (float)property.GetValue(target) : (float)field.GetValue(target);
    }

    private void Set(object target, float number)
    {
        if (property != null)
        {
            property.SetValue(target, number);
        }
        else
        {
            field.SetValue(target, number);
        }
    }
}

internal sealed class MaterialColorTweenProperty : GoTweenProperty
{
    private readonly Color value;
    private readonly string colorName;
    private readonly bool isRelative;
    private Color start;
    private Color end;

    internal MaterialColorTweenProperty(Color value, string colorName, bool isRelative)
    {
        this.value = value;
        this.colorName = colorName;
        this.isRelative = isRelative;
    }

    /// <summary>
    /// The engine stand-in's Material holds one colour, Material.color, which is Unity's "_Color";
    /// that is the only colour name it can tween.
    /// </summary>
    internal override void Check(object target)
    {
        if (ReferenceEquals(target as Material, null))
        {
            throw new ArgumentException("GoKit: materialColor needs a Material target, not " + target);
        }
        // Only "_Color" is accepted here, and any other name throws ArgumentException when the
        // tween is made. GoKit itself passes the name to Material.SetColor, so it tweens whatever
        // colour property the material's shader has under that name.
        if (colorName != "_Color")
        {
            throw new ArgumentException("GoKit: materialColor can only tween \"_Color\" (Material.color), not \"" + colorName + "\"");
        }
    }

    internal override void Init(object target)
    {
        start = ((Material)target).color;
        end = isRelative
            ? new Color(start.r + value.r, start.g + value.g, start.b + value.b, start.a + value.a)
            : value;
    }

    internal override void Apply(object target, float t)
    {
        ((Material)target).color = Color.Lerp(start, end, t);
    }

    internal override void Finish(object target)
    {
        ((Material)target).color = end;
    }
}
