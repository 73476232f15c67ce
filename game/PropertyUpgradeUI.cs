/*
 * Runs the property upgrade screen: it shows the record's Xunzhang and builds one
 * PropertyUpgradeItemPanel row for each property type from an asynchronously loaded prefab. The
 * prefab is loaded once, kept in m_Prefab and released in OnDestroy; later LoadItem calls rebuild
 * the rows straight away. The upgrade button only broadcasts a message, and the selected row
 * handles it.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFrame;
using UnityEngine.AddressableAssets;

public class PropertyUpgradeUI : BaseUIForm
{
    PlayerRecord  m_PlayerRecord;
    Text          m_XunzhangValue;

    GameObject    m_Prefab;
    Transform     m_ListPanel;
    ToggleGroup   m_ToggleGroup;

    void Awake()
    {
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;

        RegisterBtnHandler("CloseBtn", (p) => { OpenUI(UIDefine.LevelRecordUI); });

        m_XunzhangValue = UnityHelper.GetComponent<Text>(gameObject, "XunzhangValue");
        m_ListPanel     = UnityHelper.FindGameObjectByName(gameObject, "ItemListPanel");
        m_ToggleGroup   = UnityHelper.GetComponent<ToggleGroup>(gameObject, "ItemListPanel");

        m_PlayerRecord  = PlayerRecordManager.Instance.GetCurrentRecord();
        UpdateXunZhang();

        LoadItem();
        RegisterBtnHandler("UpgradeBtn", (p) =>
        {
            MessageCenter.SendMessage(UIMsg.PropertyUpgrade.Cmd, UIMsg.PropertyUpgrade.Upgrade);
        });

    }

    public override void ReDisplay()
    {
        base.ReDisplay();

        // Reading the record again ties the Xunzhang text and the rebuilt rows to the record
        // currently in use.
        m_PlayerRecord = PlayerRecordManager.Instance.GetCurrentRecord();
        UpdateXunZhang();
        LoadItem();
    }

    public void UpdateXunZhang()
    {
        m_XunzhangValue.text = m_PlayerRecord.Xunzhang.ToString();
    }

    void LoadItem()
    {
        if (m_Prefab == null)
        {
            // The rows are built in OnLoadComplete, after the load finishes.
            Addressables.LoadAssetAsync<GameObject>("PropertyUpgradeItemPanel").Completed += OnLoadComplete;
        }
        else
        {
            LoadData();
        }
    }

    private void OnLoadComplete(UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<GameObject> handle)
    {
        m_Prefab = handle.Result;
        
        LoadData();
    }

    void LoadData()
    {
        // Destroy takes effect only at the end of the frame, so the child count read beforehand
        // and GetChild(i) stay valid throughout the loop.
        int childCount = m_ListPanel.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject.Destroy(m_ListPanel.GetChild(i).gameObject);
        }

        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();

        // Builds a row for each type from TOWER_SOLDIER_NUM while it is below MAX, and
        // selects the first so the upgrade button always has a target.
        for (PropertyType type = PropertyType.TOWER_SOLDIER_NUM; type < PropertyType.MAX; ++type)
        {
            // AddComponent runs the row's Awake at once, so its fields and message listener are
            // ready before Init and UpdateData are called.
            PropertyUpgradeItemPanel item = GameObject.Instantiate(m_Prefab, m_ListPanel).AddComponent<PropertyUpgradeItemPanel>();
            item.Init(m_ToggleGroup);
            item.UpdateData(type);
            if (type == PropertyType.TOWER_SOLDIER_NUM)
            {
                item.Select();
            }
        }
    }

    private void OnDestroy()
    {
        Addressables.Release<GameObject>(m_Prefab);
        
        m_PlayerRecord = null;
        m_XunzhangValue = null;
    }
}
