// Stand-in for Unity's ParticleSystem, Animator, Animation and CanvasGroup (Unity is not available here): particle play/pause state is stored, the rest are value holders.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                isPlaying = false;
                isPaused = true;
            }
        }

        public void Stop()
        {
            isPlaying = false;
            isPaused = false;
        }
    }

    public class Animator : Behaviour
    {
    }

    public class Animation : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;
    }
}
