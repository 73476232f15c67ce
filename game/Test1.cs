/*
 * Attached to a TextMeshPro UI text, it reads the text bounds and adds up the horizontal advance
 * of every entry in textInfo.characterInfo, once at start and again each time SetText assigns new
 * text; the totals stay in local variables.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Test1 : MonoBehaviour
{
    TextMeshProUGUI m_TextMeshPro;
    ScrollRect m_ScorllRect;
    uint m_TimerID = 0;
    RectTransform m_TextRectRans;

    private void Awake()
    {
        m_TextMeshPro = this.GetComponent<TextMeshProUGUI>();
        m_TextRectRans = UIFrame.UnityHelper.GetComponent<RectTransform>(gameObject, "Text");
    }

    void Start()
    {
        var extents = m_TextMeshPro.textBounds.extents;
        float advanceSum = 0f;
        foreach (var itr in m_TextMeshPro.textInfo.characterInfo)
        {
            advanceSum += itr.xAdvance;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetText(string txt)
    {
        m_TextMeshPro.text = txt;
        var extents = m_TextMeshPro.textBounds.extents;
        float advanceSum =0f;
        foreach(var itr in m_TextMeshPro.textInfo.characterInfo)
        {
            advanceSum += itr.xAdvance;
        }
    }
}
