// Stand-in for the DragonBones runtime's mesh-combining component and world clock (the DragonBones runtime is not
// available here): nothing is rendered, so combining meshes does nothing; WorldClock is only the type the game's
// IAnimatable names (each UnityArmatureComponent advances its own animation).
using UnityEngine;

namespace DragonBones
{
    public class UnityCombineMeshs : MonoBehaviour
    {
        public void BeginCombineMesh()
        {
        }
    }

    public class WorldClock
    {
    }
}
