// Stand-in for Unity's UnityEngine.Object (Unity is not available here): name, identity, destroyed objects compare equal to null, Destroy at end of frame, Instantiate deep-clones hierarchies, finds over live objects.
using System;
using System.Collections.Generic;
using UnityEngine.StandInInternal;

namespace UnityEngine
{
    /// <summary>
    /// Each object draws a new number from a shared counter, both when it is constructed and in
    /// CloneBare, and uses that number as its hash code. The destroyed flag makes ==, the bool
    /// conversion and Equals(null) treat the object as null.
    /// </summary>
    public class Object
    {
        static int s_NextId;

        int m_InstanceId;
        string m_Name;
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public Object()
        {
            m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextId);
        }

        public string name
        {
            get
            {
                if (this is Component c && c.m_GameObject != null)
                {
                    return c.m_GameObject.name;
                }
                return m_Name;
            }
            set
            {
                if (this is Component c && c.m_GameObject != null)
                {
                    c.m_GameObject.name = value;
                    return;
                }
                m_Name = value;
            }
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        /// <summary>
        /// Unlike ==, which counts two destroyed objects as equal, this is true for another object
        /// only when it is the same reference. Unity's Equals compares the same way its == does.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return m_Destroyed;
            }
            Object o = other as Object;
            return o != null && ReferenceEquals(this, o);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // ---- destruction ----

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            Lifecycle.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            Lifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            if (go == null && target is Component c)
            {
                go = c.gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }

        // ---- instantiation ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, position, rotation);
        }

        internal Object CloneBare()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextId);
            return copy;
        }

        // ---- finds (active objects only) ----

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Registry.FindActive(typeof(T)))
            {
                return (T)o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in Registry.FindActive(typeof(T)))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (Object o in Registry.FindActive(type))
            {
                result.Add(o);
            }
            return result.ToArray();
        }
    }
}
