/*
 * Drives one level's toggle in a LevelPanel grid and its row of star images. When the toggle turns
 * on, it writes its level into the owning panel's SelectLevel, raises the guide event for its
 * GameObject, and sends LevelPanelSelect with the panel. LevelPanel calls ShowStar, HideStar and
 * SetStar from the player's record.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFrame;

public class LevelBtn : MonoBehaviour
{
    int               m_Level;
    LevelPanel        m_LevelPanel;
    Image[]           m_StarList;
    Material          m_StarMaterial;

    public int Level
    {
        set { m_Level = value; }
        get { return m_Level; }
    }

    public LevelPanel LevelPanel
    {
        get { return m_LevelPanel; }
        set { m_LevelPanel = value; }
    }

    /// <summary>
    /// LevelPanel adds this component with AddComponent, so Awake runs before Level and LevelPanel
    /// are assigned; the listener reads both fields only when it fires.
    /// </summary>
    private void Awake()
    {
        GetComponent<Toggle>().onValueChanged.AddListener((bool select) => {
            if (select)
            {
                m_LevelPanel.SelectLevel = m_Level;
                // 引导事件触发
                EventDispatcher.TriggerEvent<GameObject>(SystemEvent.GuideTrigger, gameObject);
                MessageCenter.SendMessage(UIMsg.LevelPass.Cmd, UIMsg.LevelPass.LevelPanelSelect, m_LevelPanel);
            }
        });

        Transform starPanel = UnityHelper.FindGameObjectByName(gameObject, "StarPanel");
        // The first Image found supplies the material that SetStar restores, so StarPanel needs at
        // least one Image.
        m_StarList = starPanel.GetComponentsInChildren<Image>();
        m_StarMaterial = m_StarList[0].material;
    }

    void OnDestroy()
    {
        GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
        m_LevelPanel = null;
        m_StarMaterial = null;
        m_StarList = null;
    }

    public void HideStar()
    {
        for (int i = 0; i < m_StarList.Length; i++)
        {
            m_StarList[i].gameObject.SetActive(false);
        }
    }

    public void ShowStar()
    {
		for (int i = 0; i < m_StarList.Length; i++)
        {
            m_StarList[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// For three star images and star = 2, images 0 and 1 get a null material, which puts Image
    /// back on its default material, while image 2 gets the material saved in Awake.
    /// </summary>
    public void SetStar(int star)
    {
		for(int i=0;i<m_StarList.Length;i++)
        {
            if(i < star)
            {
                if(m_StarList[i].material != null)
                {
                    m_StarList[i].material = null;
                }
            }
            else
            {
                m_StarList[i].material = m_StarMaterial;
            }
        }
    }
}
