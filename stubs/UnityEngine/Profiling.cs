// Stand-in for Unity's UnityEngine.Profiling (Unity is not available here): sampling calls do nothing.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}
