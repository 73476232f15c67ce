using System.Collections.Generic;
using UnityEngine;

namespace UIFrame
{
    /// <summary>
    /// Loads assets from Resources, optionally keeping each loaded asset by path.
    /// </summary>
    public class ResourcesMgr
    {
        private static ResourcesMgr m_Instance;

        private Dictionary<string, Object> m_DicCache = new Dictionary<string, Object>();

        public static ResourcesMgr GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new ResourcesMgr();
            }
            return m_Instance;
        }

        /// <summary>
        /// Returns Resources.Load(path), or null if there is no such asset. With isCache the
        /// loaded asset is kept and later calls for the path return it.
        /// </summary>
        public T LoadResource<T>(string path, bool isCache) where T : Object
        {
            Object cached;
            if (m_DicCache.TryGetValue(path, out cached))
            {
                return cached as T;
            }
            T res = Resources.Load<T>(path);
            if (isCache && res != null)
            {
                m_DicCache.Add(path, res);
            }
            return res;
        }
    }
}
