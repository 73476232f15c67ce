// Stand-in for Unity's UnityEngine.Events (Unity is not available here): listener lists with Add/Remove (by delegate equality)/RemoveAll/Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Shared listener list; Invoke calls a snapshot so listeners may add/remove while running.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> m_Listeners = new List<Delegate>();

        protected void Add(Delegate call) { if (call != null) m_Listeners.Add(call); }

        /// <summary>
        /// Only the last equal entry goes, so a listener added twice still runs once; Unity's
        /// RemoveListener drops every runtime listener with the same target and method.
        /// </summary>
        protected void Remove(Delegate call)
        {
            int i = m_Listeners.LastIndexOf(call);
            if (i >= 0) m_Listeners.RemoveAt(i);
        }

        public void RemoveAllListeners() { m_Listeners.Clear(); }

        protected Delegate[] Snapshot() { return m_Listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke()
        {
            foreach (Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
