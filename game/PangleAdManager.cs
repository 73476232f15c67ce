using ByteDance.Union;
using UIFrame;
using UnityEngine;

/// <summary>
/// Loads and shows the rewarded express video through the ByteDance.Union SDK. The screens hear the
/// results as UI messages: (UICmd.Ad, UIParam.LoadVideo, bool loaded) when a load answers, and
/// (UICmd.Ad, UIParam.WatchVideo, bool rewardVerified) when a show ends. RewardViedoFunction records
/// which screen asked, because every screen hears every result.
/// Created on first use and kept across scenes (GameRoot never adds it).
/// </summary>
internal class PangleAdManager : MonoBehaviour, IRewardVideoAdListener, IRewardAdInteractionListener
{
    static PangleAdManager m_Instance;//单例

    AdNative m_AdNative;
    //已加载的激励视频
    ExpressRewardVideoAd m_ExpressRewardAd;
    //本次播放是否获得奖励
    bool m_RewardVerified;

    public static PangleAdManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("_PangleAdManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<PangleAdManager>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Which screen asked for the video; the screens reset it to NONE when they take the result.
    /// </summary>
    public RewardViedoFunction RewardViedoFunction { get; set; }

    void Awake()
    {
        m_AdNative = new AdNative();
    }

    /// <summary>
    /// 加载激励视频. The answer comes later as a LoadVideo message.
    /// </summary>
    public void LoadExpressRewardAd(string slotId)
    {
        m_AdNative.LoadExpressRewardAd(new AdSlot(slotId), this);
    }

    public bool ExpressRewardAdIsLoad()
    {
        return m_ExpressRewardAd != null;
    }

    /// <summary>
    /// 播放激励视频. Without a loaded video the asking screen hears at once that nothing was earned.
    /// </summary>
    public void ShowExpressRewardAd()
    {
        if (m_ExpressRewardAd == null)
        {
            PLog.Warn("PangleAdManager: 没有已加载的激励视频");
            MessageCenter.SendMessage(UICmd.Ad, UIParam.WatchVideo, false);
            return;
        }
        m_RewardVerified = false;
        m_ExpressRewardAd.SetRewardAdInteractionListener(this);
        m_ExpressRewardAd.ShowRewardVideoAd();
    }

    /// <summary>
    /// Releases the shown video; the next one has to be loaded again.
    /// </summary>
    public void DisposeAds()
    {
        if (m_ExpressRewardAd != null)
        {
            m_ExpressRewardAd.Dispose();
            m_ExpressRewardAd = null;
        }
    }

    public void OnError(int code, string message)
    {
        PLog.Warn("PangleAdManager 激励视频加载失败 " + code + ": " + message);
        MessageCenter.SendMessage(UICmd.Ad, UIParam.LoadVideo, false);
    }

    public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
    {
        m_ExpressRewardAd = ad;
        MessageCenter.SendMessage(UICmd.Ad, UIParam.LoadVideo, true);
    }

    public void OnAdShow()
    {
    }

    public void OnRewardVerify(bool rewardVerify)
    {
        m_RewardVerified = rewardVerify;
    }

    public void OnAdClose()
    {
        MessageCenter.SendMessage(UICmd.Ad, UIParam.WatchVideo, m_RewardVerified);
    }
}
