// Stand-in for Unity's LayerMask and SortingLayer (Unity is not available here): fixed case-sensitive layer table (built-in layers plus the game's), -1 for unknown names; stable sorting layer ids.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "Ground", 8 },
            { "Fly", 9 },
            { "Minmap", 10 },
            { "Role", 11 },
            { "Monster", 12 }
        };

        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }
    }

    public struct SortingLayer
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int> { { "Default", 0 } };

        /// <summary>A stable id per name (the first time a name is seen it gets the next id).</summary>
        public static int NameToID(string name)
        {
            lock (s_Ids)
            {
                int id;
                if (!s_Ids.TryGetValue(name, out id))
                {
                    id = s_Ids.Count * 1000 + 1;
                    s_Ids[name] = id;
                }
                return id;
            }
        }
    }
}
