/*
 * Controls the copy dragged out of the bomb bar: it follows the selecting finger, checks each
 * frame whether it is above a ground collider, and on release either spawns a GroundBomb or
 * cancels. Init pauses the game and SetSelectable disables camera panning; the OnDeselect handler
 * undoes both. The handler reports the result to the bar through ClearBomb when a bomb is placed
 * and ReShowBomb when the drag is cancelled, passing the slot button.
 */
using UnityEngine;
using Lean.Touch;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.AddressableAssets;
/// <summary>
/// 从炸弹栏拖动出来的物体
/// </summary>
public class BombMove : MonoBehaviour
{
    int m_GroundMask;
    SpriteRenderer m_Renderer;
    Color m_OriginalColor;
    LeanSelectable m_Selectable;
    RaycastHit2D[] m_FoundHits = new RaycastHit2D[3];
    GameObject m_Ground;
    GameObject m_LastGround;
    CapsuleCollider2D m_Collider2D;
    LeanFingerDown m_FingerDown;
    LeanCameraMove m_LeanCameraMove;
    Vector3 m_LineBegin;
    Vector3 m_LineEnd;
    Material m_Materail;

    GameObject m_BtnGameObject;

    public void Init(GameObject btnObj)
    {
        m_BtnGameObject = btnObj;
        // Bit mask holding only the ground layer, used by the raycast in CheckGrounded.
        m_GroundMask = 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_GROUND);
        m_Renderer = GetComponent<SpriteRenderer>();
        m_OriginalColor = m_Renderer.color;
        m_Collider2D = GetComponent<CapsuleCollider2D>();

        m_FingerDown = SceneRoot.Instance.LeanFingerDown;
        m_Ground = null;
        m_LeanCameraMove = Camera.main.GetComponent<LeanCameraMove>();
        m_Materail = m_Renderer.material;
        GameRoot.Instance.PauseGame(true, true);
    }

    private void OnDestroy()
    {
        // Removing the deselect listeners keeps the handler added in SetSelectable from running
        // after destruction. Restoring IgnoreStartedOverGui undoes the change made when the drag
        // began.
        if (m_Selectable != null)
        {
            if (m_Selectable.OnDeselect != null)
            {
                m_Selectable.OnDeselect.RemoveAllListeners();
            }
            else
            {
                PLog.Error("BombMove m_Selectable.OnDeselect ==null");
            }
        }
        else
        {
            PLog.Error("BombMove m_Selectable ==null");
        }
        //设置在UI之上
        m_FingerDown.IgnoreStartedOverGui = true;
        m_Materail = null;
    }

    void Update()
    {
        CheckGrounded();

        Vector2 delta = LeanGesture.GetScreenDelta(LeanSelectable.GetFingers(false, false, 0, m_Selectable));

        if (delta != Vector2.zero)
        {
            Translate(delta);
        }
    }

    void CheckGrounded()
    {
        m_LastGround = m_Ground;
        Vector2 center = m_Collider2D.bounds.center;
        // The ray starts at the collider centre and is half its height, so it reaches just the
        // bottom edge. Only the first of up to three hits is used.
        float rayLength = 0.5f * m_Collider2D.bounds.size.y;

        Debug.DrawRay(new Vector2(center.x, center.y), Vector2.down * rayLength, Color.black);

        // Moving straight from ground A to ground B takes two frames: the first calls
        // UnContactGround, which nulls m_Ground; the next sees a null m_LastGround and calls
        // ContactGround.
        if (Physics2D.RaycastNonAlloc(new Vector2(center.x, center.y), Vector2.down, m_FoundHits, rayLength, m_GroundMask) > 0)
        {
            m_Ground = m_FoundHits[0].collider.gameObject;
            //玩家去到了其他地点
            if (m_LastGround && m_Ground && m_LastGround != m_Ground)
            {
                UnContactGround();
            }
            //上次落地的为空，玩家从空中下落，进入地面
            if (!m_LastGround)
            {
                ContactGround();
            }
        }
        else
        {
            if (m_LastGround)
            {
                UnContactGround();
            }
        }
    }

    void ContactGround()
    {
        m_Renderer.color = new Color(m_OriginalColor.r, m_OriginalColor.g, m_OriginalColor.b, 0.5f);
        // The outline is red while over ground, where releasing cancels; UnContactGround switches
        // it back to green.
        m_Materail.SetColor("_OutlineColor", Color.red);
    }

    void UnContactGround()
    {
        m_Ground = null;
        m_Materail.SetColor("_OutlineColor", Color.green);
    }

    void Translate(Vector2 screenDelta)
    {
        Camera camera = LeanTouch.GetCamera(Camera.main, gameObject);
        if (camera != null)
        {
            // Works in screen space so the finger's pixel delta maps directly; the depth in
            // screenPoint.z is kept, so the copy stays on the same world plane.
            Vector3 screenPoint = camera.WorldToScreenPoint(transform.position);
            screenPoint += (Vector3)screenDelta;
            transform.position = camera.ScreenToWorldPoint(screenPoint);
        }
        else
        {
            UnityEngine.Debug.LogError("拖动获取相机失败");
        }
    }

    void CreateBomb()
    {
        //触发创建
        Addressables.LoadAssetAsync<GameObject>("GroundBomb").Completed += (handle) =>
        {
            GameObject bombPrefab = handle.Result;
            if (bombPrefab != null)
            {
                GameObject go = GameObject.Instantiate(bombPrefab, transform.position, Quaternion.identity);
                go.AddComponent<GroundBomb>();
                SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
                sr.sortingLayerID = SortingLayer.NameToID(ProjectDefine.SORTING_LAYER_ROLE);
                sr.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(m_Ground, EntryLayerType.SYSOBJ);
                //回收
                EventDispatcher.TriggerEvent(PkEvent.ClearBomb, m_BtnGameObject);
                GameObject.Destroy(gameObject);
            }
        };
    }

    public void SetSelectable(LeanSelectable lean)
    {
        m_Selectable = lean;
        m_LeanCameraMove.enabled = false;
        m_Selectable.OnDeselect.AddListener(() => 
        {
            GameRoot.Instance.PauseGame(false, true);
            m_LeanCameraMove.enabled = true;
            // Releasing away from ground places a bomb; releasing over ground cancels and gives
            // the button back.
            if (m_Ground == null)
            {
                m_FingerDown.IgnoreStartedOverGui = true;
                CreateBomb();
                return;
            }
            EventDispatcher.TriggerEvent(PkEvent.ReShowBomb, m_BtnGameObject);
            UnityEngine.GameObject.Destroy(gameObject);
        });
    }
}
