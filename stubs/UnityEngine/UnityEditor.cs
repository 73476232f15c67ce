// Stand-in for Unity's UnityEditor (Unity is not available here): only imported by the game; one type so the namespace exists.
namespace UnityEditor
{
    public static class EditorApplication
    {
        public static bool isPlaying { get { return true; } }
    }
}
