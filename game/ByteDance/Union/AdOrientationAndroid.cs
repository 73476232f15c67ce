/*
 * Converts an AdOrientation to the integer the Android calls take: Vertical gives 1, Horizontal
 * gives 2, and any other value, such as a cast integer, throws NotSupportedException.
 */
using System;
using UnityEngine;

namespace ByteDance.Union
{
    internal static class AdOrientationAndroid
    {
        public static int ToAndroid(this AdOrientation orientation)
        {
            switch (orientation)
            {
                case AdOrientation.Vertical: return 1;
                case AdOrientation.Horizontal: return 2;
                default:
                    throw new NotSupportedException(string.Format("Unknown AdOrientation:{0}", orientation));
            }
        }
    }
}
