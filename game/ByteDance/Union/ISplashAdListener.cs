/*
 * Callback contract reporting a splash ad load's error code and message, or the loaded ad.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public interface ISplashAdListener
    {
        void OnError(int code, string message);

        void OnSplashAdLoad(BUSplashAd ad);
    }
}
