/*
 * Popup that shows text passed to SetText and pauses the game while it is displayed, resuming the
 * game when Hiding runs.
 */
using UnityEngine;
using UIFrame;
using TMPro;

public class ReadMeUI : BaseUIForm
{
    TextMeshProUGUI m_TextMeshPro;

    void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;

        m_TextMeshPro = UnityHelper.GetComponent<TextMeshProUGUI>(gameObject, "Txt");

        RegisterBtnHandler("CloseBtn", (p) => { CloseUI(); });
    }

    public void SetText(string txt)
    {
        m_TextMeshPro.text = txt;
    }

    private void OnDestroy()
    {
        m_TextMeshPro = null;
    }

    public override void Display()
    {
        base.Display();
        GameRoot.Instance.PauseGame(true);
    }

    public override void Hiding()
    {
        base.Hiding();
        GameRoot.Instance.PauseGame(false);
    }
}
