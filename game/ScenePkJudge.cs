/*
 * Ends a level by contact or by clearing. A trigger circle of radius 1 takes HP from BattleData
 * for each NPC that reaches it and removes that role, and the level is lost when HP runs out. The
 * level is passed when a check every two seconds finds no enemies left and all waves started.
 * Stars come from the remaining HP.
 */
using UnityEngine;

public class ScenePkJudge : MonoBehaviour, IDestinationJudge
{
    private CircleCollider2D m_CircleCollider2D;

    private bool m_IsPass;
    private bool m_IsPlaying;

    float timer;

    private void Awake()
    {
        m_CircleCollider2D = gameObject.AddComponent<CircleCollider2D>();
        m_CircleCollider2D.radius = 1;
        m_CircleCollider2D.isTrigger = true;

        m_IsPass = false;
        m_IsPlaying = true;
        timer = 0;
    }

    public void Init(object data)
    {
    }

    public bool IsPass()
    {
        return m_IsPass;
    }

    public bool IsPlaying()
    {
        return m_IsPlaying;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        PLog.Debug(collision.gameObject, "ScenePkJudge OnTriggerEnter2D, tag: {0}", collision.gameObject.tag);
        if (collision.gameObject.tag == ProjectDefine.TAG_NPC)
        {
            EnemyBehaviour enemyBehaviour = collision.gameObject.GetComponent<EnemyBehaviour>();

            int hp = SceneRoot.Instance.BattleData.HP;
            // When the enemy's loss is at least the remaining HP, HP is set to 0 instead of going
            // negative, and the level is lost.
            if (hp <= enemyBehaviour.DestinationControllerLost)
            {
                SceneRoot.Instance.BattleData.HP = 0;
                Lost();
            }
            else
            {
                SceneRoot.Instance.BattleData.HP = hp - enemyBehaviour.DestinationControllerLost;
            }
            SceneRoleManager.Instance.RemoveRole(collision.gameObject.GetComponent<RoleBehaviour>());
            enemyBehaviour.OnLeaveScene();
        }
    }

    private void Update()
    {
        // Uses scaled time, so the check stalls while Time.timeScale is 0.
        timer += Time.deltaTime;
        if (timer >= 2)
        {
            timer = 0;
            if (m_IsPlaying && SceneRoleManager.Instance.GetEnemyList().Count == 0 && SceneRoot.Instance.AllWaveMonsterHasStart())
            {
                Pass();
            }
        }
    }

    void Lost()
    {
        m_IsPlaying = false;
        m_IsPass = false;
    }

    void Pass()
    {
        m_IsPlaying = false;
        m_IsPass = true;
    }

    /// <summary>
    /// Returns 0 unless the level was passed; otherwise 3 at full INIT_CITY_HP, 2 at 10 HP or more,
    /// and 1 below 10.
    /// </summary>
    public int GetPassStarNum()
    {
        if(!m_IsPass)
        {
            return 0;
        }
        BattleData battleData = SceneRoot.Instance.BattleData;
        if(battleData.HP == BattleData.INIT_CITY_HP)
        {
            return 3;
        }
        else if(battleData.HP >= 10)
        {
            return 2;
        }
        return 1;
    }
}
