/*
 * Drives one slot of the bomb bar: it shows the slot's button and countdown and lets the player
 * drag a dry bomb out into the scene. Pressing the button spawns a copy of the drag prefab and
 * subscribes SelectScreenPosition to the shared LeanFingerDown, which attaches LeanSelectable and
 * BombMove to that copy; releasing unsubscribes. BombMove later broadcasts ClearBomb or ReShowBomb
 * with the button, and the slot owning it either drops the bomb from the player record or shows
 * the button again. Init must run before dragging works, and the drag prefab arrives later through
 * SetBombMovePrefab.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFrame;
using Lean.Touch;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.AddressableAssets;

/// <summary>
/// 单个炸弹玩法Panel
/// </summary>
public class BombBoxPanel : MonoBehaviour
{
    private Button m_BombBtn;
    private Text m_TimeTxt;
    private Text m_DebugTxt;
    private Material m_OringalMaterial;

    private float m_LastTimeSecs = 0;
    private float m_Timer = 0;

    private Bomb m_Bomb;
    public Bomb Bomb { get { return m_Bomb; } }

    private Camera m_UICamera;

    private LeanSelectable m_Selectable;
    private LeanFingerDown m_FingerDown;
    private LeanSelect m_LeanSelect;

    private GameObject m_BombMovePrefab;
    private GameObject m_BombMove;

    void Awake()
    {
        m_BombBtn = UnityHelper.GetComponent<Button>(gameObject, "BombImage");
        m_TimeTxt = UnityHelper.GetComponent<Text>(gameObject, "TimeText");
        m_DebugTxt = UnityHelper.GetComponent<Text>(gameObject, "DebugTxt");
        m_OringalMaterial = m_BombBtn.image.material;
        m_LastTimeSecs = 0;
        m_Timer = 0;

        m_BombBtn.gameObject.SetActive(false);
        m_TimeTxt.gameObject.SetActive(false);
        m_DebugTxt.gameObject.SetActive(false);

        HideContext();

        // Drag input and the bomb events are wired only when the current scene ID is above zero;
        // in other scenes the slot stays hidden and does not react.
        if (GameRoot.Instance.ScenesManager.CurrentSceneID() > 0)
        {
            BindEvent();
            EventDispatcher.AddEventListener<GameObject>(PkEvent.ClearBomb, OnClearBomb);
            EventDispatcher.AddEventListener<GameObject>(PkEvent.ReShowBomb, OnReshowBomb);
        }
    }

    private void OnDestroy()
    {
        m_BombBtn = null;
        m_TimeTxt = null;
        m_DebugTxt = null;
        m_OringalMaterial = null;
        m_Bomb = null;
        m_BombMovePrefab = null;
        EventDispatcher.RemoveEventListener<GameObject>(PkEvent.ClearBomb, OnClearBomb);
        EventDispatcher.RemoveEventListener<GameObject>(PkEvent.ReShowBomb, OnReshowBomb);
    }

    public void Init()
    {
        m_UICamera = GameObject.FindGameObjectWithTag("_TagUICamera").GetComponent<Camera>();
        m_FingerDown = SceneRoot.Instance.LeanFingerDown;
        m_LeanSelect = SceneRoot.Instance.LeanFingerDown.gameObject.GetComponent<LeanSelect>();
    }

    private void HideContext()
    {
        m_BombBtn.gameObject.SetActive(false);
        m_TimeTxt.gameObject.SetActive(false);
        m_DebugTxt.gameObject.SetActive(false);
    }

    private void OnClearBomb(GameObject btn)
    {
        // ClearBomb and ReShowBomb are broadcast to every slot, so each one compares the sender's
        // button with its own and ignores the rest.
        if (btn == m_BombBtn.gameObject)
        {
            // The bomb was placed in the scene, so it leaves the player record first; ClearBomb
            // nulls m_Bomb, so this call has to come before it.
            PlayerRecordManager.Instance.GetCurrentRecord().RemoveBomb(m_Bomb);
            ClearBomb();
            m_BombMove = null;
        }
    }

    private void OnReshowBomb(GameObject btn)
    {
        if (btn == m_BombBtn.gameObject)
        {
            m_BombMove = null;
            m_BombBtn.gameObject.SetActive(true);
        }
    }

    public void SetBombMovePrefab(GameObject go)
    {
        m_BombMovePrefab = go;
    }


    /// <summary>
    /// 清除使用了的炸弹
    /// </summary>
    public void ClearBomb()
    {
        m_BombBtn.image.material = m_OringalMaterial;
        m_Bomb = null;
        m_LastTimeSecs = 0;
        m_Timer = 0;

        m_BombBtn.interactable = false;
        HideContext();
    }

    /// <summary>
    /// 更新为新的炸弹
    /// </summary>
    public void SetData(Bomb bomb)
    {
        m_BombBtn.gameObject.SetActive(true);
        m_Bomb = bomb;
        m_Timer = 0;
        // Only a dry bomb is made ready here; for any other bomb the button is shown, but its
        // material, interactable flag and countdown text keep whatever state they had.
        if (m_Bomb.IsDry)
        {
            m_BombBtn.image.material = null;
            m_TimeTxt.gameObject.SetActive(false);
            m_BombBtn.interactable = true;
        }
    }

    private void BindEvent()
    {
        EventTriggerListener.Get(m_BombBtn.gameObject).onDown = delegate (GameObject p)
        {
            // Also guards m_FingerDown, which is only set by Init, and m_BombMovePrefab, which
            // arrives by async load in BombPanel.
            if (!m_Bomb.IsDry || !m_FingerDown || !m_BombMovePrefab)
            {
                return;
            }
            
            m_FingerDown.OnDown.AddListener(SelectScreenPosition);
            // The button's UI position goes to screen space through the UI camera, then into the
            // main camera's world space with z forced to 0, so the drag copy appears at the
            // button.
            Vector2 point = RectTransformUtility.WorldToScreenPoint(m_UICamera, p.transform.position);

            Vector3 worldPos = UnityEngine.Camera.main.ScreenToWorldPoint(point);
            worldPos.z = 0;
            PLog.Debug("screenPos: {0},{1}, worldPos: {2},{3}", point.x, point.y, worldPos.x, worldPos.y);
            // Lets LeanFingerDown report the touch even though it started over the UI button;
            // BombMove sets this back to true when it is destroyed.
            m_FingerDown.IgnoreStartedOverGui = false;

            m_BombMove = GameObject.Instantiate(m_BombMovePrefab, worldPos, Quaternion.identity);
            m_BombMove.transform.localScale = Vector2.one * 2.6f;
        };
        EventTriggerListener.Get(m_BombBtn.gameObject).onUp = delegate (GameObject p)
        {
            m_FingerDown.OnDown.RemoveListener(SelectScreenPosition);
        };
    }
    public void SelectScreenPosition(LeanFinger finger)
    {
        if (m_BombMove != null)
        {
            m_Selectable = m_BombMove.AddComponent<LeanSelectable>();
            if (!m_Selectable)
            {
                return;
            }
            m_Selectable.IsSelected = true;
            m_Selectable.DeselectOnUp = true;
            m_BombBtn.gameObject.SetActive(false);
            // Selecting with the same finger lets BombMove find that finger through
            // LeanSelectable.GetFingers and follow it; with DeselectOnUp, lifting the finger ends
            // the selection.
            m_LeanSelect.Select(finger, m_Selectable);
            BombMove bombMove = m_BombMove.AddComponent<BombMove>();
            bombMove.Init(m_BombBtn.gameObject);
            bombMove.SetSelectable(m_Selectable);
        }
    }
    void Update()
    {
        if (m_Bomb == null)
        {
            return;
        }

        // Only the slot holding HoterBox's current bomb shows remaining time. Once m_Timer passes
        // one second, the text is refreshed on every frame, because only SetData and ClearBomb
        // reset the timer.
        if (m_Bomb == HoterBox.Instance.Bomb)
        {
            m_Timer += Time.deltaTime;
            if (m_Timer >= 1f)
            {
                m_TimeTxt.text = TimeUtil.FormatTime(HoterBox.Instance.GetHotLastTime());
            }
        }
    }

    public void HotBoxPop()
    {
        m_BombBtn.image.material = null;
        m_TimeTxt.gameObject.SetActive(false);
        m_BombBtn.interactable = true;
    }

    public void PutBombInHotBox()
    {
        m_BombBtn.image.material = m_OringalMaterial;
        m_BombBtn.interactable = false;
        m_TimeTxt.text = TimeUtil.FormatTime(HoterBox.Instance.GetHotLastTime());
        m_TimeTxt.gameObject.SetActive(true);
    }
}
