/*
 * Scrolling marquee for a single line of text. UpdateData widens the text to about 50 units per
 * character, with a minimum of 3500, and resets the scroll to the start. Update moves the
 * horizontal position forward each frame and wraps it back to 0 after it passes 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFrame;

public class TopTextLoopUI : UIFrame.BaseUIForm
{
    Text m_Text;
    ScrollRect m_ScorllRect;
    float m_LoopSpeed = 0.02f;

    RectTransform m_TextRectRans;

    void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.Fixed;
        m_Text = UnityHelper.GetComponent<Text>(gameObject, "Text");
        m_TextRectRans = UnityHelper.GetComponent<RectTransform>(gameObject, "Text");
        m_ScorllRect = GetComponent<ScrollRect>();
    }

    void Update()
    {
        // Passing 1 means the end has been reached, so the scroll restarts from the beginning.
        if (m_ScorllRect.horizontalNormalizedPosition > 1)
        {
            m_ScorllRect.horizontalNormalizedPosition = 0;
        }

        // Moves 0.05 of the normalized range per second, about 20 seconds per full pass.
        m_ScorllRect.horizontalNormalizedPosition += Time.deltaTime * 0.05f;
    }

    public override void UpdateData(object data)
    {
        var tip = (string)data;        
        // At 50 units per character, 40 characters would give 2000, which the minimum raises to
        // 3500. 100 characters give 5000.
        var len = tip.Length * 50;
        if (len < 3500)
        {
            len = 3500;
        }

        m_TextRectRans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, len);
        m_Text.text = tip;
        m_ScorllRect.horizontalNormalizedPosition = 0;
    }
}
