/*
 * Popup that plays a guide video by name and lets the player tick a toggle to add that video to
 * the current PlayerRecord, or untick it to remove it. UpdateData supplies the name and starts
 * playback. Display and ReDisplay reset the name and the toggle and pause the game; Hiding stops
 * playback and resumes the game.
 */
using UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class GuideVideoUI : BaseUIForm
{
    private VedioPlayerMgr m_VedioPlayerMgr;
    private Toggle m_Toggle;

    private string m_CurrentVideoName;
    private void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_LucencyType = UIFormLucenyType.Lucency;

        m_VedioPlayerMgr = this.gameObject.AddComponent<VedioPlayerMgr>();
        m_VedioPlayerMgr.Init();
        RegisterBtnHandler("CloseBtn",(p)=> 
        {
            CloseUI();
        });

        //Toggle
        m_Toggle = UnityHelper.GetComponent<Toggle>(this.gameObject,"Toggle");

        m_Toggle.onValueChanged.AddListener(OnToggleValueChange);
    }

    private void OnToggleValueChange(bool isOn)
    {
        // With no current name, toggle changes are ignored, which covers the toggle reset done
        // while the form is shown.
        if (string.IsNullOrEmpty(m_CurrentVideoName))
            return;
        if (isOn)//将视频编辑设置已读
        {
            PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
            if(record!=null)
                record.AddGuideVideo(m_CurrentVideoName);
        }
        else
        {
            PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
            if(record!=null)
                record.RemoveGuideVideo(m_CurrentVideoName);
        }
    }

    public override void Display()
    {
        base.Display();
        // The name is cleared first, so resetting the toggle does not touch the previous video's
        // entry; UpdateData then sets the new name.
        m_CurrentVideoName = "";
        m_Toggle.isOn = false;
        GameRoot.Instance.PauseGame(true, true);

    }

    public override void ReDisplay()
    {
        base.ReDisplay();
        GameRoot.Instance.PauseGame(true, true);
        m_CurrentVideoName = "";
        m_Toggle.isOn = false;
    }

    public override void Hiding()
    {
        base.Hiding();
        GameRoot.Instance.PauseGame(false, true);
        m_VedioPlayerMgr.StopPlay();
    }

    public override void UpdateData(object data)
    {
        // data must be a string; any other type makes the cast throw.
        m_CurrentVideoName = (string)data;
        m_VedioPlayerMgr.Play(m_CurrentVideoName);
    }

}
