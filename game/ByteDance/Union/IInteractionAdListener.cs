/*
 * Callback contract reporting an interaction ad load's error code and message, or the loaded ad.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public interface IInteractionAdListener
    {
        void OnError(int code, string message);

        void OnInteractionAdLoad(InteractionAd ad);
    }
}
