/*
 * Shows short text tips from a pool of reused UI objects. TipsManager registers itself as the
 * static Instance in Awake and gets the pool named "FlyTipUI" from EntryPool the first time a tip
 * is requested. Each tip pops a pool entry at the given position, and FlyTips sets its text. Each
 * frame FlyTips checks its CanvasGroup, and once alpha reaches 0 it hands its object back to the
 * pool through its Entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyTips : MonoBehaviour
{
    Text m_TipTxt;
    CanvasGroup m_CanvasGroup;
    Entry m_Entry;
    Animation m_Animation;

    private void Awake()
    {
        m_CanvasGroup = GetComponent<CanvasGroup>();
        // Expects a child at the path Frame/TipTxt that has a Text component.
        m_TipTxt = transform.Find("Frame/TipTxt").GetComponent<Text>();
        m_Entry = GetComponent<Entry>();
        m_Animation = GetComponent<Animation>();
    }
    private void OnDestroy()
    {
        m_TipTxt = null;
        m_CanvasGroup = null;
        m_Entry = null;
    }

    public void SetTxt(string txt)
    {
        m_TipTxt.text = txt;
    }

    private void Update()
    {
        // Exact comparison with 0: the object returns to the pool only when the fade has brought
        // alpha fully to 0.
        if (m_CanvasGroup.alpha == 0)
        {
            m_Entry.m_EntryPoolObj.ReturnToPool();
        }
    }
}
public class TipsManager : MonoBehaviour
{
    static TipsManager m_Instance;
    public static TipsManager Instance { get => m_Instance;}
     EntryPool m_TipsPool;

    private void Awake()
    {
        m_Instance = this;
        Debug.LogFormat("TipsManager Awake go:{0},{1} me:{2} instance:{3}",
                         gameObject.GetHashCode(), gameObject.name, GetHashCode(), m_Instance.GetHashCode());
    }

    private void OnDestroy()
    {
        m_Instance = null;
        m_TipsPool = null;
    }

    public void AddTips(Vector2 pos, string txt)
    {
        // While m_TipsPool is null, the tip is shown from the callback once the pool is delivered,
        // not on this call.
        if (m_TipsPool == null)
        {
            EntryPool.GetObjectPool("FlyTipUI", (p) => {
                m_TipsPool = p;
                CreateTip(pos, txt);
            }, 3);
            return;
        }

        CreateTip(pos, txt);
    }

    public void AddTips( string txt)
    {
        if (m_TipsPool == null)
        {
            EntryPool.GetObjectPool("FlyTipUI", (p) => {
                m_TipsPool = p;
                // Same flow as the overload above, with the tip placed at Vector2.zero.
                CreateTip(Vector2.zero, txt);
            }, 3);
            return;
        }

        CreateTip(Vector2.zero, txt);
    }

    void CreateTip(Vector2 pos, string txt)
    {
        // Needs m_TipsPool to be set, so it is only called after the pool has been delivered.
        EntryObject instance = m_TipsPool.Pop(pos);
        FlyTips tip = instance.instance.GetComponent<FlyTips>();
        tip.SetTxt(txt);
    }
}
