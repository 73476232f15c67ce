// Stand-in for Unity's ResourceManagement (Unity is not available here): operation handles that complete on a later
// frame (driven by StandIn.Frame), raise Completed then (or at once when added after completion) and can be yielded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.ResourceManagement
{
    /// <summary>Runs the pending operations: each completes in the first frame after the one it was started in.</summary>
    public class ResourceManager
    {
        static readonly List<AsyncOperations.StandInOperation> s_Pending = new List<AsyncOperations.StandInOperation>();

#pragma warning disable CA2255 // the stand-in hooks itself into the frame driver when the assembly loads
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            StandIn.Frame += Tick;
        }

        internal static void Start(AsyncOperations.StandInOperation op)
        {
            op.CreatedFrame = Time.frameCount;
            s_Pending.Add(op);
        }

        static void Tick()
        {
            int now = Time.frameCount;
            foreach (AsyncOperations.StandInOperation op in s_Pending.ToArray())
            {
                // Started in a later frame than now: left over from before StandIn.Reset.
                if (op.CreatedFrame > now)
                {
                    s_Pending.Remove(op);
                }
                else if (op.CreatedFrame < now)
                {
                    s_Pending.Remove(op);
                    op.Complete();
                }
            }
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    /// <summary>The game only imports this namespace; a namespace exists only when it declares a type.</summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>Shared state behind the handle structs.</summary>
    internal sealed class StandInOperation
    {
        readonly Func<object> m_Work;
        readonly List<KeyValuePair<Delegate, Action>> m_Completed = new List<KeyValuePair<Delegate, Action>>();

        public object Result;
        public AsyncOperationStatus Status;
        public bool IsDone;
        public string DebugName;
        public int CreatedFrame;

        /// <summary>work returns the result, null meaning failed.</summary>
        public StandInOperation(string debugName, Func<object> work)
        {
            DebugName = debugName;
            m_Work = work;
            ResourceManager.Start(this);
        }

        public void Complete()
        {
            try
            {
                Result = m_Work();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Result = null;
            }
            // A null result always counts as Failed here, and a thrown exception is only logged,
            // while Addressables also keeps it in the handle's OperationException.
            Status = Result != null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            IsDone = true;
            foreach (KeyValuePair<Delegate, Action> c in m_Completed.ToArray())
            {
                Call(c.Value);
            }
            m_Completed.Clear();
        }

        static void Call(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void AddCompleted(Delegate key, Action call)
        {
            if (key == null) return;
            if (IsDone) Call(call);
            else m_Completed.Add(new KeyValuePair<Delegate, Action>(key, call));
        }

        public void RemoveCompleted(Delegate key)
        {
            int i = m_Completed.FindLastIndex(c => Equals(c.Key, key));
            if (i >= 0) m_Completed.RemoveAt(i);
        }
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        internal StandInOperation m_Op;

        internal AsyncOperationHandle(StandInOperation op) { m_Op = op; }

        public TObject Result { get { return m_Op != null && m_Op.Result is TObject t ? t : default(TObject); } }
        public AsyncOperationStatus Status { get { return m_Op != null ? m_Op.Status : AsyncOperationStatus.None; } }
        public bool IsDone { get { return m_Op != null && m_Op.IsDone; } }
        /// <summary>
        /// Progress is only 0 or 1 here, while Addressables reports partial progress while an
        /// operation runs.
        /// </summary>
        public float PercentComplete { get { return IsDone ? 1f : 0f; } }
        public string DebugName { get { return m_Op != null ? m_Op.DebugName : null; } }
        public bool IsValid() { return m_Op != null; }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { AsyncOperationHandle<TObject> self = this; m_Op.AddCompleted(value, () => value(self)); }
            remove { m_Op.RemoveCompleted(value); }
        }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return !IsDone; }
        void IEnumerator.Reset() { }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle)
        {
            return new AsyncOperationHandle(handle.m_Op);
        }
    }

    /// <summary>
    /// This untyped handle offers only IsDone, PercentComplete and yielding here, while the
    /// Addressables one also exposes Result, Status and Completed.
    /// </summary>
    public struct AsyncOperationHandle : IEnumerator
    {
        internal StandInOperation m_Op;

        internal AsyncOperationHandle(StandInOperation op) { m_Op = op; }

        public bool IsDone { get { return m_Op != null && m_Op.IsDone; } }
        public float PercentComplete { get { return IsDone ? 1f : 0f; } }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return !IsDone; }
        void IEnumerator.Reset() { }
    }
}
