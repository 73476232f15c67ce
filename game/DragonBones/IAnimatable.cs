/*
 * Contract for objects that a world clock drives by passing them elapsed time.
 */
namespace DragonBones
{
    public interface IAnimatable
    {
        void AdvanceTime(float passedTime);
        WorldClock clock { get; set; }
    }
}
