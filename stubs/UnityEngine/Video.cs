// Stand-in for Unity's UnityEngine.Video (Unity is not available here): clips are placeholders with no frames, the player
// holds clip/frame and a playing flag; nothing is decoded, so a played clip is at its end (frame == frameCount == 0).
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public ulong frameCount { get { return 0; } }
    }

    public class VideoPlayer : Behaviour
    {
        [field: SerializeField] public VideoClip clip { get; set; }
        public Texture texture { get { return null; } }
        public long frame { get; set; }
        public ulong frameCount { get { return clip != null ? clip.frameCount : 0; } }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        public void Play() { isPlaying = true; isPaused = false; }
        public void Pause() { isPlaying = false; isPaused = true; }
        public void Stop() { isPlaying = false; isPaused = false; frame = 0; }
    }
}
