namespace DragonBones
{
    /// <summary>
    /// - The armature animation tween easing type.
    /// </summary>
    /// <see cref="DragonBones.Animation.timeScale"/>
    public enum TweenType
    {
        /// <summary>
        /// - No easing, when the animation state is fade in, it is completely controlled by the animation.
        /// - When the animation state is fade out, the bone or slot is directly disconnected from the control of the animation state.
        /// </summary>
        None = 0,
        /// <summary>
        /// - The animation state is always controlled by animation
        /// </summary>
        Line = 1,
        /// <summary>
        /// - The animation state is always controlled by animation (value curve)
        /// </summary>
        Curve = 2,
        /// <summary>
        /// - Easing in and out, quadratic parabola
        /// </summary>
        QuadIn = 3,
        QuadOut = 4,
        QuadInOut = 5,
    }

    /// <summary>
    /// Internal, so only code in this assembly can use it, unlike the public TweenType above.
    /// </summary>
    internal enum TweenState
    {
        /// <summary>
        /// None is 0, so a default-initialized TweenState is None.
        /// </summary>
        None = 0,
        Once = 1,
        Always = 2,
    }
}
