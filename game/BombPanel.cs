/*
 * Owns the bomb bar: it turns each direct child into a BombBoxPanel and routes bomb updates from
 * the player record and the hot box to the right slot. Slots are matched by reference to their
 * Bomb, and the first match wins.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UIFrame;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// 炸弹玩法Panel,管理3个炸弹盒子
/// </summary>
public class BombPanel : MonoBehaviour
{
    private List<BombBoxPanel> m_BombBoxPanels;

    void Awake()
    {
        m_BombBoxPanels = new List<BombBoxPanel>();
        foreach (Transform child in transform)
        {
            m_BombBoxPanels.Add(child.gameObject.AddComponent<BombBoxPanel>());
        }
        // The drag prefab loads asynchronously; until it arrives, or if loading fails, the slots
        // ignore presses.
        Addressables.LoadAssetAsync<GameObject>("BombMove").Completed += (handle) =>
        {
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                foreach (BombBoxPanel panel in m_BombBoxPanels)
                {
                    panel.SetBombMovePrefab(handle.Result);
                }
            }
        };
    }

    public void Init()
    {
        foreach (BombBoxPanel panel in m_BombBoxPanels)
        {
            panel.Init();
        }
    }

    private void OnDestroy()
    {
        m_BombBoxPanels = null;
    }

    public void AddNewBomb()
    {
        foreach(BombBoxPanel panel in m_BombBoxPanels)
        {
            if (panel.Bomb == null)
            {
                PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
                // Expects the newest bomb to be the last entry in BombList. It goes to the first
                // empty slot, and nothing happens when all slots are full.
                panel.SetData(record.BombList[record.BombList.Count - 1]);
                return;
            }
        }
    }

    public void HotBoxPop(Bomb bomb)
    {
        foreach (BombBoxPanel panel in m_BombBoxPanels)
        {
            if (panel.Bomb == bomb)
            {
                panel.HotBoxPop();
                return;
            }
        }
    }

    public void PutBombInHotBox(Bomb bomb)
    {
        foreach (BombBoxPanel panel in m_BombBoxPanels)
        {
            if (panel.Bomb == bomb)
            {
                panel.PutBombInHotBox();
                return;
            }
        }
    }

    public void LoadBombList()
    {
        foreach (BombBoxPanel panel in m_BombBoxPanels)
        {
            // Every slot is emptied first, then bomb k of the record goes to child k, so slot
            // order follows list order.
            panel.ClearBomb();
        }

        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
        int i = 0;
        foreach (var bomb in record.BombList)
        {
            m_BombBoxPanels[i].SetData(bomb);
            ++i;
        }
    }
}
