namespace DragonBones
{
    /**
     * Out codes are used in conjunction with `clipSegment` to check where a point is located in relation to the edges of a rectangle
     */
    internal enum OutCode
    {
        InSide = 0,
        /// <summary>
        /// Values are powers of two, so codes combine with bitwise OR, e.g. Left|Top = 5.
        /// </summary>
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
    }
}
