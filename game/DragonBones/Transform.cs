/*
 * Plain float value types for a six-parameter 2D matrix and a point.
 */
using System.Diagnostics;

namespace DragonBones
{
    /// <summary>
    /// - 6 parameter matrix.
    /// </summary>
    /// <seealso cref="DragonBones.Transform"/>
    public struct DragonMatrix
    {
        public float a;
        public float b;
        public float c;
        public float d;
        public float tx;
        public float ty;
    }

    /// <summary>
    /// Shows x and y without quotes in the debugger.
    /// </summary>
    [DebuggerDisplay( "X:{x.ToString(),nq} Y:{y.ToString(),nq}" )]    
    public struct PointF
    {
        public float x;
        public float y;
    }
}
