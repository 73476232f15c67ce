/*
 * Builds up to 18 level toggles for one page of levels and keeps their locked, selected and star
 * states in line with the current player record. Init loads the LevelBtn prefab asynchronously,
 * lays out the copies in a 3 by 6 grid, wires each one to this panel, then runs UpdateLevelState.
 * UpdateLevelContext repeats that state pass later, but only once buttons exist. The panel's first
 * level is m_PanelIndex * 18 + 1, so index 1 covers levels 19 to 36.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIFrame;
using UnityEngine.AddressableAssets;
using XmlModel;

public class LevelPanel : MonoBehaviour
{
    List<Toggle> m_Buttons;
    int          m_SelectLevel;
    ToggleGroup  m_Group;

    GameObject   m_levelBtnGo;

    /// <summary>
    /// Chooses which page of levels this panel shows; LevelRecordUI also sorts its panels by this
    /// value.
    /// </summary>
    public int m_PanelIndex = 0;
    public const int PANEL_LEVEL_NUM = 18;

    public int SelectLevel
    {
        set { m_SelectLevel = value;}
        get { return m_SelectLevel; }
    }

    public void Init()
    {
        m_Buttons = new List<Toggle>();
        // Everything in this handler runs only when the load completes, so m_Buttons stays empty
        // until then.
        Addressables.LoadAssetAsync<GameObject>("LevelBtn").Completed += (handle) =>
        {
            m_levelBtnGo = handle.Result ;
            m_Group = gameObject.GetComponent<ToggleGroup>();

            List<int> levelList = XmlDataManager.Instance.GetLevelConfigList();
            PLog.Debug(gameObject, "levelList :{0} p: {1}", levelList.Count, m_levelBtnGo.name);
            int startLevelId = m_PanelIndex * PANEL_LEVEL_NUM + 1; //开始的关卡id

            Vector3 startLocalPosition = new Vector3(-540f, 240f);
            for (int i = 1; i <= 3; i++)
            {
                for (int j = 1; j <= 6; j++)
                {
                    // Level ids are compared with the config list's count: with 20 entries, panel
                    // 1 creates level 19 only. The break ends just this row; later rows break at
                    // once, because startLevelId no longer advances.
                    if (startLevelId >= levelList.Count)
                    {
                        break;
                    }
                    GameObject ins = GameObject.Instantiate(m_levelBtnGo);
                    if (ins != null)
                    {
                        int level = startLevelId;
                        ins.name = "LevelBtn" + level;
                        ins.transform.SetParent(transform);
                        ins.transform.localScale = Vector3.one;
                        // Columns step 200 right and rows step 200 down from (-540, 240), so row
                        // 2, column 3 lands at (-140, 40).
                        ins.transform.localPosition = startLocalPosition + new Vector3((j - 1) * 200, -(i - 1) * 200, 0);
                        Toggle toggle = ins.GetComponent<Toggle>();
                        LevelBtn btn = ins.AddComponent<LevelBtn>();
                        toggle.group = m_Group;
                        btn.Level = level;
                        btn.LevelPanel = this;
					
                        toggle.interactable = true;
                        toggle.isOn = false;
                        toggle.GetComponentInChildren<Text>().text = LanguageMgr.Instance.Get("level", 1, level.ToString());
                        PLog.Debug("添加Level : {0}",ins.name);
                        m_Buttons.Add(toggle);
                    }
                    startLevelId++;
                }
            }
            UpdateLevelState(); 
        };
    }

    private void OnDestroy()
    {
        m_Buttons.Clear();
        Addressables.Release(m_levelBtnGo);
    }

    public void UpdateLevelContext()
    {
        // Init's completion already runs UpdateLevelState; this guard skips the pass while the
        // prefab is still loading.
        if(m_Buttons.Count > 0)
        {
            UpdateLevelState();
        }
    }

    void UpdateLevelState()
    {
        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
        PLog.Debug("m_Buttons: {0}", m_Buttons.Count);
        int startLevelId = m_PanelIndex * PANEL_LEVEL_NUM + 1;
        int topLevel = record.GetTopLevel();
        foreach (Toggle toggle in m_Buttons)
        {
            LevelBtn btn = toggle.gameObject.GetComponent<LevelBtn>();
            if (startLevelId <= topLevel)
            {
                m_SelectLevel = startLevelId;
                toggle.interactable = true;
                // Each unlocked toggle is switched on in turn. In the shared ToggleGroup the
                // previous one goes off, and LevelBtn's listener fires on each change. With
                // topLevel 25 on panel 1, levels 19 to 25 unlock and 25 ends up in m_SelectLevel.
                toggle.isOn = true;
                SetLockActive(toggle.gameObject, false);
                LevelRecord level = record.GetLevel(startLevelId);
                if (level != null && level.GetMaxRewardStar() > 0)
                {
                    btn.ShowStar();
                    btn.SetStar(level.GetMaxRewardStar());
                }
                else
                {
                    btn.HideStar();
                }
            }
            else
            {
                toggle.isOn = false;
                toggle.interactable = false;
                SetLockActive(toggle.gameObject, true);
                btn.HideStar();
            }
            startLevelId++;
        }
        // This is true when the id after the last button is still within topLevel; the last button
        // is then switched off, while m_SelectLevel keeps its level.
        if (startLevelId <= topLevel)
        {
            m_Buttons[m_Buttons.Count - 1].isOn = false;
        }
        
    }

    void SetLockActive(GameObject gameObject, bool active)
    {
        // Only a direct child named Lock is found; if it is missing, the error is logged and
        // nothing else changes.
        Transform trans = gameObject.transform.Find("Lock");
        if (trans != null)
        {
            trans.gameObject.SetActive(active);
        }
        else
        {
            PLog.Error("按钮 {0} 上的锁对象未找到", gameObject.name);
        }
    }
}
