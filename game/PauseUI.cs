/*
 * Pause popup that pauses the game while shown. It offers resume, return home and quit, plus a
 * button that opens the wiki popup over it.
 */
using UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class PauseUI : BaseUIForm
{
    private void Awake()
    {
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        RegisterBtnHandler("CloseBtn", p => {
            CloseUI();
        });
        RegisterBtnHandler("HomeBtn", p => {
            // Time spent in the level, measured on the real-time clock from SceneRoot's IntoTimer.
            // The int cast truncates it before it is passed to LeaveLevel with zero retries.
            var passTime = Time.realtimeSinceStartup - SceneRoot.Instance.IntoTimer;
            InfoUpLoadMgr.Instance.LeaveLevel(
                GameRoot.Instance.ScenesManager.CurrentSceneID(), 
                (int)passTime, //通关时间
                0//重试次数
            );
            PlayerRecordManager.Instance.SaveData();
            CloseUI();//关闭自己
            GameRoot.Instance.ScenesManager.GoHome(null);
            UIManager.GetInstance().ShowUIForm(UIDefine.StartMenuUI, true, null);
        });
        RegisterBtnHandler("LeaveGameBtn", p => {
            // The record is saved before leaving so that progress is written.
            PlayerRecordManager.Instance.SaveData();
            GameRoot.Instance.LeaveGame();

        });
        //GameWikiBtn
        RegisterBtnHandler("GameWikiBtn", (p) => { UIManager.GetInstance().ShowUIForm(UIDefine.GameWikiUI, false, null); });
    }
    public override void Display()
    {
        base.Display();
        GameRoot.Instance.PauseGame(true, true);
    }
    public override void Hiding()
    {
        base.Hiding();
        GameRoot.Instance.PauseGame(false, true);
    }
}
