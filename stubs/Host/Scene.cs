// Stand-in for the Unity engine's player: the scene and the MonoBehaviour life cycle. Keeps the
// root GameObjects in hierarchy order, sends Awake/OnEnable/Start/Update/OnDisable/OnDestroy at
// the times Unity does, runs coroutines, carries out Destroy at the end of a frame and gives empty
// art fields a blank placeholder before Awake. Driven by HostLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the whole scene in static fields shared by its methods. StartScene sends Awake to
    /// every component of the active objects, then OnEnable, and sets started. From then on,
    /// ComponentAdded, ActivationChanged, ActivateNew and EnabledChanged send messages for later
    /// changes, unless suspendMessages is above zero. Each Frame runs StartPass, then Update, then
    /// one step of each ready coroutine, and ends with ProcessDestroys, which carries out the
    /// Destroy calls queued in pendingDestroy.
    /// </summary>
    internal static class Scene
    {
        // Parentless GameObjects of the scene (prefabs excluded), in hierarchy order.
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        // While above zero (Instantiate building a copy), new components get no messages yet.
        internal static int suspendMessages;
        // Set when the scene has been started: from then on new objects get their messages at once.
        internal static bool started;
        internal static int frameCount;

        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        // Unloads the scene: its scripts get OnDestroy, as when Unity unloads a scene.
        internal static void Clear()
        {
            var all = AllObjects(true);
            // Clearing the scene sends scripts only OnDestroy, with no OnDisable first, unlike
            // Unity, which also sends OnDisable to enabled scripts when it unloads a scene.
            foreach (var go in all)
            {
                foreach (var component in go.components.ToArray())
                {
                    if (component.awoken && !component.destroyed)
                    {
                        Send(component, "OnDestroy");
                    }
                }
            }
            foreach (var go in all)
            {
                MarkDestroyed(go);
            }
            roots.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            suspendMessages = 0;
            started = false;
            frameCount = 0;
        }

        // Every GameObject of the scene in hierarchy order (depth first, roots in order).
        internal static List<GameObject> AllObjects(bool includeInactive)
        {
            var result = new List<GameObject>();
            foreach (var root in roots.ToArray())
            {
                if (includeInactive || root.activeSelf)
                {
                    Collect(root, includeInactive, result);
                }
            }
            return result;
        }

        // The GameObject and its descendants in hierarchy order; without includeInactive an
        // inactive object is left out with everything beneath it.
        internal static List<GameObject> Subtree(GameObject go, bool includeInactive)
        {
            var result = new List<GameObject>();
            if (includeInactive || go.activeSelf)
            {
                Collect(go, includeInactive, result);
            }
            return result;
        }

        private static void Collect(GameObject go, bool includeInactive, List<GameObject> result)
        {
            result.Add(go);
            foreach (var child in go.transform.children.ToArray())
            {
                if (includeInactive || child.gameObject.activeSelf)
                {
                    Collect(child.gameObject, includeInactive, result);
                }
            }
        }

        // ---- life cycle -------------------------------------------------------------------

        // Starts the scene: Awake on every component of the active objects, then OnEnable.
        internal static void StartScene()
        {
            if (started)
            {
                return;
            }
            started = true;
            var objects = AllObjects(false);
            foreach (var go in objects)
            {
                foreach (var component in go.components.ToArray())
                {
                    if (go.activeInHierarchy && !component.awoken && !component.destroyed)
                    {
                        Awake(component);
                    }
                }
            }
            foreach (var go in objects)
            {
                foreach (var component in go.components.ToArray())
                {
                    if (go.activeInHierarchy && component.awoken)
                    {
                        Enable(component);
                    }
                }
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (started && suspendMessages == 0 && component.gameObject.activeInHierarchy)
            {
                Awake(component);
                Enable(component);
            }
        }

        // Called after a GameObject's activeSelf or parent changed.
        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (suspendMessages > 0)
            {
                return;
            }
            bool nowActive = go.activeInHierarchy;
            if (nowActive && !wasActive)
            {
                if (started)
                {
                    Activate(go);
                }
            }
            else if (!nowActive && wasActive)
            {
                Deactivate(go);
            }
        }

        // A copy made by Instantiate is complete: it gets its messages now.
        internal static void ActivateNew(GameObject go)
        {
            if (started && suspendMessages == 0 && go.activeInHierarchy)
            {
                Activate(go);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            GameObject go = behaviour.gameObject;
            if (!started || suspendMessages > 0 || go == null || !behaviour.awoken || !go.activeInHierarchy)
            {
                return;
            }
            if (behaviour.enabled)
            {
                Enable(behaviour);
            }
            else
            {
                Disable(behaviour);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (var obj in Subtree(go, false))
            {
                foreach (var component in obj.components.ToArray())
                {
                    if (!obj.activeInHierarchy || component.destroyed)
                    {
                        continue;
                    }
                    if (!component.awoken)
                    {
                        Awake(component);
                    }
                    Enable(component);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (var obj in Subtree(go, true))
            {
                if (obj != go && !obj.activeSelf)
                {
                    continue;
                }
                foreach (var component in obj.components.ToArray())
                {
                    Disable(component);
                }
                StopCoroutines(obj);
            }
        }

        private static void Awake(Component component)
        {
            component.awoken = true;
            if (component is MonoBehaviour)
            {
                Placeholders.Fill(component);
                Send(component, "Awake");
            }
        }

        private static void Enable(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour == null || !behaviour.enabled || behaviour.enableSent || !behaviour.awoken)
            {
                return;
            }
            behaviour.enableSent = true;
            Send(behaviour, "OnEnable");
        }

        private static void Disable(Component component)
        {
            if (!component.enableSent)
            {
                return;
            }
            component.enableSent = false;
            Send(component, "OnDisable");
        }

        private static void StopCoroutines(GameObject go)
        {
            foreach (var coroutine in coroutines)
            {
                if (ReferenceEquals(coroutine.owner.gameObject, go))
                {
                    coroutine.finished = true;
                }
            }
        }

        // True when a script's Start/Update may run now.
        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.awoken && behaviour.enabled && !behaviour.destroyed && !behaviour.destroyPending
                && behaviour.gameObject.activeInHierarchy && !behaviour.gameObject.destroyPending;
        }

        // Start on every running script that has not had it yet.
        internal static void StartPass()
        {
            foreach (var go in AllObjects(false))
            {
                foreach (var component in go.components.ToArray())
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour != null && !behaviour.startCalled && Runs(behaviour))
                    {
                        behaviour.startCalled = true;
                        object result = Send(behaviour, "Start");
                        if (result is IEnumerator)
                        {
                            behaviour.StartCoroutine((IEnumerator)result);
                        }
                    }
                }
            }
        }

        // One frame: Start where due, Update, the coroutines, then the destroyed objects go.
        internal static void Frame(float step)
        {
            // A frame here sends only Start and Update and steps the coroutines. LateUpdate and
            // FixedUpdate are never sent, unlike Unity, which sends LateUpdate after Update and
            // FixedUpdate on its physics steps.
            frameCount++;
            Time.deltaTime = step;
            Time.time += step;
            StartPass();
            var scripts = new List<MonoBehaviour>();
            foreach (var go in AllObjects(false))
            {
                foreach (var component in go.components)
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.startCalled)
                    {
                        scripts.Add(behaviour);
                    }
                }
            }
            foreach (var behaviour in scripts)
            {
                if (Runs(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.finished)
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.finished = true;
                    continue;
                }
                if (coroutine.lastFrame < frameCount && coroutine.Ready)
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(c => c.finished);
            ProcessDestroys();
        }

        // Sends a message to every running script (OnApplicationFocus, OnApplicationQuit).
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var go in AllObjects(false))
            {
                foreach (var component in go.components.ToArray())
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.awoken && !behaviour.destroyed)
                    {
                        Send(behaviour, message, args);
                    }
                }
            }
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var obj in batch)
                {
                    if (obj.destroyed)
                    {
                        continue;
                    }
                    if (obj is GameObject)
                    {
                        DestroyGameObject((GameObject)obj);
                    }
                    else if (obj is Component)
                    {
                        DestroyComponent((Component)obj);
                    }
                    else
                    {
                        obj.destroyed = true;
                    }
                }
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            foreach (var obj in Subtree(go, true))
            {
                foreach (var component in obj.components.ToArray())
                {
                    if (component.awoken)
                    {
                        Send(component, "OnDestroy");
                    }
                }
            }
            Transform t = go.transform;
            if (t.parentValue != null)
            {
                t.parentValue.children.Remove(t);
                t.parentValue = null;
            }
            roots.Remove(go);
            MarkDestroyed(go);
        }

        private static void DestroyComponent(Component component)
        {
            // Destroying a Transform is silently ignored in this stub, whereas Unity refuses it
            // and logs an error.
            if (component is Transform)
            {
                return;
            }
            Disable(component);
            if (component.awoken)
            {
                Send(component, "OnDestroy");
            }
            if (component.gameObject != null)
            {
                component.gameObject.components.Remove(component);
            }
            component.destroyed = true;
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (var obj in Subtree(go, true))
            {
                StopCoroutines(obj);
                foreach (var component in obj.components)
                {
                    component.destroyed = true;
                }
                obj.destroyed = true;
            }
        }

        // ---- messages ---------------------------------------------------------------------

        // Calls the script's method of that name (any access level) if it has one; an exception it
        // throws is logged and the loop goes on.
        internal static object Send(Component target, string message, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), message, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + argCount;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == argCount && !method.IsGenericMethodDefinition)
                    {
                        found = method;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methodCache[key] = found;
            return found;
        }
    }
}
