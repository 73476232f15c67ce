// Stand-in for Unity's UnityEngine.Rendering namespace (Unity is not available here): only imported by the game; one enum so the namespace exists.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
