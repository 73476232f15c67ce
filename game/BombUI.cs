/*
 * Drives the bomb popup: it lists the player's bombs, keeps the panel in step with the drying box,
 * and offers a reward video that finishes drying at once. HoterBox announces bombs entering and
 * leaving the box as HotBoxPush and HotBoxPop messages, and this form forwards them to BombPanel.
 * Display reloads the list and the box state and subscribes to messages; Hiding saves the box
 * state and unsubscribes. A watch-video message acts only when this form's button set the ad
 * manager's reward function to BOMB_DRY.
 */
using UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class BombUI :BaseUIForm
{
    private BombPanel m_BombPanel;
    private Text m_Tips;


    private void Awake()
    {
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_LucencyType = UIFormLucenyType.Lucency;
        // The drying ad is offered only while the record's GetWebBomb returns a bomb. Otherwise a
        // localized tip (ui table, entry 14) is shown.
        RegisterBtnHandler("AdDryBtn", (p)=> 
        {
            if (PlayerRecordManager.Instance.GetCurrentRecord().GetWebBomb() != null)
            {
                PangleAdManager.Instance.RewardViedoFunction = RewardViedoFunction.BOMB_DRY;
                PangleAdManager.Instance.ShowExpressRewardAd();
            }
            else
            {
                TipsManager.Instance.AddTips(LanguageMgr.Instance.Get("ui", 14));
               
            }

        });

        RegisterBtnHandler("BackBtn", (p) => 
        {
            CloseUI();
            if (!PangleAdManager.Instance.ExpressRewardAdIsLoad())
            {
                PangleAdManager.Instance.LoadExpressRewardAd("EXPRESS_REWARD_AD_ID_PLACEHOLDER");
            }
        });
        m_BombPanel = UnityHelper.AddComponent<BombPanel>(this.gameObject, "BombPanel");
        m_Tips = UnityHelper.GetComponent<Text>(this.gameObject, "Tip");

        // These handlers are registered before LoadBombList and HoterBox.Load. Load re-adds the
        // current bomb through Add, which sends HotBoxPush, and the panel has to receive it.
        ReceiveMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPop, OnHotBoxPop);
        ReceiveMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPush, OnHotBoxPush);
        m_BombPanel.LoadBombList();
        HoterBox.Instance.Load();
    }

    public override void Display()
    {
        base.Display();
        m_BombPanel.LoadBombList();
        HoterBox.Instance.Load();
        if (m_Tips != null)
        {
            // The empty-list tip shows only when the record holds zero bombs.
            if (PlayerRecordManager.Instance.GetCurrentRecord().BombList.Count == 0)
            {
                m_Tips.gameObject.SetActive(true);
            }
            else
            {
                m_Tips.gameObject.SetActive(false);
            }
        }

        ReceiveMessage(UICmd.Ad, UIParam.WatchVideo, OnWatchVideoMsg);
        ReceiveMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPop, OnHotBoxPop);
        ReceiveMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPush, OnHotBoxPush);

        if (!PangleAdManager.Instance.ExpressRewardAdIsLoad())
        {
            PangleAdManager.Instance.LoadExpressRewardAd("BOMB_HOTBOX_REWARD_AD_ID_PLACEHOLDER");//加载烘干弹药按钮的广告
        }

    }

    public override void Hiding()
    {
        base.Hiding();

        HoterBox.Instance.Save();

        MessageCenter.RemoveMsgListener(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPop, OnHotBoxPop);
        MessageCenter.RemoveMsgListener(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPush, OnHotBoxPush);
        MessageCenter.RemoveMsgListener(UICmd.Ad, UIParam.WatchVideo, OnWatchVideoMsg);

    }


    public void OnWatchVideo(bool isDouble)
    {
        // The flag is cleared and ads disposed only for this form's request. isDouble decides
        // whether the reward is granted; QuickHot sets the box's needed time to zero, so a later
        // check pops the bomb.
        if (PangleAdManager.Instance.RewardViedoFunction == RewardViedoFunction.BOMB_DRY)
        {
            PangleAdManager.Instance.RewardViedoFunction = RewardViedoFunction.NONE;
            PangleAdManager.Instance.DisposeAds();
            if (isDouble)
            {
                HoterBox.Instance.QuickHot();
            }
        }
    }

    private void OnWatchVideoMsg(object p)
    {
        OnWatchVideo((bool)p);
    }

    private void OnHotBoxPop(object p)
    {
        m_BombPanel.HotBoxPop((Bomb)p);
    }
    private void OnHotBoxPush(object p)
    {
        m_BombPanel.PutBombInHotBox((Bomb)p);

    }

    private void OnUpdateBombPanel(object p)
    {
        m_BombPanel.LoadBombList();
    }

    private void OnDestroy()
    {
        
    }
}
