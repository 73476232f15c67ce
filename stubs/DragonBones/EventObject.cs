// Stand-in for the DragonBones runtime's animation event object (the DragonBones runtime is not available here):
// the event type names the game listens for and the animation state the event is about.
// The listener delegate ListenerDelegate<T> lives in the game's own DragonBones files (game/DragonBones).
namespace DragonBones
{
    /// <summary>
    /// An animation event: START when a clip begins to play, COMPLETE when it has played its last loop.
    /// </summary>
    public class EventObject
    {
        public const string START = "start";
        public const string COMPLETE = "complete";

        public string type;
        public Armature armature;
        public AnimationState animationState;
    }
}
