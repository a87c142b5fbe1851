// Stand-in for the Unity engine: rays, planes, layers, box colliders and Physics.Raycast, which
// finds the nearest enabled BoxCollider on an active GameObject that a ray enters (a box of
// BoxCollider.size centred on its transform, turned and scaled with it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 originValue;
        private Vector3 directionValue;

        public Ray(Vector3 origin, Vector3 direction)
        {
            originValue = origin;
            directionValue = direction.normalized;
        }

        public Vector3 origin
        {
            get { return originValue; }
        }

        public Vector3 direction
        {
            get { return directionValue; }
        }

        public Vector3 GetPoint(float distance)
        {
            return originValue + directionValue * distance;
        }
    }

    public struct Plane
    {
        private Vector3 normalValue;
        private float distanceValue;

        // The plane through three points, its normal Cross(b - a, c - a) normalised.
        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            normalValue = Vector3.Cross(b - a, c - a).normalized;
            distanceValue = -Vector3.Dot(normalValue, a);
        }

        // Where the ray meets the plane; false (enter 0) if it runs parallel, false with a negative
        // enter if the plane is behind it.
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normalValue);
            float toPlane = -Vector3.Dot(ray.origin, normalValue) - distanceValue;
            if (Math.Abs(along) < 1e-6f)
            {
                enter = 0f;
                return false;
            }
            enter = toPlane / along;
            return enter > 0f;
        }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = NewLayers();

        private static Dictionary<string, int> NewLayers()
        {
            return new Dictionary<string, int>
            {
                { "Default", 0 },
                { "TransparentFX", 1 },
                { "Ignore Raycast", 2 },
                { "Water", 4 },
                { "UI", 5 },
            };
        }

        // Unity's built-in layers keep their numbers; any other name gets the next free user layer
        // (8 to 31) the first time it is asked for.
        public static int NameToLayer(string layerName)
        {
            if (layerName == null)
            {
                return -1;
            }
            int layer;
            if (layers.TryGetValue(layerName, out layer))
            {
                return layer;
            }
            // Unity gives -1 for a name that is not set up in its layer settings, rather than
            // making a new layer for it as this stub does.
            int next = 8;
            foreach (var value in layers.Values)
            {
                if (value >= next)
                {
                    next = value + 1;
                }
            }
            if (next > 31)
            {
                return -1;
            }
            layers[layerName] = next;
            return next;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform
        {
            // Unity gives the transform of the Rigidbody the collider is attached to when it has
            // one; this stub always gives the collider's own transform.
            get { return collider == null ? null : collider.transform; }
        }

        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            float best = maxDistance;
            foreach (var go in Scene.AllObjects(false))
            {
                if ((layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (var component in go.components)
                {
                    // Only BoxColliders are tested here, whereas Unity's Raycast hits colliders of
                    // any shape.
                    var box = component as BoxCollider;
                    if (box == null || !box.enabled || box.destroyed)
                    {
                        continue;
                    }
                    float distance;
                    if (Enters(ray, box, out distance) && distance <= best)
                    {
                        best = distance;
                        hit = true;
                        hitInfo = new RaycastHit { collider = box, point = ray.GetPoint(distance), distance = distance };
                    }
                }
            }
            return hit;
        }

        // The distance along the ray at which it enters the box; a ray starting inside does not hit.
        private static bool Enters(Ray ray, BoxCollider box, out float distance)
        {
            Transform t = box.transform;
            Vector3 o = t.InverseTransformPoint(ray.origin);
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 half = box.size / 2f;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            distance = 0f;
            float[] os = { o.x, o.y, o.z };
            float[] ds = { d.x, d.y, d.z };
            float[] hs = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < -hs[i] || os[i] > hs[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i];
                float t2 = (hs[i] - os[i]) / ds[i];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (tMin < 0f)
            {
                return false;
            }
            distance = tMin;
            return true;
        }
    }
}
