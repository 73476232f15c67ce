// Stand-in for Unity's Resources (Unity is not available here): loads from StandInContent at once; prefabs are not shipped
// (null unless registered), TextAssets come from files under the content root, art types are placeholders.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return StandInContent.Load(typeof(Object), path);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return StandInContent.Load(systemTypeInstance, path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)StandInContent.Load(typeof(T), path);
        }
    }
}
