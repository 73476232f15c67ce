/*
 * Wiki tab that lists roles. Each child of Content with a Button shows, when clicked, the wiki
 * text for its RoleBtn's m_RoleID, and the first child's text is shown at start. The JusePanel
 * child is hidden on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleAndStoryTab : MonoBehaviour
{

    private Transform m_ContentTrans;
    private Text m_RoleTip;
    void Awake()
    {
        m_ContentTrans = UIFrame.UnityHelper.FindGameObjectByName(this.gameObject, "Content");
        m_RoleTip = UIFrame.UnityHelper.GetComponent<Text>(this.gameObject, "Text");
        foreach (Transform tran in m_ContentTrans)
            BindEvent(tran);
        SetFirstTip();
        UIFrame.UnityHelper.FindGameObjectByName(this.gameObject, "JusePanel").gameObject.SetActive(false);
    }

    private void BindEvent(Transform tran)
    {
        Button btn = tran.GetComponent<Button>();
        if (btn != null)
            btn.onClick.AddListener(() =>
            {
                // Children without a RoleBtn, and roles with no config text, leave the current tip
                // unchanged.
                RoleBtn role = btn.GetComponent<RoleBtn>();
                if (role != null)
                {
                    string tip = XmlModel.XmlDataManager.Instance.GetGameWikiRoleConfig(role.m_RoleID);
                    if(tip != null)
                        m_RoleTip.text = tip;
                }
            });
    }

    //读取第一角色
    private void SetFirstTip()
    {
        // The first child decides the initial tip, matching what a click on it would show.
        Transform tran = m_ContentTrans.GetChild(0);
        if (tran != null)
        {
            Button btn = tran.GetComponent<Button>();
            if(btn != null)
            {
                RoleBtn role = btn.GetComponent<RoleBtn>();

                if (role != null)
                {
                    string tip = XmlModel.XmlDataManager.Instance.GetGameWikiRoleConfig(role.m_RoleID);
                    if (tip != null)
                        m_RoleTip.text = tip;
                }
            }    
        }
    }
}
