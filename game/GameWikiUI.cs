/*
 * Popup that hosts the wiki's level tab and its role-and-story tab, attaching a component to each
 * child panel in Awake. It pauses the game while shown and resumes it when hidden.
 */
using UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class GameWikiUI : BaseUIForm
{

    GuanqianTab m_GuanqiaTab;
    RoleAndStoryTab m_RoleAndStoryTab;

    private void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
        m_GuanqiaTab = UnityHelper.AddComponent<GuanqianTab>(this.gameObject, "GuanqiaTab");
        m_RoleAndStoryTab = UnityHelper.AddComponent<RoleAndStoryTab>(this.gameObject, "RoleAndStoryTab");

        RegisterBtnHandler("CloseBtn", (p) =>
         {
             CloseUI();
         });
    }

    void OnClickMenu(int index)
    {
        Debug.Log("你点到的索引：" + index);
    }

    public override void Display()
    {
        base.Display();
        // Paired with the PauseGame(false, true) call in Hiding.
        GameRoot.Instance.PauseGame(true, true);
    }

    public override void Hiding()
    {
        base.Hiding();
        GameRoot.Instance.PauseGame(false, true);
    }
}
