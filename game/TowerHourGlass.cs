/*
 * Runs a tower's cooldown button and lets the player drag an HourGlassTowerEff out of it while the
 * cooldown is idle. A press on the "Font" image subscribes SelectScreenPosition to the shared
 * LeanFingerDown until release. That finger-down loads the effect prefab, spawns it here, selects
 * it with the finger and hands it the selectable and this object. SetCD starts the fill, Update
 * advances it, and ClearCD ends it at full; Init must run first.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UIFrame;
using UnityEngine.UI;
using UnityEngine.ResourceManagement.AsyncOperations;
using Lean.Touch;
public class TowerHourGlass : BaseObject
{
    private Image m_CDImage;

    private float m_CDTimeSpeed;
    private bool m_CDisAct;

    private LeanFingerDown m_FingerDown;
    private LeanSelectable m_Selectable;
    private LeanSelect m_LeanSelect;
    LineRenderer m_LineRenderer;

    public void Init()
    {
        m_CDImage = UnityHelper.GetComponent<Image>(gameObject, "Font");

        m_CDTimeSpeed = 0f;
        m_CDisAct = false;

        m_FingerDown = SceneRoot.Instance.LeanFingerDown;
        m_LeanSelect = SceneRoot.Instance.LeanFingerDown.gameObject.GetComponent<LeanSelect>();
        BtnBindEvent();
        // Starts idle with a full image, so the first drag is allowed.
        ClearCD();

        // Setup our Line Renderer
        m_LineRenderer = gameObject.AddComponent<LineRenderer>();
        EventDispatcher.AddEventListener<Transform>(TowerEvent.TowerDestory, OnTowerDestory);
        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
        string resName = "Cloudtowertakesoldier";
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
        // TowerDestory reaches every listener; only the effect whose parent is the destroyed tower
        // forwards TowerEffDestory with itself.
        if (tower == transform.parent)
        {
            EventDispatcher.TriggerEvent(TowerEvent.TowerEffDestory, gameObject);
        }
    }

    public void SetCD(float cdTime)
    {
        // Fill per second: a cdTime of 4 gives 0.25, so the image goes from empty to full in 4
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
            // Once the fill reaches 1, or if the speed is 0, this frame calls ClearCD; while
            // m_IsPause is set, nothing advances.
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
            // Lets the following finger-down count even though it starts over the UI image.
            m_FingerDown.IgnoreStartedOverGui = false;
            m_FingerDown.OnDown.AddListener(SelectScreenPosition);
        };
        EventTriggerListener.Get(m_CDImage.gameObject).onUp = delegate (GameObject p)
        {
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
        Addressables.LoadAssetAsync<GameObject>("HourGlassTowerEff").Completed += (handle) =>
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
                go.AddComponent<HourGlassTowerEff>().SetSelectable(m_Selectable, this);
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
