namespace DragonBones
{
    /// <summary>
    /// - Offset mode.
    /// </summary>
    /// <seealso cref="DragonBones.Slot.offsetMode"/>
    public enum OffsetMode
    {
        /// <summary>
        /// None is 0, so a default-initialized OffsetMode is None.
        /// </summary>
        None = 0,
        Additive = 1,
        Override = 2,
    }
}
