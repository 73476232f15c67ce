// Stand-in for Unity's coroutine and Invoke scheduler (Unity is not available here): resumes coroutines once per frame after Update (null, WaitForSeconds on scaled time, nested IEnumerator, Coroutine, AsyncOperation, IsDone handles) and fires InvokeRepeating by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandInInternal
{
    internal static class Scheduler
    {
        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Next;
            public float Rate;
            public bool Cancelled;
        }

        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        const double Epsilon = 1e-6;

        public static void Start(Coroutine co)
        {
            if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + co.m_Owner.name + "' is inactive!");
                co.m_Finished = true;
                return;
            }
            s_Coroutines.Add(co);
            Advance(co);
        }

        /// <summary>Runs the coroutine until its next wait.</summary>
        static void Advance(Coroutine co)
        {
            co.m_Wait = null;
            while (!co.m_Finished)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = current;
                if (current is WaitForSeconds ws)
                {
                    co.m_WaitUntil = Time.s_Time + ws.m_Seconds;
                }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Finished = true;
            co.m_Stack.Clear();
            s_Coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            object wait = co.m_Wait;
            if (wait == null)
            {
                return true;
            }
            if (wait is WaitForSeconds)
            {
                return Time.s_Time + Epsilon >= co.m_WaitUntil;
            }
            if (wait is Coroutine other)
            {
                return other.m_Finished;
            }
            if (wait is AsyncOperation op)
            {
                return op.isDone;
            }
            // A yielded value that matches none of the cases above and has no bool IsDone or
            // isDone property resumes on the next Tick in this stub. Unity gives WaitForEndOfFrame
            // and WaitForFixedUpdate their own timing: the end of the frame, or after the next
            // physics step.
            PropertyInfo isDone = wait.GetType().GetProperty("IsDone") ?? wait.GetType().GetProperty("isDone");
            if (isDone != null && isDone.PropertyType == typeof(bool))
            {
                return (bool)isDone.GetValue(wait);
            }
            return true;
        }

        /// <summary>One frame of coroutines and invokes.</summary>
        public static void Tick()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Finished)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co))
                {
                    Advance(co);
                }
            }
            foreach (InvokeEntry entry in s_Invokes.ToArray())
            {
                int guard = 0;
                while (!entry.Cancelled && !entry.Owner.m_Destroyed && Time.s_Time + Epsilon >= entry.Next && guard++ < 1000)
                {
                    if (entry.Rate <= 0f)
                    {
                        entry.Cancelled = true;
                    }
                    else
                    {
                        entry.Next += entry.Rate;
                    }
                    Messages.Send(entry.Owner, entry.Method);
                }
                if (entry.Cancelled || entry.Owner.m_Destroyed)
                {
                    s_Invokes.Remove(entry);
                }
            }
        }

        public static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            if (Messages.Find(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Next = Time.s_Time + delay, Rate = rate });
        }

        public static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (ReferenceEquals(co.m_Owner, owner))
                {
                    Finish(co);
                }
            }
        }

        public static void StopAll(MonoBehaviour owner)
        {
            StopCoroutines(owner);
            foreach (InvokeEntry entry in s_Invokes)
            {
                if (ReferenceEquals(entry.Owner, owner))
                {
                    entry.Cancelled = true;
                }
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        public static void Clear()
        {
            s_Coroutines.Clear();
            s_Invokes.Clear();
        }
    }
}
