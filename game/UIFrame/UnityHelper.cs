using UnityEngine;

namespace UIFrame
{
    /// <summary>
    /// Looks up children by name anywhere below a parent, depth first.
    /// </summary>
    public static class UnityHelper
    {
        /// <summary>
        /// Searches the whole subtree below parent (not parent itself); null if no child has the
        /// name.
        /// </summary>
        public static Transform FindGameObjectByName(GameObject parent, string childName)
        {
            return FindChild(parent.transform, childName);
        }

        private static Transform FindChild(Transform parent, string childName)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == childName)
                {
                    return child;
                }
                Transform found = FindChild(child, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The component on the named child; null if the child is missing.
        /// </summary>
        public static T GetComponent<T>(GameObject parent, string childName) where T : Component
        {
            Transform child = FindGameObjectByName(parent, childName);
            if (child == null)
            {
                return null;
            }
            return child.GetComponent<T>();
        }

        /// <summary>
        /// Adds a component to the named child; null if the child is missing.
        /// </summary>
        public static T AddComponent<T>(GameObject parent, string childName) where T : Component
        {
            Transform child = FindGameObjectByName(parent, childName);
            if (child == null)
            {
                return null;
            }
            return child.gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Puts child under parent, keeping its local position, rotation and scale.
        /// </summary>
        public static void AddParent(Transform child, Transform parent)
        {
            child.SetParent(parent, false);
        }
    }
}
