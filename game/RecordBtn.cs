/*
 * Save-slot button in which RecordID 0 marks an empty slot. On click, an empty slot first creates
 * a record and relabels itself; then the record is made current, the level screen opens and
 * ScenesManager.ShowReadMe(0) runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFrame;

public class RecordBtn : MonoBehaviour
{
    private Text m_BtnTxt;

    private int  m_RecordID;

    public Text BtnTxt
    {
        set { m_BtnTxt = value; }
        get { return m_BtnTxt; }
    }

    public int RecordID
    {
        set { m_RecordID = value; }
        get { return m_RecordID; }
    }

    public void SetBtnTxt(string txt)
    {
        m_BtnTxt.text = txt;
    }

    public void SetRecordID(int recordID)
    {
        m_RecordID = recordID;
    }

    private void Awake()
    {
        m_BtnTxt = GetComponentInChildren<Text>();
        m_RecordID = 0;
    }

    private void OnEnable()
    {
        // The listener is added in OnEnable and cleared in OnDisable, so disabling and re-enabling
        // the button does not stack click handlers.
        GetComponent<Button>().onClick.AddListener(() => {
            if (RecordID == 0)
            {
                RecordID = PlayerRecordManager.Instance.CreateRecord();
                m_BtnTxt.text = StartMenuUI.GetRecordIDForUIShow(RecordID);
            }
            PlayerRecordManager.Instance.UseRecord(RecordID);

            UIManager.GetInstance().ShowUIForm(UIDefine.LevelRecordUI);
            GameRoot.Instance.ScenesManager.ShowReadMe(0);
        });
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }

    private void OnDestroy()
    {
        BtnTxt = null;
        m_RecordID = 0;
    }

    public int GetRecordID()
    {
        return m_RecordID;
    }
}
