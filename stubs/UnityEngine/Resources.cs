// Stand-in for Unity's Resources (Unity is not available here): loads from StandInContent at once; prefabs are not shipped
// (null unless registered), TextAssets come from files under the content root, art types are placeholders.
namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return (T)StandInContent.Load(typeof(T), path);
        }
    }
}
