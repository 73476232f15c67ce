// Stand-in for TextMesh Pro's UI text component (namespace TMPro; the package is not available here): the text is
// held; no font is loaded and no layout is made, so the text bounds are empty and there is no character info.
using UnityEngine;

namespace TMPro
{
    public struct TMP_CharacterInfo
    {
        public float xAdvance;
    }

    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
    }

    public class TextMeshProUGUI : MonoBehaviour
    {
        private readonly TMP_TextInfo m_TextInfo = new TMP_TextInfo();

        public string text { get; set; }

        public TMP_TextInfo textInfo
        {
            get { return m_TextInfo; }
        }

        public Bounds textBounds
        {
            get { return new Bounds(Vector3.zero, Vector3.zero); }
        }
    }
}
