namespace DragonBones
{
    /// <summary>
    /// - The z order sorting mode.
    /// - Please refer to `Produce/Flatten-Artboard#Z-Order`.
    /// </summary>
    public enum SortingMode
    {
        /// <summary>
        /// SortByZ is 0, so it is the default for an uninitialized SortingMode.
        /// </summary>
        SortByZ = 0,
        SortByOrder = 1,
    }
}
