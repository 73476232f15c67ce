// Stand-in for the ByteDance Pangle ad SDK (namespace ByteDance.Union; the SDK and any ad service are not
// available here): the ad types the SDK's listener interfaces name (those interfaces are in the game's
// game/ByteDance/Union). No ad of these kinds is ever loaded, so none is ever made.
namespace ByteDance.Union
{
    public sealed class BannerAd
    {
        private BannerAd()
        {
        }
    }

    public sealed class DrawFeedAd
    {
        private DrawFeedAd()
        {
        }
    }

    public sealed class ExpressAd
    {
        private ExpressAd()
        {
        }
    }

    public sealed class FeedAd
    {
        private FeedAd()
        {
        }
    }

    public sealed class FullScreenVideoAd
    {
        private FullScreenVideoAd()
        {
        }
    }

    public sealed class ExpressFullScreenVideoAd
    {
        private ExpressFullScreenVideoAd()
        {
        }
    }

    public sealed class InteractionAd
    {
        private InteractionAd()
        {
        }
    }

    public sealed class NativeAd
    {
        private NativeAd()
        {
        }
    }

    public sealed class BUSplashAd
    {
        private BUSplashAd()
        {
        }
    }

    /// <summary>
    /// Carries a dislike listener (the game's IDislikeInteractionListener, kept as object because this assembly
    /// cannot name the game's types) to the ad's Java side, which does not exist here.
    /// </summary>
    public sealed class DislikeInteractionCallback
    {
        private readonly object m_Listener;

        public DislikeInteractionCallback(object listener)
        {
            m_Listener = listener;
        }
    }
}
