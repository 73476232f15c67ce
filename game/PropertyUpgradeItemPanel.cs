/*
 * Shows one upgradable property as a row in a toggle group, with its name, current and next value,
 * and cost, and buys the next level when the upgrade message arrives. Each row listens for the
 * same message, and only the row whose toggle is on acts on it. A purchase deducts Xunzhang,
 * raises or adds the property on the current record, redraws the row, refreshes the Xunzhang count
 * on the shown upgrade screen, and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFrame;
using XmlModel;

public class PropertyUpgradeItemPanel : MonoBehaviour
{
    Button        m_Btn;
    Text          m_Name;
    Text         m_CurrentValue;
    Text         m_NextValue;
    Text         m_Cost;

    PropertyType m_PropertyType;
    Toggle       m_Toggle;

    void Awake()
    {
        m_Btn          = UnityHelper.GetComponent<Button>(gameObject, "Btn");
        
        m_Name         = UnityHelper.GetComponent<Text>(gameObject, "Name");
        m_CurrentValue = UnityHelper.GetComponent<Text>(gameObject, "CurValue");
        m_NextValue    = UnityHelper.GetComponent<Text>(gameObject, "NextValue");
        m_Cost         = UnityHelper.GetComponent<Text>(gameObject, "Cost");

        m_Toggle = GetComponent<Toggle>();

        // OnDestroy removes this listener again, so rows destroyed by PropertyUpgradeUI.LoadData
        // stop receiving the message once their destruction completes.
        MessageCenter.AddMsgListener(UIMsg.PropertyUpgrade.Cmd, UIMsg.PropertyUpgrade.Upgrade, OnClickBtn);
    }

    public void Init(ToggleGroup toggleGroup)
    {
        m_Toggle.group = toggleGroup;
    }

    public void Select()
    {
        m_Toggle.isOn = true;
        m_Toggle.Select();
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener(UIMsg.PropertyUpgrade.Cmd, UIMsg.PropertyUpgrade.Upgrade, OnClickBtn);

        m_Btn          = null;

        m_Name         = null;
        m_CurrentValue = null;
        m_NextValue    = null;
        m_Cost         = null;
    }

    public void UpdateData(PropertyType propertyType)
    {
        m_PropertyType = propertyType;
        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();


        XmlModel.PropertyUpgradeConfig config;
        // The level 1 config supplies the name, and it also supplies the shown values while the
        // player does not own the property.
        config = XmlDataManager.Instance.GetPropertyUpgradeConfig((int)propertyType, 1);
        if (config != null)
        {
            m_Name.text = config.Name;
        }
        
        PlayerProperty property = record.GetPropery(propertyType);
        if (property != null)
        {
            config = XmlDataManager.Instance.GetPropertyUpgradeConfig(property.Prop, property.Level);
            if (config != null)
            {
                m_CurrentValue.text = config.Value.ToString();
                m_Cost.text = config.Cost.ToString();

                // When no level above the current one exists, NextValue shows the localized
                // "upgrade" entry 1, the same text that OnClickBtn shows as a tip when nothing can
                // be bought.
                XmlModel.PropertyUpgradeConfig nextConfig = XmlDataManager.Instance.GetPropertyUpgradeConfig(property.Prop, property.Level + 1);
                if(nextConfig != null)
                {
                    m_NextValue.text = nextConfig.Value.ToString();
                }
                else
                {
                    m_NextValue.text = LanguageMgr.Instance.Get("upgrade",1);
                }
            }
        }
        else
        {
            // An unowned property shows levels 1 and 2 and turns Btn off; the purchase itself is
            // started through the upgrade message, not through Btn.
            m_Btn.interactable = false;
            m_CurrentValue.text = config.Value.ToString();
            m_Cost.text = config.Cost.ToString();
            XmlModel.PropertyUpgradeConfig nextConfig = XmlDataManager.Instance.GetPropertyUpgradeConfig((int)propertyType, 2);
            if (nextConfig != null)
            {
                m_NextValue.text = nextConfig.Value.ToString();
            }
        }
    }

    void OnClickBtn(object param)
    {
        // Every row receives the broadcast, so the rows whose toggle is off return here.
        if (!m_Toggle.isOn)
        {
            return;
        }

        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
        // 9999 marks "no config found", or no next level to buy. If it is still 9999 after the
        // lookups, no purchase is made.
        int cost = 9999;

        PlayerProperty property = record.GetPropery(m_PropertyType);
        if (property != null)
        {
            XmlModel.PropertyUpgradeConfig config = XmlDataManager.Instance.GetPropertyUpgradeConfig(property.Prop, property.Level);
            // Moving from level L to L+1 costs level L's Cost, and it is charged only if a level
            // L+1 config exists.
            if (config != null && XmlDataManager.Instance.GetPropertyUpgradeConfig(property.Prop, property.Level + 1) != null)
            {
                cost = config.Cost;
            }
        }
        else
        {
            XmlModel.PropertyUpgradeConfig firstConfig = XmlDataManager.Instance.GetPropertyUpgradeConfig((int)m_PropertyType, 1);
            if (firstConfig != null)
            {
                cost = firstConfig.Cost;
            }
        }

        if (cost == 9999)
        {
            TipsManager.Instance.AddTips(LanguageMgr.Instance.Get("upgrade", 1));
        }
        else if (record.Xunzhang < cost)
        {
            TipsManager.Instance.AddTips(LanguageMgr.Instance.Get("upgrade", 2));
        }
        else
        {
            // Example: with 50 Xunzhang and a cost of 30, the balance drops to 20 and the level
            // rises by one, or the property is added if it was not owned.
            record.Xunzhang -= cost;

            if (property != null)
            {
                property.Level++;
            }
            else
            {
                record.AddProperty(m_PropertyType);
            }
        }

        // The row is redrawn and the record is saved whether or not anything was bought.
        UpdateData(m_PropertyType);
        BaseUIForm form = UIManager.GetInstance().GetShowUI(UIDefine.PropertyUpgradeUI);
        if (form != null)
        {
            PropertyUpgradeUI page = form as PropertyUpgradeUI;
            page.UpdateXunZhang();
        }

        PlayerRecordManager.Instance.SaveData();
    }
}
