/*
 * On Awake, fills the TextMeshProUGUI on the same object with the LanguageMgr text found by
 * SetKey, EleID and the Value arguments.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// TextMeshPro文本控件
/// 要获取语言库值的文本制作成Prefab预设, 用SetKey和EleID制定获取文本的键值
/// </summary>
public class TextMeshProText : MonoBehaviour
{
    public string SetKey;
    public int EleID;
    

    public string[] Value;

    TextMeshProUGUI m_Text;

    private void Awake()
    {
        LoadText();
    }

    [ContextMenu("LoadText")]
    private void LoadText()
    {
        m_Text = GetComponent<TextMeshProUGUI>();
        m_Text.text = LanguageMgr.Instance.Get(SetKey, EleID, Value);
    }
}
