// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object. Holds the
// name, clones objects and hierarchies (Instantiate), destroys them at the end of the frame
// (Destroy) and, as in Unity, makes a destroyed object compare equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";

        // Set once the object has really been destroyed (at the end of the frame).
        internal bool destroyed;
        // Set by Destroy; the object goes at the end of the frame.
        internal bool destroyPending;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        // As in Unity, an object that has been destroyed equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        // Marks the object for destruction at the end of the current frame. A GameObject goes with
        // its children and components; a component is removed from its GameObject.
        public static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed || obj.destroyPending)
            {
                return;
            }
            obj.destroyPending = true;
            Scene.pendingDestroy.Add(obj);
        }

        // The first component of that type in the scene, in hierarchy order; inactive objects too
        // when asked.
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (var go in Scene.AllObjects(includeInactive))
            {
                foreach (var component in go.components)
                {
                    if (component is T found && !found.destroyed)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        // There are no scene loads, so everything already outlives them.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)CloneObject(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return CloneObject(original, position, rotation);
        }

        private static Object CloneObject(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            if (sourceGo == null && original is Component)
            {
                sourceGo = ((Component)original).gameObject;
            }
            if (sourceGo == null)
            {
                // Assets such as materials, meshes and textures: a copy of the object.
                Object copy = (Object)original.MemberwiseClone();
                copy.destroyed = false;
                copy.destroyPending = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject clone;
            Scene.suspendMessages++;
            try
            {
                clone = CloneHierarchy(sourceGo, null, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
                    }
                }
                clone.name = sourceGo.name + "(Clone)";
                clone.transform.localScale = sourceGo.transform.localScale;
                clone.transform.rotation = rotation ?? sourceGo.transform.rotation;
                clone.transform.position = position ?? sourceGo.transform.position;
            }
            finally
            {
                Scene.suspendMessages--;
            }
            Scene.ActivateNew(clone);

            if (original is GameObject)
            {
                return clone;
            }
            return map[original];
        }

        // Builds the GameObjects and components of the copy (field values come later, once every
        // counterpart exists).
        private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var component in source.components)
            {
                if (component is Transform || component.destroyed)
                {
                    continue;
                }
                map[component] = go.AddComponent(component.GetType());
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CloneHierarchy(source.transform.GetChild(i).gameObject, go.transform, map);
            }
            return go;
        }

        // Copies the field values of one component to its clone, as Unity's serialisation would:
        // for game scripts the public and [SerializeField] fields, for the engine's own components
        // the values they hold. References to objects inside the cloned hierarchy are pointed at
        // the clone's counterparts.
        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = IsEngineType(t);
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!ShouldCopy(field, engineType))
                    {
                        continue;
                    }
                    field.SetValue(target, CloneValue(field.GetValue(source), map, 0));
                }
            }
        }

        private static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
        }

        private static bool ShouldCopy(FieldInfo field, bool engineType)
        {
            if (field.IsInitOnly || field.IsLiteral)
            {
                return false;
            }
            Type ft = field.FieldType;
            if (typeof(Delegate).IsAssignableFrom(ft) || typeof(Events.UnityEvent).IsAssignableFrom(ft) || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(Events.UnityEvent<>)))
            {
                return false;
            }
            if (engineType)
            {
                return true;
            }
            if (field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            return IsSerializableType(ft, 0);
        }

        private static bool IsSerializableType(Type t, int depth)
        {
            if (depth > 2)
            {
                return false;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
            {
                return false;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine")
            {
                return true;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (value is Array)
            {
                var array = (Array)value;
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            Type t = value.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value)
                {
                    list.Add(CloneValue(item, map, depth + 1));
                }
                return list;
            }
            if (!t.IsValueType && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false) && depth < 4 && t.GetConstructor(Type.EmptyTypes) != null)
            {
                // A plain [Serializable] class: a copy of its own, as Unity's serialisation makes.
                object copy = Activator.CreateInstance(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    foreach (var field in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (ShouldCopy(field, false))
                        {
                            field.SetValue(copy, CloneValue(field.GetValue(value), map, depth + 1));
                        }
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
