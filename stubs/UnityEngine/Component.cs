// Stand-in for Unity's Component and Behaviour (Unity is not available here): owner GameObject, transform, CompareTag, GetComponent* forwarders, enabled with OnEnable/OnDisable.
using UnityEngine.StandInInternal;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Component, only the generic lookups without arguments exist here; Type and
    /// includeInactive overloads are reached through gameObject.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;
        // lifecycle state kept by the stand-in loop
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableCalled;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject == null ? null : m_GameObject.transform; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        /// <summary>Whether the loop treats this component as switched on (Behaviour overrides with enabled).</summary>
        internal virtual bool IsEnabledForLoop
        {
            get { return true; }
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        internal override bool IsEnabledForLoop
        {
            get { return m_Enabled; }
        }

        internal void SetEnabledRaw(bool value)
        {
            m_Enabled = value;
        }
    }
}
