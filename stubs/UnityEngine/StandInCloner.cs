// Stand-in for Unity's Instantiate (Unity is not available here): deep clone of a GameObject hierarchy with its components; serialized fields (public or [SerializeField]) are copied, references into the cloned hierarchy are remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandInInternal
{
    internal static class Cloner
    {
        /// <summary>
        /// Nested arrays, lists and serializable objects are copied to at most 8 levels here, while
        /// Unity's serializer stops at 10.
        /// </summary>
        const int MaxDepth = 8;

        public static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject;
            if (sourceRoot == null && original is Component comp)
            {
                sourceRoot = comp.gameObject;
            }
            if (sourceRoot == null)
            {
                Object copy = original.CloneBare();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject root = CreateShell(sourceRoot, null, map, pairs);
            foreach ((Component src, Component dst) in pairs)
            {
                CopyFields(src, dst, src.GetType(), map, 0);
            }
            root.name = sourceRoot.name + "(Clone)";
            if (parent != null)
            {
                root.transform.m_Parent = parent;
                parent.m_Children.Add(root.transform);
            }
            if (place)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            Register(root);
            Lifecycle.Activate(root);
            return (Object)map[original];
        }

        static GameObject CreateShell(GameObject src, Transform parentClone, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            Transform st = src.transform;
            // The cast needs the clone's transform to be a RectTransform even when the source has
            // a plain Transform, while a Unity clone keeps the source's transform type.
            RectTransform dt = (RectTransform)dst.transform;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform srt)
            {
                // Only pivot and sizeDelta of a RectTransform are carried over here, while Unity's
                // Instantiate copies all its layout settings.
                dt.pivot = srt.pivot;
                dt.sizeDelta = srt.sizeDelta;
            }
            map[st] = dt;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = dst;
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).SetEnabledRaw(b.enabled);
                }
                dst.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            if (parentClone != null)
            {
                dt.m_Parent = parentClone;
                parentClone.m_Children.Add(dt);
            }
            foreach (Transform child in st.m_Children)
            {
                CreateShell(child.gameObject, dt, map, pairs);
            }
            return dst;
        }

        static void Register(GameObject go)
        {
            Registry.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                Register(child.gameObject);
            }
        }

        static bool IsEngineType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        /// <summary>Copies the serialized fields declared from type down to the engine base types.</summary>
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    object value = f.GetValue(src);
                    object copied;
                    if (TryCloneValue(value, map, depth, out copied))
                    {
                        f.SetValue(dst, copied);
                    }
                }
            }
        }

        /// <summary>Clones a serializable value; false for kinds the engine does not serialize (dst keeps its own value).</summary>
        static bool TryCloneValue(object value, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            // Any struct is copied as one value here, even one that is not [Serializable] or holds
            // references, and a null field stays null, while Unity's serializer skips
            // non-serializable structs, deep-copies serializable ones and gives a null
            // serializable-class field a new instance.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                object mapped;
                if (map.TryGetValue(o, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            if (depth >= MaxDepth)
            {
                return false;
            }
            Type type = value.GetType();
            if (value is Array array && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    TryCloneValue(array.GetValue(i), map, depth + 1, out item);
                    copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    object item;
                    TryCloneValue(element, map, depth + 1, out item);
                    copy.Add(item);
                }
                result = copy;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, type, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
