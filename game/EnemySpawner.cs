/*
 * Pools Enemy objects of one role and releases them in waves at the spawner's position. Init reads
 * the configs, sizes the pool from MathUtil.Fn2 of the Fn start value and starts loading the
 * prefab. The load callback fills the pool; until it succeeds, IsInitFinish is false and waves are
 * skipped. For each wave, ResetWaveSpawnerNum sets the count and OneWaveMonsters schedules one
 * timer per monster, and ClearTimer and OnDestroy cancel the stored timer IDs.
 */
using System.Collections.Generic;
using DG.Tweening;
using frame8.Logic.Misc.Other.Extensions;
using UIFrame;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using XmlModel;
using Random = UnityEngine.Random;

/// <summary>
/// 怪物出生器：随机控制生怪
/// 有指定生成的场景层级，所以不同层级中生成怪物潮
/// </summary>
public class EnemySpawner : ObjectPool<EnemySpawner, Enemy, Vector2>
{
    /// <summary>
    /// 出生栏位（暂定为一个范围）
    /// </summary>
    private float m_SpawnArea = 1.0f;

    /// <summary>
    /// 出生间隔
    /// </summary>
    private uint m_SpawnDelay;

    /// <summary>
    /// 移除延时
    /// </summary>
    private uint m_RemovalDelay;

    /// <summary>
    /// 配置SpawnXml的Fn值
    /// </summary>
    private int m_FnStart;

    /// <summary>
    /// 一波中的怪物总数量
    /// </summary>
    private int m_SpwanNum;

    /// <summary>
    /// 是否使用配置的fn递增出兵
    /// </summary>
    private bool m_UseFn = false;

    /// <summary>
    /// 计时器的ID，用于生成计时器后将其销毁
    /// </summary>
    protected Coroutine m_SpawnTimerCoroutine;

    /// <summary>
    /// 是否统计Timer
    /// </summary>
    private bool m_IsCountTimer;

    /// <summary>
    /// 当前对应的生怪计时器ID
    /// </summary>
    private uint m_WaveTimerID = 0;
    public uint WaveTimerID
    {
        get { return m_WaveTimerID; }
    }

    public int SpwanNum
    {
        get { return m_SpwanNum; }
    }

    public uint RemovalDelay
    {
        get { return m_RemovalDelay; }
    }

    public bool IsCountTimer
    {
        get { return m_IsCountTimer; }
    }

    private List<uint> m_WaveTimerIDList;

    /// <summary>
    /// 出兵间隔
    /// </summary>
    /// <returns></returns>
    public uint SpawnDelay
    {
        get { return m_SpawnDelay; }
        set { m_SpawnDelay = value; }
    }

    public bool IsInitFinish()
    {
        // True once a successful prefab load has set the prefab.
        return m_PoolObjectPrefab != null;
    }

    public void Init(SpwanerConfig spwanerConfig, RoleDataConfig roleDataConfig, int fnStart, bool isUseFn = true, bool isCountTimer = true)
    {
        m_CreatePoolObjID = 20;

        m_FnStart = fnStart;
        m_UseFn = isUseFn;

        m_SpawnArea = spwanerConfig.SpwanRangeLength;
        // Both delays are fixed at one second here; RemovalDelay becomes the wait in each Enemy's
        // WaitForSeconds.
        m_SpawnDelay = 1;
        m_RemovalDelay = 1;

        //配置赋值
        m_RoleID = roleDataConfig.ID;
        //初始化对象池数量由配置表提供
        initialPoolCount = MathUtil.Fn2(m_FnStart);
        PLog.Debug("0EnemySpawner: 下标：{0} 值：{1}", m_FnStart, initialPoolCount);

        m_PreName = roleDataConfig.Name;

        CharConfig charConfig = XmlDataManager.Instance.GetCharConfig(roleDataConfig.Resource);
        m_CharID = charConfig.ID;

        // The load runs asynchronously, and OnLoadResouceComplete fills the pool when it finishes.
        AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>(charConfig.ResourcName);
        handle.Completed += OnLoadResouceComplete;

        // ClearTimer iterates this list.
        m_WaveTimerIDList = new List<uint>();
        m_IsCountTimer = isCountTimer;
    }

    private AsyncOperationHandle<GameObject> m_EnemyPrefabHandle;

