/*
 * Battle HUD that shows camp HP, gold, the wave counter, and a fill image for kills toward a bomb.
 * It also has a wave button with a cooldown fill. Awake registers message handlers before
 * SystemHpUILogic.Init, which binds battle data to methods that send these messages. SetCD starts
 * a countdown: each unpaused frame Update raises the button image's fill toward 1, and then
 * ClearCD ends it. Pressing the wave button while waves remain starts the next wave at once and
 * clears the cooldown.
 */
using XmlModel; 
using UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class SystemHpUI : BaseUIForm
{
    private Text m_Gold;
    private Text m_Hp;
    private Text m_Wave;
    private Image m_KillEnemyBombImage;

    private Button m_WaveBtn;
    private Image m_WaveCD;
    private float m_CDTimeSpeed;
    private bool m_CDisAct;


    private void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.Fixed;
        m_Gold = UnityHelper.GetComponent<Text>(gameObject, "MoneyTxt");
        m_Hp = UnityHelper.GetComponent<Text>(gameObject, "HpTxt");
        m_Wave = UnityHelper.GetComponent<Text>(gameObject, "MonsterInfoTxt");
        // The cooldown fill and the button are on the same "WaveBtn" object, so the fill is drawn
        // on the button image.
        m_WaveCD = UnityHelper.GetComponent<Image>(gameObject, "WaveBtn");
        m_WaveBtn = UnityHelper.GetComponent<Button>(gameObject, "WaveBtn");
        m_KillEnemyBombImage = UnityHelper.GetComponent<Image>(gameObject, "KillEnemyForBomb");

        m_CDTimeSpeed = 0;
        m_CDisAct = false;
        m_WaveBtn.interactable = true;

        ReceiveMessage(UICmd.Game, UIParam.CampHp, (p) => {
            SetHp((int)p);
        });

        ReceiveMessage(UICmd.Game, UIParam.CampGold, (p) => {
            SetGold((int)p);
        });

        ReceiveMessage(UICmd.Game, UIParam.MonsterWave, (p) => {
            m_Wave.text = p.ToString();
            // A new wave disables the button. The WaveCD message enables it again while some waves
            // have not yet started.
            m_WaveBtn.interactable = false;
        });

        ReceiveMessage(UICmd.Game, UIParam.WaveCD, (p) => {
            if (!SceneRoot.Instance.AllWaveMonsterHasStart())
            {
                m_WaveBtn.interactable = true;
                SetCD(SceneRoot.Instance.GetWaveInterval());
            }
        });

        RegisterBtnHandler("WaveBtn", (p) => {
            if (!SceneRoot.Instance.AllWaveMonsterHasStart())
            {
                SceneRoot.Instance.WaveMonstersImmediately();
                m_WaveBtn.interactable = false;
                ClearCD();
            }
        });

        RegisterBtnHandler("PauseBtn", (p) => {
            OpenUI(UIDefine.PauseUI);
        });

        ReceiveMessage(UIMsg.SystemHp.Cmd, UIMsg.SystemHp.KillEnemyForBomb, (p) => {
 
            // The payload is the float ratio sent by SystemHpUILogic, kill count divided by the
            // configured counter.
            m_KillEnemyBombImage.fillAmount = (float)p;
        });

        // Runs after the handlers above are registered, so the messages sent from the bound
        // methods reach this form.
        SystemHpUILogic.Instance.Init();

        SetCD(SceneRoot.Instance.GetFirstWaveTime());

    }
    #region UIFormBehaviour
    public override void ReDisplay()
    {
        base.ReDisplay();
        SystemHpUILogic.Instance.Init();
        // Resets the same cooldown state as Awake before starting the first-wave countdown again.
        m_CDTimeSpeed = 0;
        m_CDisAct = false;
        m_WaveBtn.interactable = true;
        SetCD(SceneRoot.Instance.GetFirstWaveTime());
    }
    public override void Hiding()
    {
        base.Hiding();

        SystemHpUILogic.Instance.Release();
    }
    #endregion

    public void SetHp(int hp)
    {
        m_Hp.text = hp.ToString();
    }

    public void SetGold(int gold)
    {
        m_Gold.text = gold.ToString();
    }

    public void SetCD(float cdTime)
    {
        // The fill gains m_CDTimeSpeed per second. For a cdTime of 5, the speed is 0.2, and the
        // fill reaches 1 after about 5 seconds of unpaused frames. A cdTime of 0 gives positive
        // infinity in float division.
        m_CDTimeSpeed = 1 / cdTime;
        m_WaveCD.fillAmount = 0;
        m_CDisAct = true;
    }


    // Update is called once per frame
    void Update()
    {
        // m_IsPause comes from the base form; while it is set, the countdown stops where it is.
        if (m_IsPause)
        {
            return;
        }

        if(m_CDisAct)
        {
            // The else branch also runs when the speed is 0, which ends the countdown at once.
            if (m_WaveCD.fillAmount < 1 && m_CDTimeSpeed != 0)
            {
                m_WaveCD.fillAmount += m_CDTimeSpeed*Time.deltaTime;
            }
            else
            {
                ClearCD();
            }
   
        }
    }

    public void ClearCD()
    {
        m_CDisAct = false;
        // Ending the countdown leaves the fill full, not empty.
        m_WaveCD.fillAmount = 1;
    }

}
