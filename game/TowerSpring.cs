/*
 * Handles a tower's cooldown button and drags a SpringTowerEff out of it while the cooldown is
 * idle. A press on the "Font" image adds SelectScreenPosition to the shared LeanFingerDown until
 * release. That finger-down loads the effect prefab asynchronously, spawns it at this object,
 * selects it with the same finger and passes the selectable plus this object to SpringTowerEff.
 * SetCD empties the image, Update fills it at a fixed rate, and ClearCD marks it idle and full;
 * Init must run before any of this.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UIFrame;
using UnityEngine.UI;
using UnityEngine.ResourceManagement.AsyncOperations;
using Lean.Touch;
public class TowerSpring : BaseObject
{
    private Image m_CDImage;

    private float m_CDTimeSpeed;
    private bool m_CDisAct;

    private LeanFingerDown m_FingerDown;
    private LeanSelectable m_Selectable;
    private LeanSelect m_LeanSelect;

    public void Init()
    {
        m_CDImage = UnityHelper.GetComponent<Image>(gameObject, "Font");

        m_CDTimeSpeed = 0f;
        m_CDisAct = false;

        m_FingerDown = SceneRoot.Instance.LeanFingerDown;
        m_LeanSelect = SceneRoot.Instance.LeanFingerDown.gameObject.GetComponent<LeanSelect>();
        BtnBindEvent();
        // The button starts idle and full, so dragging is allowed right away.
        ClearCD();
        EventDispatcher.AddEventListener<Transform>(TowerEvent.TowerDestory, OnTowerDestory);

        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
        string resName = "Springtowerjump";
        if (record.IsPlayVideoAgain(resName))
        {
            UIManager.GetInstance().ShowUIForm(UIDefine.GuideVideoUI, false, (form) =>
            {
                form.UpdateData(resName);
            });
        }
    }
    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<Transform>(TowerEvent.TowerDestory, OnTowerDestory);
        m_CDImage = null;
        m_FingerDown = null;
        m_LeanSelect = null;
    }

    private void OnTowerDestory(Transform tower)
    {
        // Only the effect attached under the destroyed tower answers with TowerEffDestory.
        if (tower == transform.parent)
        {
            EventDispatcher.TriggerEvent(TowerEvent.TowerEffDestory, gameObject);
        }
    }

    public void SetCD(float cdTime)
    {
        // Reciprocal of the duration: a cdTime of 2 gives 0.5 per second, so the fill takes 2
        // seconds.
        m_CDTimeSpeed = 1.0f / cdTime;
        m_CDImage.fillAmount = 0;
        m_CDisAct = true;
    }

    void Update()
    {
        if (m_IsPause)
        {
            return;
        }

        if (m_CDisAct)
        {
            // The fill grows until it reaches 1, and ClearCD then ends the cooldown; a zero speed
            // ends it at once. While paused, the object skips this.
            if (m_CDImage.fillAmount < 1f && m_CDTimeSpeed != 0)
            {
                m_CDImage.fillAmount += m_CDTimeSpeed * Time.deltaTime;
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
        m_CDImage.fillAmount = 1;
        PLog.Debug(gameObject, "m_CDImage fillAmount 1 ");
    }

    private void BtnBindEvent()
    {
        EventTriggerListener.Get(m_CDImage.gameObject).onDown = delegate (GameObject p)
        {
            Debug.Log("Btn: " + p.name);
            m_FingerDown.IgnoreStartedOverGui = false;
            m_FingerDown.OnDown.AddListener(SelectScreenPosition);
        };
        EventTriggerListener.Get(m_CDImage.gameObject).onUp = delegate (GameObject p)
        {
            // Removing the listener on release stops later finger-downs from spawning effects.
            m_FingerDown.OnDown.RemoveListener(SelectScreenPosition);
        };
    }
    public void SelectScreenPosition(LeanFinger finger)
    {
        if (m_CDisAct)
        {
            return;
        }

        //只要有选择了，那么就许克隆出来
        Addressables.LoadAssetAsync<GameObject>("SpringTowerEff").Completed += (handle) =>
        {
            GameObject effObj = handle.Result;
            if (effObj)
            {
                m_FingerDown.IgnoreStartedOverGui = false;
                GameObject go = UnityEngine.GameObject.Instantiate(effObj, gameObject.gameObject.transform.position, Quaternion.identity);
                m_Selectable = go.AddComponent<LeanSelectable>();
                m_Selectable.IsSelected = true;
                m_Selectable.DeselectOnUp = true;
                m_LeanSelect.Select(finger, m_Selectable);
                go.AddComponent<SpringTowerEff>().SetSelectable(m_Selectable, this);
            }
        };
    }

    public void OnSelected()
    {
    }

    public void OnUnSelected()
    {
    }
}
