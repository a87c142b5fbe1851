// Stand-in for the Unity engine: GameObject. A named object with a Transform and a list of
// components; creating one puts it in the scene (see Host/Scene.cs), SetActive turns it and its
// children on or off and sends the MonoBehaviour messages that go with that.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        // A prefab: kept out of the scene (no messages, not found by the host); see HostLoop.MakePrefab.
        internal bool isAsset;

        private readonly Transform transformValue;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transformValue = new Transform();
            transformValue.gameObjectValue = this;
            this.components.Add(transformValue);
            Scene.roots.Add(this);
            if (components != null)
            {
                foreach (var type in components)
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is stored here with no check; Unity accepts only layers 0 to 31 and reports an
        /// error for others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                for (Transform t = transformValue; t != null; t = t.parentValue)
                {
                    if (!t.gameObjectValue.activeSelfValue)
                    {
                        return false;
                    }
                    if (t.parentValue == null && t.gameObjectValue.isAsset)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            Scene.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("AddComponent: " + componentType + " is not a component type");
            }
            if (componentType == typeof(Transform))
            {
                return transformValue;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObjectValue = this;
            components.Add(component);
            Scene.ComponentAdded(component);
            return component;
        }

        /// <summary>
        /// Any T is accepted and a miss gives default; Unity throws an ArgumentException when T is
        /// neither a component type nor an interface.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T && !component.destroyed)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            foreach (var go in Scene.Subtree(this, false))
            {
                T found = go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var result = new List<T>();
            foreach (var go in Scene.Subtree(this, false))
            {
                foreach (var component in go.components)
                {
                    if (component is T && !component.destroyed)
                    {
                        result.Add((T)(object)component);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
