namespace DragonBones
{
    /// <summary>
    /// - Changes the action.
    /// </summary>
    /// <seealso cref="DragonBones.Animation.play(string,int)"/>
    /// <seealso cref="DragonBones.AnimationState"/>
    /// <seealso cref="DragonBones.FrameAction"/>
    /// <seealso cref="DragonBones.Armature.actions"/>
    public enum ActionType
    {
        Play = 0,
        /// <summary>
        /// Numbers jump from 0 to 10, so any int cast to ActionType must use these exact values.
        /// </summary>
        Frame = 10,
        Sound = 11,
    }
}
