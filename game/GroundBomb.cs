/*
 * Bomb that falls until it hits an object with a Ground component, then, after more than 5 seconds
 * on that ground, kills every enemy SceneRoleManager lists for it, plays an explosion effect and
 * destroys itself 1700 timer units later. State moves DROP, GROUND, BLAST; Update only counts time
 * in GROUND, so Blast runs once.
 */
using UnityEngine;

public class GroundBomb : BaseObject
{
    enum BombState
    {
        DROP,
        GROUND,
        BLAST
    }
    float m_BlastTimer;
    SpriteRenderer m_SpriteRenderer;
    GameObject m_Ground;
    Rigidbody2D m_Rigidbody2D;
    private uint m_TimerID;
    BombState m_BombState;

    void Start()
    {
        m_TimerID = 0;
        m_BlastTimer = 0;
        m_BombState = BombState.DROP;
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        m_Ground = null;
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
    }

    void OnDestroy()
    {
        // Cancels the pending self-destroy timer so it cannot fire on a destroyed object.
        if (m_TimerID != 0)
        {
            TimerHeap.DelTimer(m_TimerID);
        }
        m_SpriteRenderer = null;
        m_Ground = null;
        m_Rigidbody2D = null;
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Later ground contacts still update m_Ground and the sorting order, whatever the state.
        if (collision.gameObject.GetComponent<Ground>())
        {
            if (m_BombState == BombState.DROP)
            {
                m_BombState = BombState.GROUND;
            }
            m_Ground = collision.gameObject;
            m_SpriteRenderer.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(collision.gameObject, EntryLayerType.SYSOBJ);
        }
    }
    void Update()
    {
        if (m_BombState == BombState.GROUND)
        {
            m_BlastTimer += Time.deltaTime;
            if (m_BlastTimer > 5f)
            {
                Blast();
            }
        }
    }

    void Blast()
    {
        m_BombState = BombState.BLAST;
        // Clears any position freeze and keeps only rotation frozen.
        m_Rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        var enemys = SceneRoleManager.Instance.GetEnemyListByGround(m_Ground);
        foreach (var enemy in enemys)
        {
            var enemyBehaviour = enemy.GetComponent<EnemyBehaviour>();
            if (enemyBehaviour)
            {
                enemyBehaviour.OnDie(null, null);
                enemy.OnDie(null, null);
            }
        }


        VFXPool.GetObjectPool("SmallExplosion", vfxPool =>
        {
            if (vfxPool != null)
            {
                // Alpha 0 hides the bomb sprite while the explosion effect plays.
                m_SpriteRenderer.color = new Color(255, 255,255,0);
                vfxPool.Trigger(transform.position, 0, 1.62f, false, new Vector3(0, 0,0), transform, m_Ground);
            }
            else
            {
                PLog.Error(gameObject, "获取GreenBloodSplatDirectional2D效果 资源失败");
            }
        });

        m_TimerID = TimerHeap.AddTimer(1700, 0, (go) =>
        {
            Destroy(go);
        }, gameObject);
    }
}
