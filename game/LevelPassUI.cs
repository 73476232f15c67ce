/*
 * Popup for the level result. A LevelResult message fills in the pass or fail text, the medal gain
 * in the XunZhangValue label and the gold stars, and a reward-video button can double the gain
 * once. Display pauses the game, resets the label and stars, shows the video button only if a
 * reward ad is loaded, and subscribes to watch-video messages; Hiding undoes these. Closing goes
 * home and then opens the level record screen.
 */
using UIFrame;
using UnityEngine;
using UnityEngine.UI;
using XmlModel;

public class LevelPassUI : BaseUIForm
{

    private Text m_PassLevelTip;//过关提示
    private Text m_XunZhangValue;
    private LevelPassStar[] m_StarList;
    private Button m_RewardVideoBtn;//通过视频激励
    private void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_LucencyType = UIFormLucenyType.Lucency;
        m_PassLevelTip = UnityHelper.GetComponent<Text>(this.gameObject, "PassLevelTip");
        m_PassLevelTip.gameObject.SetActive(false);
        RegisterBtnHandler("CloseBtn", (p) =>
        {
            CloseUI();
            GameRoot.Instance.ScenesManager.GoHome(BackHomeAction);
        });
        ReceiveMessage(UICmd.Game, UIParam.LevelResult, (p) =>
        {
            SetResult((bool)p);
        });

        m_XunZhangValue = UnityHelper.GetComponent<Text>(this.gameObject, "XunZhangValue");
        m_StarList = this.gameObject.GetComponentsInChildren<LevelPassStar>();

        m_RewardVideoBtn = UnityHelper.GetComponent<Button>(this.gameObject, "RewardVideoBtn");
        RegisterBtnHandler("RewardVideoBtn", (p) =>
        {
            // Marks which feature the next watch-video result belongs to; OnWatchVideo checks this
            // value.
            PangleAdManager.Instance.RewardViedoFunction = RewardViedoFunction.PASS_LEVEL_XUNZHANG;
            PangleAdManager.Instance.ShowExpressRewardAd();

       
        });

    }

    private void BackHomeAction()
    {
        UIManager.GetInstance().ShowUIForm(UIDefine.LevelRecordUI, false, null);
        GameRoot.Instance.ScenesManager.ShowReadMe(0);
    }

    private void UpdateVideoBtn()
    {

        if (PangleAdManager.Instance.ExpressRewardAdIsLoad())
        {
            m_RewardVideoBtn.gameObject.SetActive(true);
        }
        else
        {
            m_RewardVideoBtn.gameObject.SetActive(false);
        }
    }
    public override void Display()
    {
        base.Display();
        GameRoot.Instance.PauseGame(true, false);
        UpdateVideoBtn();
        // The listener is added on every Display and removed again in Hiding.
        ReceiveMessage(UICmd.Ad, UIParam.WatchVideo, OnWatchVideoMsg);
        m_XunZhangValue.text = "+0";
        foreach (var star in m_StarList)
            star.GrayStar();
    }

    public override void Hiding()
    {
        base.Hiding();

        GameRoot.Instance.PauseGame(false, false);
        MessageCenter.RemoveMsgListener(UICmd.Ad, UIParam.WatchVideo, OnWatchVideoMsg);
       
        m_PassLevelTip.gameObject.SetActive(false);
    }

    private void OnWatchVideoMsg(object p)
    {
        OnWatchVideo((bool)p);
    }

    public void OnWatchVideo(bool isDouble)
    {
        // Only a PASS_LEVEL_XUNZHANG request with isDouble true grants the reward. The button is
        // disabled so it works once, the label shows twice XunzhangNum, and
        // AddXunZhangWatchVideoAd is called. The flag is reset and ads are disposed for any
        // watch-video message received while shown.
        if (PangleAdManager.Instance.RewardViedoFunction == RewardViedoFunction.PASS_LEVEL_XUNZHANG)
        {
            if (isDouble)
            {
                m_RewardVideoBtn.interactable = false;
                m_XunZhangValue.text = "+" + (DestinationJudgeManager.Instance.XunzhangNum * 2).ToString();
                DestinationJudgeManager.Instance.AddXunZhangWatchVideoAd();
            }
        }
        PangleAdManager.Instance.RewardViedoFunction = RewardViedoFunction.NONE;
        PangleAdManager.Instance.DisposeAds();

    }
    public void SetResult(bool isPass)
    {
        m_PassLevelTip.gameObject.SetActive(true);
        PLog.Debug("通关UI收到过关结果为：{0}", isPass);
        if (isPass)
        {
            m_RewardVideoBtn.interactable = true;
            m_XunZhangValue.text = "+" + DestinationJudgeManager.Instance.XunzhangNum.ToString();
            m_PassLevelTip.text = LanguageMgr.Instance.Get("ui", 11);

            // Each star turns gold after its own delay, 100 times its 1-based position in
            // TimerHeap's units; with 3 stars, indices 0, 1 and 2 fire at 100, 200 and 300. The
            // index is passed as the timer argument, so each callback lights its own star.
            for (int i = 0; i < DestinationJudgeManager.Instance.GetPassStarNum(); i++)
                TimerHeap.AddTimer(100 * ((uint)i + 1), 0, (p) => { m_StarList[p].SetGoldColor(); }, i);
        }
        else
        {
            m_PassLevelTip.text = LanguageMgr.Instance.Get("ui", 12);
            m_XunZhangValue.text = "+0";
            m_RewardVideoBtn.interactable = false;
        }
    }
}
