/*
 * Wraps an Android-side ad object and forwards two Java calls to it: showing the dislike dialog,
 * and registering a listener, which is first wrapped in a DislikeInteractionCallback before being
 * passed across.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class AdDislike
    {
        private readonly AndroidJavaObject ad;

        internal AdDislike(AndroidJavaObject ad)
        {
            this.ad = ad;
        }

        /// 展示dislike弹窗
        public void ShowDislikeDialog()
        {
            this.ad.Call("showDislikeDialog");
        }

        /// 设置dislike交互回调
        public void SetDislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            DislikeInteractionCallback callback = new DislikeInteractionCallback(listener);
            this.ad.Call("setDislikeInteractionCallback", callback);
        }
    }
}
