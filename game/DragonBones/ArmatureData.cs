namespace DragonBones
{
    /// <summary>
    /// - Armature type.
    /// </summary>
    public enum ArmatureType
    {
        /// <summary>
        /// None is -1, so a default-initialized ArmatureType is Armature, not None.
        /// </summary>
        None = -1,
        Armature = 0,
        MovieClip = 1,
        Stage = 2,
    }

    /// <summary>
    /// - Bounding box type.
    /// - You can refer to the http://edn.dragonbones.com/1.5/schema/dragonbones#0.5.0+bounding%20box%20data.type
    /// </summary>
    public enum BoundingBoxType
    {
        /// <summary>
        /// Likewise, default(BoundingBoxType) is Rectangle.
        /// </summary>
        None = -1,
        Rectangle = 0,
        Ellipse = 1,
        Polygon = 2,
    }
}
