/*
 * Startup loading screen. Messages report how many resources need updating and the current
 * progress with a resource label, and Update draws the stored progress each frame as a fill bar
 * and percent text. Listeners are added in Start and removed in OnDestroy.
 */
using UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class LoadingUI : BaseUIForm
{
    /// <summary>
    /// Payload of the UILoadingBarProcess message. It holds progress as a fraction, used directly
    /// as the fill amount and multiplied by 100 for the label, plus text shown in the update label.
    /// </summary>
    public class LoadingUIData
    {
        public float m_LoadProcess;
        public string m_LoadResource;
        public LoadingUIData(float loadprocess, string loadResource)
        {
            m_LoadProcess = loadprocess;
            m_LoadResource = loadResource;
        }
    }
    private float m_LoadingStatus;

    private Image m_LoadingBar;
    private Text m_LoadingText;
    private Text m_UpdateText;

    public float LoadingStatus
    {
        get { return m_LoadingStatus; }
        set
        {
            m_LoadingStatus = value;
            PLog.Debug("LoadingStatus {0}", m_LoadingStatus);
        }
    }

    private void Awake()
    {
        PLog.Debug("LoadingUI::Awake");
        m_LoadingBar = UnityHelper.GetComponent<Image>(this.gameObject, "LoadingBar");
        m_LoadingText = UnityHelper.GetComponent<Text>(this.gameObject, "LoadingProcessText");
        m_UpdateText = UnityHelper.GetComponent<Text>(this.gameObject, "UpdateText");

    }
    void Start()
    {
        m_LoadingStatus = 0;
        m_LoadingBar.fillAmount = 0;
        this.ReceiveMessage(UICmd.StartGame, UIParam.UpdateLoadResourceNum, this.SetNeedUpdateRourcesNum);
        this.ReceiveMessage(UICmd.StartGame, UIParam.UILoadingBarProcess, this.SetCurrentUpdateResourceData);

    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener(UICmd.StartGame, UIParam.UpdateLoadResourceNum, this.SetNeedUpdateRourcesNum);
        MessageCenter.RemoveMsgListener(UICmd.StartGame, UIParam.UILoadingBarProcess, this.SetCurrentUpdateResourceData);
        this.m_LoadingBar = null;
        this.m_LoadingText = null;
        this.m_UpdateText = null;
    }

    public void SetNeedUpdateRourcesNum(object data)
    {
        // The count arrives as an object and is parsed from its text; non-numeric text makes
        // int.Parse throw.
        int num = int.Parse(data.ToString());
        m_UpdateText.text = "需要更新的资源数为:" + num;
    }

    public void SetCurrentUpdateResourceData(object data)
    {
        // Any other data type gives null, and then loadingData.m_LoadProcess throws.
        LoadingUIData loadingData = data as LoadingUIData;
        m_LoadingStatus = loadingData.m_LoadProcess;
        m_UpdateText.text = loadingData.m_LoadResource;
    }

    private void Update()
    {
        m_LoadingBar.fillAmount = m_LoadingStatus;
        // Example: a progress of 0.25 fills a quarter of the bar and reads 25%.
        m_LoadingText.text = (m_LoadingStatus * 100).ToString() + "%";
    }
}
