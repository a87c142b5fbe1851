// Stand-in for the Unity engine: Transform. Position, rotation and scale relative to the parent,
// the world values derived from them, the parent and the ordered children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        private Vector3 localPositionValue = Vector3.zero;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = new Vector3(1f, 1f, 1f);

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 up
        {
            get { return rotation * new Vector3(0f, 1f, 0f); }
        }

        // The scale in the world, ignoring any skew from rotated, unevenly scaled parents.
        internal Vector3 lossyScale
        {
            get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            // The loop walks a copy taken when it starts, so children added, removed or moved
            // during it do not change what it visits; Unity's enumerator instead reads the live
            // child list by index.
            return new List<Transform>(children).GetEnumerator();
        }

        public void SetAsFirstSibling()
        {
            List<Transform> siblings = parentValue != null ? parentValue.children : null;
            if (siblings != null)
            {
                siblings.Remove(this);
                siblings.Insert(0, this);
            }
            else if (Scene.roots.Remove(gameObjectValue))
            {
                Scene.roots.Insert(0, gameObjectValue);
            }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentValue || ReferenceEquals(parent, this))
            {
                return;
            }
            for (Transform p = parent; p != null; p = p.parentValue)
            {
                if (ReferenceEquals(p, this))
                {
                    throw new System.InvalidOperationException("SetParent: a transform cannot be parented under its own child");
                }
            }
            bool wasActive = gameObjectValue.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;

            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            else
            {
                Scene.roots.Remove(gameObjectValue);
            }
            parentValue = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else if (!gameObjectValue.isAsset && !gameObjectValue.destroyed)
            {
                Scene.roots.Add(gameObjectValue);
            }

            if (worldPositionStays)
            {
                Vector3 parentScale = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
                localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                rotation = worldRotation;
                position = worldPosition;
            }
            Scene.ActivationChanged(gameObjectValue, wasActive);
        }

        // A point given relative to this transform, in world space.
        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentValue == null ? inParent : parentValue.TransformPoint(inParent);
        }

        // A world point, relative to this transform.
        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentValue == null ? point : parentValue.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue);
            return new Vector3(Divide(unrotated.x, localScaleValue.x), Divide(unrotated.y, localScaleValue.y), Divide(unrotated.z, localScaleValue.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }
}
