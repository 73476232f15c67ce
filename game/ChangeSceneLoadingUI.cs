/*
 * Shows scene-change progress: values arrive as ChangeSceneLoadingProcess messages, are stored as
 * a whole percentage, and are drawn each frame as a fill bar and a percent label.
 */
using UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class ChangeSceneLoadingUI : BaseUIForm
{
    private int m_LoadingStatus;

    private Image m_LoadingBar;
    private Text m_LoadingText;

    public int LoadingStatus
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
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;
    }
    void Start()
    {
        m_LoadingStatus = 0;
        m_LoadingBar.fillAmount = 0;
        this.ReceiveMessage(UICmd.Game, UIParam.ChangeSceneLoadingProcess, this.SetLoadingProcess);

    }


    /// <summary>
    /// Resets progress to zero each time the object is enabled, so a reused loading screen starts
    /// from an empty bar.
    /// </summary>
    private void OnEnable()
    {
        m_LoadingStatus = 0;
        m_LoadingBar.fillAmount = 0;
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener(UICmd.Game, UIParam.ChangeSceneLoadingProcess, this.SetLoadingProcess);
        this.m_LoadingBar = null;
        this.m_LoadingText = null;

    }

    public void SetLoadingProcess(object data)
    {
        // The payload is read through its text. For example, 42.3 rounds up to 43, which is drawn
        // as fill 0.43 and "43%". Non-numeric text makes float.Parse throw.
        float loadProcess = float.Parse(data.ToString());
        m_LoadingStatus = Mathf.CeilToInt(loadProcess);

    }

    private void Update()
    {
        m_LoadingBar.fillAmount = m_LoadingStatus * 0.01f;
        m_LoadingText.text = m_LoadingStatus.ToString() + "%";
    }
}
