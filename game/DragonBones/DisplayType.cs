using UnityEngine;

namespace DragonBones
{
    /// <summary>
    /// - The display type.
    /// </summary>
    /// <seealso cref="DragonBones.DisplayData"/>
    public enum DisplayType
    {
        /// <summary>
        /// None is -1, so default(DisplayType) is Image, not None.
        /// </summary>
        None = -1,
        /// <summary>
        /// Image
        /// </summary>
        Image = 0,
        /// <summary>
        /// Sub armature
        /// </summary>
        Armature = 1,
        /// <summary>
        /// Boned mesh
        /// </summary>
        Mesh = 2,
        BoundingBox = 3,
        Path = 4,
    }
}
