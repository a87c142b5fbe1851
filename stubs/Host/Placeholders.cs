// Stand-in for the Unity engine's player: blank placeholders for missing art. Before a script's
// Awake, its public and [SerializeField] fields of type GameObject, Transform, Material, Texture,
// Texture2D or Mesh that the scene left empty get a blank new object named after the field (a
// GameObject or Transform is a new empty root GameObject of the scene). Switched by
// HostLoop.Placeholders (on by default).
using System;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        internal static void Fill(Component component)
        {
            if (!HostLoop.Placeholders)
            {
                return;
            }
            for (Type t = component.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    var current = field.GetValue(component) as Object;
                    if (current != null)
                    {
                        continue;
                    }
                    Object blank = Make(field.FieldType, field.Name);
                    if (blank != null)
                    {
                        field.SetValue(component, blank);
                    }
                }
            }
        }

        private static Object Make(Type type, string name)
        {
            if (type == typeof(GameObject))
            {
                return new GameObject(name);
            }
            if (type == typeof(Transform))
            {
                return new GameObject(name).transform;
            }
            if (type == typeof(Material))
            {
                return new Material { name = name };
            }
            if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                return new Texture2D(1, 1) { name = name };
            }
            if (type == typeof(Mesh))
            {
                return new Mesh { name = name };
            }
            return null;
        }
    }
}
