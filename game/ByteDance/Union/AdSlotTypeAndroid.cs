/*
 * Converts an AdSlotType to the integer code used on the Android side, with one fixed code for
 * each listed slot type.
 */
using System;
using UnityEngine;

namespace ByteDance.Union
{
    internal static class AdSlotTypeAndroid
    {
        public static int ToAndroid(this AdSlotType type)
        {
            switch (type)
            {
                case AdSlotType.Banner: return 1;
                case AdSlotType.InteractionAd: return 2;
                case AdSlotType.Splash: return 3;
                case AdSlotType.CachedSplash: return 4;
                case AdSlotType.Feed: return 5;
                case AdSlotType.RewardVideo: return 7;
                case AdSlotType.FullScreenVideo: return 8;
                case AdSlotType.DrawFeed: return 9;
                // Any value not listed, for example (AdSlotType)100 from a cast, throws
                // NotSupportedException naming the value.
                default:
                    throw new NotSupportedException(string.Format("Unknown AdSlotType: {0}", type));
            }
        }
    }
}
