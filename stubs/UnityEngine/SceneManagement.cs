// Stand-in for Unity's UnityEngine.SceneManagement (Unity is not available here): the load mode enum only (scenes load through Addressables).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
}
