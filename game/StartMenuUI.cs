/*
 * Start menu that shows save-slot buttons. In Awake every button tagged recordBtn gets a RecordBtn
 * with RecordID 0 and a new-game label; 0 means the slot is free. Display gives free buttons the
 * IDs of the existing records from PlayerRecordManager and enables the delete buttons of assigned
 * slots. Clicking a slot creates a record if its ID is 0, then uses that record. Deleting a record
 * sets its slot back to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIFrame;
using UnityEngine;
using UnityEngine.UI;
using XmlModel;
public class StartMenuUI : BaseUIForm
{
    /// <summary>
    /// 存档按钮
    /// </summary>
    GameObject[] m_RecordBtn;

    /// <summary>
    /// Serialized, but Awake sets it to 0, so any value set in the inspector is overwritten.
    /// </summary>
    [SerializeField]
    int m_RecordID = 0;

    GameObject[] m_DelBtn;

    Text m_Version;

    private void Awake()
    {
        m_RecordID = 0;
        
        // The show mode is HideOther.
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;

        m_RecordBtn = GameObject.FindGameObjectsWithTag("recordBtn");
        m_DelBtn = GameObject.FindGameObjectsWithTag("RecordDelBtn");

        foreach (var item in m_RecordBtn)
        {
            // Every slot starts at ID 0 with the new-game label; the methods below treat 0 as a
            // slot with no record.
            item.AddComponent<RecordBtn>().RecordID = 0;
            item.GetComponentInChildren<Text>().text = LanguageMgr.Instance.Get(DefineParam.E_LANGUAGE_CSV.ui, (int)DefineParam.E_UI_LANGUAGE.新游戏);
        }

        m_Version = UnityHelper.GetComponent<Text>(gameObject, "VersionValue");
        if (m_Version != null)
        {
            // The version text is a fixed string in code.
            m_Version.text = "1.5.1";
        }
       
    }

    void Start()
    {
        // The handlers open the option form and leave the game.
        RegisterBtnHandler("SetBtn", (GameObject p) => {
            OpenUI(UIDefine.OptionSetUI);
        });

        RegisterBtnHandler("CloseButton", (GameObject p) => {
            GameRoot.Instance.LeaveGame();
        });
    }

    #region UIFormPushBehaviour
    public override void Display()
    {
        base.Display();
        // Display fills slots and delete buttons. ReDisplay only updates the delete buttons, so
        // records added while the form was hidden get slots only on the next Display.
        RefreshRecordBtnList();
        UpdateRecordDelBtn();
    }

    public override void ReDisplay()
    {
        base.ReDisplay();
        UpdateRecordDelBtn();
    }
    #endregion


    #region RecordBtnList
    public int RecordID { get => m_RecordID; set => m_RecordID = value; }

    /// <summary>
    /// 按照存档刷新存档按钮
    /// 脚本挂载物体 recordBtn
    /// </summary>
    public void RefreshRecordBtnList()
    {
        // Each record claims the first button that is still 0 and then stops searching. With more
        // records than buttons, the extra records get no button. Buttons already claimed keep
        // their ID and their records are skipped, so repeated calls fill free slots only with
        // records not shown yet.
        Dictionary<int, PlayerRecord> records =
            PlayerRecordManager.Instance.PlayerRecords;


        PLog.Debug("StartMenuCanvas 获取recordBtn {0}个， 存档数量 {1}", m_RecordBtn.Length, records.Count);

        foreach (var record in records)
        {
            if (m_RecordBtn.Any(btn => btn.GetComponent<RecordBtn>().RecordID == record.Key))
            {
                continue;
            }
            foreach (var btnObj in m_RecordBtn)
            {
                RecordBtn recordBtn = btnObj.GetComponent<RecordBtn>();
                PLog.Debug("RefreshRecordBtnList btn:{0} RecordBtn.record:{1}, key:{2}", 
                    btnObj.name, recordBtn.RecordID, record.Key);

                //存档微0则设置为可用
                if (recordBtn.RecordID == 0)
                {
                    recordBtn.BtnTxt.text = GetRecordIDForUIShow(record.Key);
                    recordBtn.RecordID = record.Key;
                    // The click handler is attached only when a slot is given a record.
                    EventTriggerListener.Get(btnObj.gameObject).onClick = OnRecordClick;
                    break;
                }
            }
        }
      
    }

    void OnRecordClick(GameObject go)
    {
        RecordBtn recordBtn = go.GetComponent<RecordBtn>();
        m_RecordID = recordBtn.RecordID;
        PLog.Debug(go, "OnRecordClick recordid: ", m_RecordID);

        // For a free slot, CreateRecord supplies the new ID, and the button takes that ID and its
        // label before the record is used.
        if (m_RecordID == 0)
        {
            //创建新存档
            m_RecordID = PlayerRecordManager.Instance.CreateRecord();
            recordBtn.RecordID = m_RecordID;
            recordBtn.BtnTxt.text = GetRecordIDForUIShow(m_RecordID);
        }
       
        //存档不为0就直接使用
        PlayerRecordManager.Instance.UseRecord(m_RecordID);
    }

    public static string GetRecordIDForUIShow(int recordID)
    {
        // The label is the localized text followed by the ID; for ID 3, the ID part reads "3".
        return LanguageMgr.Instance.Get(DefineParam.E_LANGUAGE_CSV.ui, (int)DefineParam.E_UI_LANGUAGE.选择存档) + recordID.ToString();
    }
    #endregion


    #region DelBtnList



    void UpdateRecordDelBtn()
    { 
        for (int i = 0; i < m_RecordBtn.Length; i++)
        {
            RecordBtn recordBtn = m_RecordBtn[i].GetComponent<RecordBtn>();
            //吧删除按钮影藏
            Button delbtn = UnityHelper.GetComponent<Button>(m_RecordBtn[i].transform.parent.gameObject, "DelBtn");
            if (recordBtn.RecordID == 0)
            {
                delbtn.interactable = false;
            }
            else
            {
                delbtn.interactable = true;
                // Assigning onClick replaces any earlier handler, so calling this again does not
                // stack handlers.
                EventTriggerListener.Get(delbtn.gameObject).onClick = OnDelBtnClick;
            }
        }
    }


    void OnDelBtnClick(GameObject btn)
    {
      // The clicked button's parent must have a child named "RecordBtn" that carries the RecordBtn
      // component.
      RecordBtn recordBtn = UnityHelper.GetComponent<RecordBtn>(btn.transform.parent.gameObject, "RecordBtn");
      PlayerRecordManager.Instance.DelRecord(recordBtn.RecordID);
      // With the slot back at ID 0, its next click creates a new record. Only the clicked delete
      // button is disabled.
      recordBtn.SetRecordID(0);
      recordBtn.SetBtnTxt(LanguageMgr.Instance.Get(DefineParam.E_LANGUAGE_CSV.ui, (int)DefineParam.E_UI_LANGUAGE.新游戏));

      btn.GetComponent<Button>().interactable = false;
    }
    #endregion
}
