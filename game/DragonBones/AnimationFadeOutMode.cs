namespace DragonBones
{
    /// <summary>
    /// - The animation state fade out(Complete) mode.
    /// </summary>
    /// <seealso cref="DragonBones.Animation.fadeOut"/>
    /// <seealso cref="DragonBones.AnimationState"/>
    public enum AnimationFadeOutMode
    {
        /// <summary>
        /// - Do not fade out of any animation states.
        /// </summary>
        None = 0,
        /// <summary>
        /// - Fade out the animation states of the same layer.
        /// </summary>
        SameLayer = 1,
        /// <summary>
        /// - Fade out the animation states of the same group.
        /// </summary>
        SameGroup = 2,
        /// <summary>
        /// - Fade out the animation states of the same layer and group.
        /// </summary>
        SameLayerAndGroup = 3,
        /// <summary>
        /// - Fade out of all animation states.
        /// </summary>
        All = 4,
        /// <summary>
        /// - Does not replace the animation state with the same name.
        /// @version DragonBones 4.5
        /// </summary>
        Single = 5,
    }
}