    private void OnLoadResouceComplete(AsyncOperationHandle<GameObject> handle)
    {
        // The handle is kept so OnDestroy can release the asset, or the failed load.
        m_EnemyPrefabHandle = handle;
        // On failure nothing is pooled and the prefab stays unset, so OneWaveMonsters keeps
        // returning early.
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            m_PoolObjectPrefab = m_EnemyPrefabHandle.Result;
            if (m_PoolObjectPrefab == null)
            {
                PLog.Error(gameObject, "初始化获取{0}, {1}  资源失败", m_RoleID, handle.DebugName);
            }

            // Creates initialPoolCount objects up front, before any wave asks for them.
            for (int i = 0; i < initialPoolCount; i++)
            {
                var newPoolObject = CreateNewPoolObject();
                PLog.Debug("初始化EnemyPool：" + newPoolObject.instance.name);
                pool.Add(newPoolObject);
            }
        }
    }

    public void ResetWaveSpawnerNum(int waveCounter)
    {
        // With Fn use on, the index grows with the wave: an Fn start of 3 at wave 2 reads Fn2(5).
        // With it off, every wave reads Fn2(3).
        m_SpwanNum = MathUtil.Fn2(m_UseFn ? m_FnStart + waveCounter : m_FnStart);
        PLog.Debug("ResetWaveSpawnerNum ：m_SpwanNum" + m_SpwanNum);
    }

    //bLastMonsterInWave 是否是该波次中 最后一个进入场景的小怪， 触发  EventDispatcher.TriggerEvent(MonsterEvent.WaveLastMonster); 来播放下一波的倒数
    public void OneWaveMonsters(RoleDataConfig roleDataConfig, bool bLastMonsterInWave)
    {
        //资源未加载完成
        if (!IsInitFinish())
        {
            PLog.Debug(gameObject, "发兵时尚未资源 {0}-{1}尚未加载完成", roleDataConfig.ID, roleDataConfig.Resource);
            return;
        }

        // A spawner with zero monsters still sends the countdown signals when it holds the wave's
        // last monster.
        if (m_SpwanNum > 0)
        {
            ShowAlert();
            for (uint i = 0; i < m_SpwanNum; i++)
            {
                // The delay in milliseconds is i times SpawnDelay seconds: with a delay of 1 and
                // four monsters, the timers fire at 0, 1000, 2000 and 3000. Only the final timer
                // gets the last-monster flag, and only when this spawner holds the wave's last
                // monster.
                var timerID = TimerHeap.AddTimer((i * m_SpawnDelay * 1000), 0, (bool isLastMonster) =>
                {
                    // Unity's overloaded null check skips the spawn once the spawner has been
                    // destroyed.
                    if (this != null)
                    {
                        // Pop passes the spawner's position, without z, to Enemy.WakeUp. The role
                        // ID is then set so that LoadRoleConfig reads this wave's role.
                        EnemyBehaviour enemyBehaviour = Pop(transform.position).m_EnemyBehaviour;
                        enemyBehaviour.Enemy.m_RoleBehaviour.ID = roleDataConfig.ID;
                        enemyBehaviour.LoadRoleConfig();

                        if (isLastMonster)
                        {
                            PLog.Debug("第 {0} 波， 最后一个怪物出发！", SceneRoot.Instance.BattleData.WaveCounter);
                            MessageCenter.SendMessage(UICmd.Game, UIParam.WaveCD, null);
                            EventDispatcher.TriggerEvent(MonsterEvent.WaveLastMonster);
                        }
                    }
                }, bLastMonsterInWave && i == m_SpwanNum - 1);

                // Kept so ClearTimer can cancel spawns that are still pending.
                m_WaveTimerIDList.Add(timerID);
            }
        }
        else if (bLastMonsterInWave)
        {
            MessageCenter.SendMessage(UICmd.Game, UIParam.WaveCD, null);
            EventDispatcher.TriggerEvent(MonsterEvent.WaveLastMonster);
        }
    }

    /// <summary>
    /// 产生怪物时的警报
    /// </summary>
    private void ShowAlert()
    {
        // Each call adds an alert component, and a timer removes one alert after 3000 ms.
        var enemyAlert = gameObject.AddComponent<EnemyAlert>();
        if (enemyAlert)
        {
            enemyAlert.Init();
            TimerHeap.AddTimer(3000, 0, () =>
            {
                if (this != null)
                {
                    var alert = gameObject.GetComponent<EnemyAlert>();
                    if (alert != null)
                    {
                        Destroy(alert);
                    }
                }
            });
        }
    }

    /// <summary>
    /// 重写重置对象池对象
    /// </summary>
    /// <param name="poolObject"></param>
    public override void Push(Enemy poolObject)
    {
        // Marks the object as pooled and puts it to sleep.
        poolObject.inPool = true;
        poolObject.Sleep();
    }

    /// <summary>
    /// Draw the shape of the spawning area
    /// 出兵区域范围显示
    /// </summary>
    void OnDrawGizmosSelected()
    {
        // The box is as wide as the configured spawn range and 0.4 high.
        Gizmos.DrawWireCube(transform.position, new Vector3(m_SpawnArea, 0.4f, 0));
    }

    private void OnDestroy()
    {
        PLog.Debug("EnemySpawner OnDestroy " + m_RoleID);
        if (m_WaveTimerID != 0)
        {
            TimerHeap.DelTimer(m_WaveTimerID);
            m_WaveTimerID = 0;
        }

        //释放对象池
        pool.Clear();
        // The prefab handle is released after the pool list is cleared; it is not valid until the load completes.
        if (m_EnemyPrefabHandle.IsValid())
        {
            Addressables.Release(m_EnemyPrefabHandle);
        }
        // Cancels pending spawn timers; their callbacks also check that the spawner still exists.
        ClearTimer();
    }

    public void ClearTimer()
    {
        foreach (uint waveTimerId in m_WaveTimerIDList)
        {
            TimerHeap.DelTimer(waveTimerId);
        }

        m_WaveTimerIDList.Clear();
    }
}
