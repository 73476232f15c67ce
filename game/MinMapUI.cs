/*
 * Fixed minimap panel: a camera named MinMapCamera renders into a 400 by 300 RenderTexture with an
 * 8-bit depth buffer, which a RawImage displays.
 */
using UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class MinMapUI : BaseUIForm
{
    private RenderTexture m_RenderTexture;

    private Camera m_Camera;
    private RawImage m_RawImage;

    private void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.Fixed;
        m_RenderTexture = new RenderTexture(400, 300, 8);
		Create();
    }

	private void Create()
	{
        m_Camera = GameObject.Find("MinMapCamera").GetComponent<Camera>();
		m_RawImage = UnityHelper.GetComponent<RawImage>(this.gameObject, "RawImage");
		BindTexture();
	}
    /// <summary>
    /// Repeats the camera lookup and binding each time the form is shown again, so whichever
    /// MinMapCamera exists then renders into the texture.
    /// </summary>
    public override void ReDisplay()
    {
        base.ReDisplay();
        Create();
    }

    private void OnDestroy()
    {
        m_RenderTexture.Release();
    }

    public void BindTexture()
    {
        m_Camera.targetTexture = m_RenderTexture;
        if (m_RawImage != null)
        {
            m_RawImage.texture = m_RenderTexture;
        }
        else
        {
            PLog.Error("小地图获取RawImage失败");
        }
    }
}
