/*
 * Callback contract reporting a native ad load's error, or the Java list together with the ad.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public interface INativeAdListener
    {
        void OnError(int code, string message);

        void OnNativeAdLoad(AndroidJavaObject list, NativeAd ad);
    }
}
