/*
 * Runs the level select screen. It gathers the tagged LevelPanel pages and initializes them, and
 * on every Display or ReDisplay it refreshes the Xunzhang count, each panel's buttons, the
 * reward-video button and the scroll position. LevelBtn toggles report their panel through the
 * LevelPanelSelect message, and Start loads that panel's SelectLevel. The two ad listeners are
 * added in UpdateContext and removed in Hiding, so they are active only while the screen is shown.
 * The PassPreJinbiBtn handler starts a rewarded video, and its result comes back through
 * OnWatchVideo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIFrame;
using UnityEngine.AddressableAssets;

public class LevelRecordUI : BaseUIForm
{
    LevelPanel m_LevelPanel;

    PlayerRecord m_PlayerRecord;
    Text         m_XunzhangValue;

    Image        m_PassPreJinbiBtn;

    ScrollRect  m_ScrollRect;
    RectTransform m_ContextRectTrans;
    RectTransform m_ViewRectTrans;
    RectTransform m_UITrans;
    private List<LevelPanel> m_PanelList;
    void Awake()
    {
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;

        m_PanelList = new List<LevelPanel>();
        List<GameObject> objs = new List<GameObject>(GameObject.FindGameObjectsWithTag("LevelPanel"));
        foreach (GameObject o in objs)
        {
            LevelPanel lp = o.GetComponent<LevelPanel>();
            m_PanelList.Add(lp);
        }
        // Sorting by m_PanelIndex makes each panel's list position equal its panel index, which
        // UpdateContext relies on when it picks a panel from the top level.
        m_PanelList.Sort((a, b) =>
        {
            return a.m_PanelIndex.CompareTo(b.m_PanelIndex);
        });

        foreach (LevelPanel lp in m_PanelList)
        {
            lp.Init();
            
        }
        RegisterBtnHandler("StartButton", StartButtonHandle);
        RegisterBtnHandler("BackBtn", BackButtonHandle);
        RegisterBtnHandler("QianghuaBtn", QianghuaButtonHandle);
        RegisterBtnHandler("BombBtn", OnBombBtnClick);

        m_XunzhangValue = UnityHelper.GetComponent<Text>(gameObject, "XunzhangValue");
        // The reward function is set before the ad is shown so that OnWatchVideo can recognise
        // this request; once m_IsAddLevelGold is set, a tip is shown instead of an ad.
        RegisterBtnHandler("PassPreJinbiBtn", p =>
        {
            if (GameRoot.Instance.m_IsAddLevelGold == false)
            {
                PangleAdManager.Instance.RewardViedoFunction = RewardViedoFunction.PASS_ADD_START_GOLD;
                PangleAdManager.Instance.ShowExpressRewardAd();
            }
            else
            {
                TipsManager.Instance.AddTips(LanguageMgr.Instance.Get("tip", 10));
            }
        });
        m_PassPreJinbiBtn = UnityHelper.GetComponent<Image>(gameObject, "PassPreJinbiBtn");

        ReceiveMessage(UIMsg.LevelPass.Cmd, UIMsg.LevelPass.LevelPanelSelect, (p) => { LevelPanelSelect((LevelPanel)p); });

        m_ScrollRect = UnityHelper.GetComponent<ScrollRect>(gameObject, "LevelPanelScrollRect");
        m_ContextRectTrans = UnityHelper.GetComponent<RectTransform>(gameObject, "PanelContext");
        m_ViewRectTrans = UnityHelper.GetComponent<RectTransform>(gameObject, "Mask");
        m_UITrans = GetComponent<RectTransform>();
    }
    
    void LevelPanelSelect(LevelPanel panel)
    {
        m_LevelPanel = panel;
    }

    void UpdateVideoBtn()
    {
        if (PangleAdManager.Instance.ExpressRewardAdIsLoad())
        {
            m_PassPreJinbiBtn.gameObject.SetActive(true);
        }
        else
        {
            m_PassPreJinbiBtn.gameObject.SetActive(false);
        }
    }
    void UpdateContext()
    {
        // 添加监听   视频播放完毕      返回制式: 是否完成全部观看。
        ReceiveMessage(UICmd.Ad, UIParam.WatchVideo, OnWatchVideoMsg);
        // 添加监听   视频首次加加载完成   返回视频是否加载
        ReceiveMessage(UICmd.Ad, UIParam.LoadVideo, OnLoadVideoMsg);

        UpdateVideoBtn();
        m_PlayerRecord = PlayerRecordManager.Instance.GetCurrentRecord();
        m_XunzhangValue.text = m_PlayerRecord.Xunzhang.ToString();
        foreach (LevelPanel item in m_PanelList)
        {
            item.UpdateLevelContext();
        }
        // Levels 1-18 are on panel 0, 19-36 on panel 1, and so on.
        m_ScrollRect.normalizedPosition = CenterPoint(m_PanelList[(m_PlayerRecord.GetTopLevel() - 1) / LevelPanel.PANEL_LEVEL_NUM].GetComponent<RectTransform>());
        
        // If no rewarded ad is loaded yet, one is requested; OnLoadVideo then shows or hides the
        // button from the load result.
        if (PangleAdManager.Instance.ExpressRewardAdIsLoad() == false)
        {
            PangleAdManager.Instance.LoadExpressRewardAd("YOUR_REWARD_AD_SLOT_ID");
        }
    }

    public override void Display()
    {
        base.Display();
        UpdateContext();
    }

    public override void ReDisplay()
    {
        base.ReDisplay();
        UpdateContext();
    }

    public override void Hiding()
    {
        base.Hiding();

        // 移除监听
        MessageCenter.RemoveMsgListener(UICmd.Ad, UIParam.WatchVideo, OnWatchVideoMsg);
        MessageCenter.RemoveMsgListener(UICmd.Ad, UIParam.LoadVideo, OnLoadVideoMsg);
    }

    //计算中心点算法：
    private Vector3 Clear_Pivot_Offset(RectTransform rec)
    {
        // This is the offset from the pivot to the rect's center in local units: pivot (0, 1) with
        // a size of 200 by 100 gives (100, -50). The center is then converted to world space
        // through the parent.
        Vector3 center = new Vector3((0.5f - rec.pivot.x) * rec.rect.width, (0.5f - rec.pivot.y) * rec.rect.height, 0);
        Vector3 centerLocalPos = rec.localPosition + center;
        return rec.parent.TransformPoint(centerLocalPos);
    }

    /// <summary>
    /// Returns the normalized scroll position that brings the target's center onto the Mask view's
    /// center. Both centers are expressed in this form's local space, and their gap is divided by
    /// how far the content can scroll; that ratio is subtracted from the current position. Example:
    /// content 3000 tall, a view 1000 tall and a target center 500 below the view center give diry
    /// = 500 / 2000 = 0.25, so y moves from 1 to 0.75. Each axis is clamped to the range 0 to 1.
    /// </summary>
    Vector2 CenterPoint(RectTransform target)
    {
        //查找目标rt相对于根rt的位置
        Vector3 targetPoint = m_UITrans.InverseTransformPoint(Clear_Pivot_Offset(target));
        //计算重心偏移值
        Vector3 targetOffset = m_UITrans.InverseTransformPoint(Clear_Pivot_Offset(m_ViewRectTrans)) - targetPoint;
        //根据内容和可视遮罩的实际大小差算出ScrollRect在垂直方向可移动的距离
        float contentOffsetY = m_ContextRectTrans.rect.height - m_ViewRectTrans.rect.height;
        //水平方向移动距离，一般横向layout的时候使用（layout.width - viewrect.width）
        float contentOffsetX = m_ContextRectTrans.rect.width - m_ViewRectTrans.rect.width;
        //计算偏移比(偏移值/总内容)
        float dirx = targetOffset.x / contentOffsetX;
        float diry = targetOffset.y / contentOffsetY;

        Vector2 offsetRatio = new Vector2(dirx, diry);
        Vector2 scrollPos = m_ScrollRect.normalizedPosition - offsetRatio;
        return new Vector2(Mathf.Clamp01(scrollPos.x), Mathf.Clamp01(scrollPos.y));
    }

    void OnWatchVideoMsg(object p)
    {
        OnWatchVideo((bool)p);
    }

    void OnLoadVideoMsg(object p)
    {
        OnLoadVideo((bool)p);
    }

    /// <summary>
    /// 视频播放完毕
    /// </summary>
    /// <param name="isDouble">是否完整播放</param>
    public void OnWatchVideo(bool isDouble)
    {
        // Only the PASS_ADD_START_GOLD request is handled. A full view sets m_IsAddLevelGold, and
        // in either case the reward function goes back to NONE and the ads are disposed.
        if (PangleAdManager.Instance.RewardViedoFunction == RewardViedoFunction.PASS_ADD_START_GOLD)
        {
            if (isDouble)
            {
                GameRoot.Instance.m_IsAddLevelGold = true;
            }

            PangleAdManager.Instance.RewardViedoFunction = RewardViedoFunction.NONE;
            PangleAdManager.Instance.DisposeAds();
        }
    }

    public void OnLoadVideo(bool isLoad)
    {
        if (isLoad)
        {
            m_PassPreJinbiBtn.gameObject.SetActive(true);
        }
        else
        {
            m_PassPreJinbiBtn.gameObject.SetActive(false);
        }
    }

    void StartButtonHandle(GameObject p)
    {
        // m_LevelPanel is set only by the LevelPanelSelect message, so this loads the SelectLevel
        // of the panel whose button was switched on most recently.
        GameRoot.Instance.ScenesManager.ChangeScene(m_LevelPanel.SelectLevel);
    }

    void BackButtonHandle(GameObject p)
    {
        // The current record is saved before the screen switches to the start menu.
        PlayerRecordManager.Instance.SaveData();
        OpenUI(UIDefine.StartMenuUI);
    }

    void QianghuaButtonHandle(GameObject p)
    {
        OpenUI(UIDefine.PropertyUpgradeUI);
    }

    void OnBombBtnClick(GameObject p)
    {
        OpenUI(UIDefine.BombUI);
    }
}
