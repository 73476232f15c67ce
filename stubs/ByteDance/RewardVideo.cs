// Stand-in for the ByteDance Pangle ad SDK's rewarded express video (namespace ByteDance.Union; the SDK and any ad
// service are not available here): there is never an ad. Every load answers through the listener's OnError on a
// later frame, no ad object is ever handed out, and nothing is ever rewarded.
using System;
using UnityEngine;

namespace ByteDance.Union
{
    /// <summary>Which ad to load: the slot id given by the ad platform.</summary>
    public sealed class AdSlot
    {
        public AdSlot(string codeId)
        {
            CodeId = codeId;
        }

        public string CodeId { get; private set; }
    }

    /// <summary>Answer to a rewarded video load: an error, or the loaded ad.</summary>
    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);

        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);
    }

    /// <summary>What happens while a rewarded video is shown.</summary>
    public interface IRewardAdInteractionListener
    {
        void OnAdShow();

        void OnAdClose();

        /// <summary>rewardVerify is true when the video was watched far enough to earn the reward.</summary>
        void OnRewardVerify(bool rewardVerify);
    }

    /// <summary>A loaded rewarded express video. The stand-in never loads one.</summary>
    public sealed class ExpressRewardVideoAd
    {
        private ExpressRewardVideoAd()
        {
        }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
        }

        public void ShowRewardVideoAd()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Loads ads.</summary>
    public sealed class AdNative
    {
        /// <summary>Error code for "no ad": the stand-in has no ad service.</summary>
        public const int NoAdErrorCode = -1;

        /// <summary>Answers on the next frame with OnError: there is no ad to load.</summary>
        public void LoadExpressRewardAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            Action answer = null;
            answer = () =>
            {
                StandIn.Frame -= answer;
                listener.OnError(NoAdErrorCode, "no ad service (stand-in): slot " + adSlot.CodeId);
            };
            StandIn.Frame += answer;
        }
    }
}
