/*
 * Declares the ad slot and orientation enums plus the callback interfaces for loading ads,
 * reacting to their display and input, and tracking app downloads. Load listeners pair an OnError
 * callback carrying a code and message with a success callback that delivers the loaded ad or ads.
 * Interaction listeners report show, click, close, skip and video events with few or no arguments.
 */
using System;
using System.Collections.Generic;

namespace ByteDance.Union 
{	
   /// <summary>
   /// Values are explicit, from Banner = 0 to DrawFeed = 7, so code that passes them as integers
   /// depends on these exact numbers.
   /// </summary>
   public enum AdSlotType 
    {
        	Banner = 0,
            InteractionAd = 1,
            Splash = 2,
            CachedSplash = 3,
            Feed = 4,
            RewardVideo = 5,
            FullScreenVideo = 6,
            DrawFeed = 7
    }
    
    public enum AdOrientation 
    {
        Vertical = 0,
        Horizontal = 1
    }

    /// <summary>
    /// Progress callbacks carry total and current byte counts; the finished callback carries only
    /// the total, and the installed callback carries no counts.
    /// </summary>
    public interface IAppDownloadListener {
        void OnIdle();
        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFinished(long totalBytes, string fileName, string appName);
        void OnInstalled(string fileName, string appName);
    }

    public interface IBannerAdInteractionListener {
        void OnAdClicked(int var2);
        void OnAdShow(int var2);
    }
    
    public interface IBannerAdListener {
        void OnError(int code, String message);
        void OnBannerAdLoad(BannerAd ad);
    }

    public interface IDislikeInteractionListener {
        void OnSelected(int var1, String var2);
        void OnCancel();
        void OnRefuse();
    }
    
    public interface IDrawFeedAdListener {
        void OnError(int code, String message);
        void OnDrawFeedAdLoad(IList<DrawFeedAd> ads);
    }

    public interface IExpressAdInteractionListener {
        void OnAdViewRenderSucc(ExpressAd ad, float width, float height);
        void OnAdViewRenderError(ExpressAd ad, int code, String message);
        void OnAdShow(ExpressAd ad);
        void OnAdClicked(ExpressAd ad);
        void OnAdClose(ExpressAd ad);
    }

    /// <summary>
    /// Unlike the feed and draw-feed listeners, which receive an IList, this success callback
    /// receives a concrete List.
    /// </summary>
    public interface IExpressAdListener {
        void OnError(int code, String message);
        void OnExpressAdLoad(List<ExpressAd> ads);
    }

    public interface IFeedAdListener {
        void OnError(int code, String message);
        void OnFeedAdLoad(IList<FeedAd> ads);
    }

    public interface IFullScreenVideoAdInteractionListener { 
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnSkippedVideo();
        void OnVideoError();
    }

    /// <summary>
    /// Has separate success callbacks for a FullScreenVideoAd and an ExpressFullScreenVideoAd, plus
    /// an argument-free cached notification.
    /// </summary>
    public interface IFullScreenVideoAdListener {
        void OnError(int code, String message);
        void OnFullScreenVideoAdLoad(FullScreenVideoAd ad);
        void OnFullScreenVideoCached();
        void OnExpressFullScreenVideoAdLoad(ExpressFullScreenVideoAd ad);
    }

    public interface IInteractionAdInteractionListener {
        void OnAdClicked();
        void OnAdShow();
        void OnAdDismiss();
    }

}
//-->Autogenerater:Don't revise it.
