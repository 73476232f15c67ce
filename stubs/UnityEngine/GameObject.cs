// Stand-in for Unity's GameObject (Unity is not available here): active state with OnEnable/OnDisable, tag, layer, AddComponent (Awake/OnEnable at once), polymorphic GetComponent*, finds by name and tag, SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.StandInInternal;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        readonly Transform m_Transform;
        string m_Tag = "Untagged";

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every object gets a RectTransform, so code can cast any transform to RectTransform;
            // in Unity only UI objects have one, and new GameObject(name) makes a plain Transform.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (register)
            {
                Registry.Add(this);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any string is stored here; Unity throws a UnityException when the tag is not defined
            // in the project's tag list.
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed)
                {
                    return false;
                }
                Transform parent = m_Transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            Lifecycle.ActiveChanged(this, wasActive);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform))
            {
                return m_Transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Registry.AddComponent(c);
            Lifecycle.ComponentAdded(c);
            return c;
        }

        static bool Matches(Component c, Type type)
        {
            return !c.m_Destroyed && type.IsInstanceOfType(c);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (Matches(c, type))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            Collect(typeof(T), result, false, true);
            return result.ToArray();
        }

        void Collect<T>(Type type, List<T> result, bool recurse, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (Matches(c, type))
                {
                    result.Add((T)(object)c);
                }
            }
            if (recurse)
            {
                foreach (Transform child in m_Transform.m_Children)
                {
                    child.gameObject.Collect(type, result, true, includeInactive);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            Collect(typeof(T), result, true, includeInactive);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            Collect(typeof(T), result, true, includeInactive);
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                object c = t.gameObject.GetComponent(typeof(T));
                if (c != null)
                {
                    return (T)c;
                }
            }
            return default(T);
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object (also disabled ones, as the engine does).</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_Destroyed)
                {
                    Messages.SendWithArg(c, methodName, value);
                }
            }
        }

        // ---- finds over active objects ----

        public static GameObject Find(string name)
        {
            // Whole-name match only; Unity's Find also takes a path with '/' to walk the
            // hierarchy, which here finds only an object literally named that way.
            foreach (GameObject go in Registry.GameObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag just finds nothing here, while Unity throws a UnityException for
            // it.
            foreach (GameObject go in Registry.GameObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            // An undefined tag likewise gives an empty array here rather than Unity's exception.
            foreach (GameObject go in Registry.GameObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
    }
}
