// Stand-in for Unity's native object registry and message dispatch (Unity is not available here): live objects in creation order, Awake/OnEnable/OnDisable/OnDestroy by method name, deferred destruction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandInInternal
{
    /// <summary>Every live GameObject and component, in creation order.</summary>
    internal static class Registry
    {
        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();

        public static void Add(GameObject go)
        {
            s_GameObjects.Add(go);
            foreach (Component c in go.m_Components)
            {
                s_Components.Add(c);
            }
        }

        public static void AddComponent(Component c)
        {
            s_Components.Add(c);
        }

        public static void Remove(GameObject go)
        {
            s_GameObjects.Remove(go);
        }

        public static void RemoveComponent(Component c)
        {
            s_Components.Remove(c);
        }

        public static GameObject[] GameObjects()
        {
            return s_GameObjects.ToArray();
        }

        public static Component[] Components()
        {
            return s_Components.ToArray();
        }

        /// <summary>Live objects of the type (derived types too) on active GameObjects.</summary>
        public static IEnumerable<Object> FindActive(Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                foreach (GameObject go in GameObjects())
                {
                    if (go.activeInHierarchy)
                    {
                        yield return go;
                    }
                }
                if (type == typeof(GameObject))
                {
                    yield break;
                }
            }
            foreach (Component c in Components())
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy)
                {
                    yield return c;
                }
            }
        }

        public static void Clear()
        {
            s_GameObjects.Clear();
            s_Components.Clear();
        }
    }

    /// <summary>Calls engine messages by name on private or public instance methods, logging exceptions.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        public static MethodInfo Find(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            MethodInfo found;
            if (s_Cache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == paramCount && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_Cache[key] = found;
            return found;
        }

        /// <summary>Calls a parameterless message; returns false if the component has no such method.</summary>
        public static bool Send(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name, 0);
            if (m == null)
            {
                return false;
            }
            Invoke(c, m, null);
            return true;
        }

        /// <summary>Calls a method taking the argument (or no argument); used by SendMessage and Invoke.</summary>
        public static void SendWithArg(Component c, string name, object arg)
        {
            MethodInfo m = Find(c.GetType(), name, 1);
            if (m != null)
            {
                Invoke(c, m, new object[] { arg });
                return;
            }
            m = Find(c.GetType(), name, 0);
            if (m != null)
            {
                Invoke(c, m, null);
            }
        }

        static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(c, args);
                if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>Awake/OnEnable/OnDisable/OnDestroy bookkeeping and destruction.</summary>
    internal static class Lifecycle
    {
        static readonly List<Object> s_PendingDestroy = new List<Object>();

        public static void ComponentAdded(Component c)
        {
            if (c.m_GameObject.activeInHierarchy)
            {
                Wake(c);
            }
        }

        /// <summary>Awake (once) then OnEnable if the component is on and its object active.</summary>
        static void Wake(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.Send(c, "Awake");
            }
            if (!c.m_Destroyed && !c.m_EnableCalled && c.IsEnabledForLoop && c.m_GameObject.activeInHierarchy)
            {
                c.m_EnableCalled = true;
                Messages.Send(c, "OnEnable");
            }
        }

        static void Sleep(Component c)
        {
            if (c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                Messages.Send(c, "OnDisable");
            }
        }

        public static void EnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null)
            {
                return;
            }
            if (b.enabled)
            {
                if (b.m_Awoken && b.m_GameObject.activeInHierarchy)
                {
                    Wake(b);
                }
            }
            else
            {
                Sleep(b);
            }
        }

        /// <summary>Called after activeSelf or the parent changed; sends the messages for the subtree.</summary>
        public static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive)
            {
                return;
            }
            if (now)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        public static void Activate(GameObject go)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Sleep(c);
                if (c is MonoBehaviour mb)
                {
                    Scheduler.StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        public static void QueueDestroy(Object obj)
        {
            if (!s_PendingDestroy.Contains(obj))
            {
                s_PendingDestroy.Add(obj);
            }
        }

        /// <summary>Runs the destroys queued during the frame (and any queued while doing so).</summary>
        public static void FlushDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
        }

        public static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                // Objects that are neither GameObjects nor components, such as ScriptableObject
                // assets, are only marked destroyed in this stub; Unity also sends them OnDisable
                // and OnDestroy.
                obj.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            Sleep(c);
            if (c.m_Awoken)
            {
                Messages.Send(c, "OnDestroy");
            }
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Scheduler.StopAll(mb);
            }
            Registry.RemoveComponent(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            CollectSubtree(go, all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    Sleep(c);
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!c.m_Destroyed)
                    {
                        DestroyComponent(c);
                    }
                }
                g.m_Destroyed = true;
                Registry.Remove(g);
            }
            Transform parent = go.transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(go.transform);
            }
        }

        static void CollectSubtree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                CollectSubtree(child.gameObject, all);
            }
        }

        public static void Clear()
        {
            s_PendingDestroy.Clear();
        }
    }
}
