/*
 * Drives one combat level from the moment its scene finishes loading. Init reads the level's
 * configs, finds the main city, and sets up soldiers, ground, layers, spawners, the destination
 * judge, battle data, minimap lines, camera and touch input. It also publishes the root through
 * Instance. StartWaveMonsters then runs the wave loop: a timer fires OneWaveMonsters, which
 * schedules each spawner on its own staggered timer and bumps WaveCounter. Each WaveLastMonster
 * event queues the next wave until BoCi waves have started. Every pending timer ID goes into
 * m_WaveTimerIDList so StopMonsterWave and OnLeaveScene can cancel them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using Lean.Touch;
using XmlModel;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class SceneRoot :MonoBehaviour
{
    /// <summary>
    /// Set by Init and cleared in OnDestroy, so Instance is null before the level is initialised
    /// and after it is destroyed.
    /// </summary>
    static SceneRoot s_SceneRoot;
    public static SceneRoot Instance
    {
        get
        {
            return s_SceneRoot;
        }
    }
    /// <summary>
    /// 战斗数据类
    /// </summary>
    BattleData m_BattleData;
    /// <summary>
    /// 出生器数据
    /// </summary>
    List<EnemySpawner> m_EnemySpawner;
    /// <summary>
    /// IDs of wave-start and per-spawner timers that may still be pending. StopMonsterWave cancels
    /// each one and empties the list.
    /// </summary>
    List<uint> m_WaveTimerIDList; 
    /// <summary>
    /// ID of the latest wave-start timer, overwritten by every BeginWaveTimer call.
    /// </summary>
    uint m_BoCiTimer;
    /// <summary>
    /// Handle to the spawner effect prefab load, kept so OnDestroy can release it.
    /// </summary>
    AsyncOperationHandle<GameObject> m_SpawnerEffHandle;
    
    
    /// <summary>
    /// Real time since startup, captured at the end of Init.
    /// </summary>
    float m_IntoTimer;

    LevelConfig m_LevelConfig;

    LevelDataConfig m_LevelDataConfig;

    MinMapLine m_MinMapLine;

    LeanFingerDown m_LeanFingerDown;
    public LeanFingerDown LeanFingerDown
    {
        get
        {
            return m_LeanFingerDown;
        }
    }

    public LevelDataConfig LevelDataConfig
    {
        get
        {
            return m_LevelDataConfig;
        }
    }

    public float SceneBaseY
    {
        get
        {
            return m_SceneBaseY;
        }
        set
        {
            m_SceneBaseY = value;
        }
    }

    float m_SceneBaseY;

    #region 角色模块数据
    public BattleData BattleData
    {
        get
        {
            return m_BattleData;
        }
        set
        {
            m_BattleData = value;
        }
    }

    MainCity m_MainCity;

    public SoldierManager SoldierManager
    {
        get
        {
            return m_SoldierManager;
        }
        set
        {
            m_SoldierManager = value;
        }
    }
    #endregion
    public LevelConfig LevelConfig
    {
        get
        {
            return m_LevelConfig;
        }
    }

    public float IntoTimer
    {
        get
        {
            return m_IntoTimer;
        }
    }

    private SoldierManager m_SoldierManager;
    

    public void Init()
    {
        // Order matters here. The level configs must be read before the spawner, destination judge
        // and minimap steps that use them, and the timer list must exist before any wave timer is
        // added.
        s_SceneRoot = this;

        m_LevelConfig = GameRoot.Instance.ScenesManager.CurrentScene;

        m_LevelDataConfig = XmlDataManager.Instance.GetLevelDataConfig(m_LevelConfig.ID);

        GameObject maincity = GameObject.FindGameObjectWithTag(ProjectDefine.TAG_MAINCITY);
        if (maincity)
        {
            m_MainCity = maincity.GetComponent<MainCity>();
        }

       	m_SoldierManager = new SoldierManager();
       	m_SoldierManager.Init();

       	// GroundManager and EntryLayerManager are attached here, before the spawner effect load
       	// whose callback uses both of their Instance properties.
       	this.gameObject.AddComponent<GroundManager>().Init();
        GroundManager.Instance.CreateOrnames();

        
       	this.gameObject.AddComponent<EntryLayerManager>().Init();

        m_WaveTimerIDList = new List<uint>();
        InitSpawner();
        InitDestinationJudge();
        m_BattleData = new BattleData();
        m_BattleData.Init();

        InitMinMap();
        InitCamera();

        InitLean();
		m_BoCiTimer = 0;
        m_IntoTimer = Time.realtimeSinceStartup;
    }

    private void InitCamera()
    {
        // Zoom limits are applied only when the main camera has a LeanCameraZoom. Without it, the
        // camera is neither zoomed nor moved to the main city.
        LeanCameraZoom leanCameraZoom = Camera.main.GetComponent<LeanCameraZoom>();
        if (leanCameraZoom != null)
        {
            LevelConfig levelConfig = GameRoot.Instance.ScenesManager.CurrentScene;
			if (levelConfig != null)
            {
                leanCameraZoom.Zoom = levelConfig.LevelCameraConfig.Zoom;
                leanCameraZoom.ZoomMax = levelConfig.LevelCameraConfig.ZoomMax;
                leanCameraZoom.ZoomMin = levelConfig.LevelCameraConfig.ZoomMin;
            }

            // The move to the main city waits 1000 ms. The this != null check uses Unity's
            // destroyed-object comparison, so the callback does nothing if the scene root is gone
            // by then.
            TimerHeap.AddTimer(1000, 0, () =>
            {
                if (this != null)
                {
                    InitCameraPosition();
                }
            });
        }
    }

    private void InitCameraPosition()
    {
        // The target takes the main city's x and y and keeps the camera's own z. When a background
        // is tagged, CameraMoveAdjust then adjusts it using the background sprite's bounds.
        Vector3 camDest = new Vector3(m_MainCity.transform.position.x, m_MainCity.transform.position.y, Camera.main.transform.position.z);
        GameObject bg_map = GameObject.FindGameObjectWithTag(ProjectDefine.MAP_BACKIMAGE_TAG);
        //矫正摄像机的位置
        if (bg_map != null)
        {
            camDest = CameraMoveAdjust.ViewMoveAdjust(camDest, bg_map.transform.position, bg_map.GetComponent<SpriteRenderer>().bounds.size);
        }

        // The AutoMoveCamera is added for this one move and removed by the callback passed to
        // SetMoveDest.
        AutoMoveCamera autoMoveCam = Camera.main.gameObject.AddComponent<AutoMoveCamera>();
        if (autoMoveCam != null)
        {
            autoMoveCam.SetMoveDest(camDest, () =>
            {
                Destroy(autoMoveCam);
            });
        }
    }

    private void OnDestroy()
    {
        s_SceneRoot = null;
        m_SoldierManager = null;
        m_BattleData = null;
        m_EnemySpawner = null;
        m_WaveTimerIDList = null;
        // The handle is valid only once CreateSpanwerEff has started the load.
        if (m_SpawnerEffHandle.IsValid()) {
            Addressables.Release(m_SpawnerEffHandle);
        }
    }

    private void InitMinMap() 
    {
        // GameObject.Find matches by name among active objects. Without a MinMap object, no
        // minimap lines are drawn.
        GameObject goMinMap = GameObject.Find("MinMap");
        if (null != goMinMap)
        {
            m_MinMapLine = goMinMap.AddComponent<MinMapLine>();
            m_MinMapLine.Init();
        }
        else
        {
            PLog.Debug("未找场景 {0} 到MinMap对象", m_LevelConfig.Name);
        }
    }

    private void InitLean()
    {
        // Looks up LeanFingerDown on the child node with the configured name. A null result is
        // logged and exposed as null through LeanFingerDown.
        m_LeanFingerDown = UIFrame.UnityHelper.GetComponent<LeanFingerDown>(this.gameObject, ProjectDefine.LEAN_SELECT_NODE_NAME);
        if (m_LeanFingerDown == null)
        {
            PLog.Error("未找到场景Lean节点 {0}", ProjectDefine.LEAN_SELECT_NODE_NAME);
        }
    }

    /// <summary>
    /// 出生点的数据
    /// </summary>
    Dictionary<int, int> LoadLevelMonsterList()
    {
        // Builds an ID-to-count map. A monster ID listed twice makes Dictionary.Add throw.
        Dictionary<int, int> monsterList = new Dictionary<int, int>();
        foreach (LevelMonsterConfig monsterConfig in m_LevelDataConfig.MonsterConfigList) {
            monsterList.Add(monsterConfig.ID, monsterConfig.Num);
        }
        return monsterList;
    }

    /// <summary>
    /// 解析初始化出生器
    /// </summary>
    ///
    void InitSpawner()
    {
        m_EnemySpawner = new List<EnemySpawner>();
        int posIndex = 0;
        LoadLevelMonsterList();

        // Spawner positions are handed out in turn through posIndex and wrap around. With 3
        // positions and 5 monster entries, the spawners get positions 0, 1, 2, 0, 1, and a last
        // monster would take position 2.
        foreach (LevelMonsterConfig monsterConfig in m_LevelDataConfig.MonsterConfigList) {
            posIndex = CreateSpawner(monsterConfig.ID, monsterConfig.Num, posIndex, true, 
            monsterConfig.IsCountTimer, monsterConfig.SpawnerInterval);
        }
        

        // A nonzero LastMonster adds one more spawner for a single monster, with useFn false,
        // counted timing and an interval of 1.
        if (m_LevelDataConfig.LastMonster != 0) {
            CreateSpawner(m_LevelDataConfig.LastMonster, 1, posIndex, false, true, 1);
        }
        // 新增需求：需求要求每个出生点生成一个常驻的粒子，用于表示出生点的位置
        CreateSpanwerEff();
    }

    private void CreateSpanwerEff()
    {
        List<Vector3> spawnerPosList = new List<Vector3>();
        foreach (SpwanerConfig config in m_LevelConfig.SpwanerConfigList) {
            Vector3 pos = StringUtil.ParseVector3FromString(config.Position);
            // Several spawner configs may share a position. Duplicates are collapsed so each spot
            // gets one effect.
            if (spawnerPosList.IndexOf(pos) == -1) {
                spawnerPosList.Add(pos);
            }
        }
        m_SpawnerEffHandle = Addressables.LoadAssetAsync<GameObject>("PoisonGas");
        m_SpawnerEffHandle.Completed += (handle) => 
        {
            GameObject prefab = handle.Result;
            // Both the prefab and the root are checked with Unity's object truthiness. Nothing is
            // spawned if the load produced no prefab or the scene root was destroyed meanwhile.
            if (prefab && this)
            {
                foreach (Vector3 vec in spawnerPosList)
                {
                    GameObject effect = GameObject.Instantiate(prefab);
                    Vector3 groundPos = default(Vector3);
                    // The effect sits 0.2 above the ground hit and uses the lowest ground sorting
                    // layer. When no ground intersects, the instance stays where Instantiate
                    // placed it.
                    if (GroundManager.Instance.GetGroundIntersection(vec, ref groundPos))
                    {
                        effect.transform.position = groundPos + Vector3.up * 0.2f;
                        UnityUtil.UpdateParticleSortingLayer(effect.GetComponent<ParticleSystem>(), EntryLayerManager.Instance.LowestGround);
                    }
                }
            }
        };
    }

    /// <summary>
    /// 创建生产者
    /// </summary>
    int CreateSpawner(int roleID, int fnStart, int posIndex, bool useFn, bool isCountTimer, uint spawnerInterval)
    {
        // Returns the position index for the next spawner. A missing role config logs an error and
        // returns posIndex unchanged, so the next entry takes the same position.
        RoleDataConfig config = XmlDataManager.Instance.GetRoleDataConfig(roleID);
        if (config != null) {
            GameObject spawnerObject = new GameObject(config.Name);
            //依次取位置
            SpwanerConfig cfg = m_LevelConfig.SpwanerConfigList[posIndex];
            spawnerObject.transform.position = StringUtil.ParseVector3FromString(cfg.Position);
            posIndex++;

            // Wraps back to the first position after the last one.
            if (posIndex == m_LevelConfig.SpwanerConfigList.Count) {
                posIndex = 0;
            }

            EnemySpawner spawner = spawnerObject.AddComponent<EnemySpawner>();
            spawner.Init(cfg, config, fnStart, useFn, isCountTimer);
            spawner.SpawnDelay = spawnerInterval;
            m_EnemySpawner.Add(spawner);
        } else {
            PLog.Error(this.gameObject, "查找 {0} 游戏物体失败，无法生成怪物", ProjectDefine.SPAWNER_ROOT_NAME);
        }
        return posIndex;
    }
    public void StopMonsterWave()
    {
        // Cancels every recorded timer, including the per-spawner spawn timers of a wave already
        // started, then empties the list.
        foreach (uint timerID in m_WaveTimerIDList) 
        {
            PLog.Debug("终止怪物产出定时器：{0}", timerID);
            TimerHeap.DelTimer(timerID);
        }
        m_WaveTimerIDList.Clear();
    }
    /// <summary>
    /// Returned in seconds. StartWaveMonsters multiplies it by 1000, so a FirstWaveBeginTime of 5
    /// gives a 7000 ms delay.
    /// </summary>
    public uint GetFirstWaveTime() {
        //第一波时间，是关卡配置时间再加上2秒
        return 2 + m_LevelConfig.MonsterWaveConfig.FirstWaveBeginTime;
    }

    public int GetWaveInterval() {
        return m_LevelConfig.MonsterWaveConfig.Interval;
    }

    /// <summary>
    /// Handles WaveLastMonster by queueing the next wave after Interval seconds (10 gives 10000
    /// ms), unless all BoCi waves have started.
    /// </summary>
    private void OnWaveLastMonster()
    {
        PLog.Debug("波 ， 收到OnWaveLastMonster {0}", m_BattleData.WaveCounter);
        if (!AllWaveMonsterHasStart()) {
            BeginWaveTimer((uint)(GetWaveInterval() * 1000));
        }
    }

    /// <summary>
    /// 新的波数产生逻辑
    /// </summary>
    public void StartWaveMonsters() {
        // The listener is added even without a wave config, but only a wave config starts the
        // first timer.
        EventDispatcher.AddEventListener(MonsterEvent.WaveLastMonster, OnWaveLastMonster);
        if (m_LevelConfig.MonsterWaveConfig != null) {
            BeginWaveTimer(GetFirstWaveTime() * 1000);
        }
    }
    private void BeginWaveTimer(uint delay) 
    {
        PLog.Debug("波 BeginWaveTimer: {0}", m_BattleData.WaveCounter);
        // Every wave-start timer also goes into m_WaveTimerIDList so StopMonsterWave can cancel
        // it.
        m_BoCiTimer = TimerHeap.AddTimer(delay, 0, () =>
        {
            OneWaveMonsters();
        });
        m_WaveTimerIDList.Add(m_BoCiTimer);
    }

    /// <summary>
    /// 立刻产生怪物
    /// </summary>
    public void WaveMonstersImmediately() {
        // Spawner timers and pending wave timers are cleared first, so no queued wave or spawn
        // runs on top of this immediate one.
        foreach (EnemySpawner spawner in m_EnemySpawner) {
            spawner.ClearTimer();
        }

        StopMonsterWave();
        OneWaveMonsters();
    }

    /// <summary>
    /// 产生一波怪物
    /// </summary>
    public void OneWaveMonsters() {
        //发送Wave消息
        UIFrame.MessageCenter.SendMessage(UICmd.Game, UIParam.MonsterWave, m_BattleData.WaveCounter + 1);
        //波中波次时间
        uint waveSpawnerDelay = 0;
        EnemySpawner oneSpawner = null;
        
        //最后出来的怪物时间
        int i = 0;
        // Spawner delays stack. Each spawner after the first waits 3 s more than the one before,
        // plus that previous spawner's SpwanNum × SpawnDelay when it counts time. With A (counts
        // time, 4 monsters, delay 2), B (does not count) and C, the delays are 0, 11 and 14 s.
        foreach (EnemySpawner spawner in m_EnemySpawner) {
            
            i = i + 1;
            //重置波数的出生数量
            spawner.ResetWaveSpawnerNum(m_BattleData.WaveCounter);

            //是否需要累加波中波的时间
            if (null != oneSpawner && oneSpawner.IsCountTimer) {
                waveSpawnerDelay += (uint)(oneSpawner.SpwanNum * oneSpawner.SpawnDelay);
            }

            //波中波次产生波怪物数据
            uint timer = TimerHeap.AddTimer<bool>(waveSpawnerDelay * 1000, 0, (isLastSpawner) =>
            {
                if (this != null)
                {
                    RoleDataConfig rdc = null;
                    int roleID = spawner.RoleID;
                    // WaveCounter is read when the timer fires, after the increment below, so
                    // it is already the number of the wave being sent.
                    if (m_LevelDataConfig.MonsterEnhanceWave != 0 && m_BattleData.WaveCounter >= m_LevelDataConfig.MonsterEnhanceWave)
                    {
                        // From wave MonsterEnhanceWave onward the role ID is offset. With an
                        // enhance wave of 5 and an add of 100, role 10 spawns as role 110 from the
                        // fifth wave on.
                        roleID += m_LevelDataConfig.MonsterEnhanceRoleIDAdd;
                    }
                    rdc = XmlDataManager.Instance.GetRoleDataConfig(roleID);
                    spawner.OneWaveMonsters(rdc, isLastSpawner);
                    PLog.Debug("当前第 {0} 波， 怪物ID为 {1}", m_BattleData.WaveCounter, rdc.ID);
                }
            }, i == m_EnemySpawner.Count);
            

            // Recorded so StopMonsterWave and OnLeaveScene can cancel spawns that have not fired
            // yet.
            m_WaveTimerIDList.Add(timer);
            waveSpawnerDelay += 3;
            oneSpawner = spawner;
        }
        
        m_BattleData.WaveCounter++;

        PLog.Debug("第 {0} 波， 总波数 {1}", m_BattleData.WaveCounter, m_LevelDataConfig.BoCi);

        // Once WaveCounter reaches BoCi, the wave-start timer is deleted and OnWaveLastMonster
        // stops queueing waves.
        if (AllWaveMonsterHasStart()) {
            PLog.Debug("总计 {0} 波， 已发完", m_BattleData.WaveCounter);
            TimerHeap.DelTimer(m_BoCiTimer);
        }
        
    }


    public void OnLeaveScene() {
        // The listener is removed first so no further wave is queued during teardown. Towers,
        // soldiers and roles are then told to leave before spawners and layers are cleared.
        EventDispatcher.RemoveEventListener(MonsterEvent.WaveLastMonster, OnWaveLastMonster);
        StopMonsterWave();
        //通知Tower离开场景
        TowerManager.Instance.OnLeaveScene();
        m_SoldierManager.OnLeaveScene();
        //通知怪物离开场景
        SceneRoleManager.Instance.OnLeaveScene();
                
        m_EnemySpawner.Clear();

        EntryLayerManager.Instance.Clear();
    }

    public bool AllWaveMonsterHasStart() {
        // Without a wave config this always returns false.
        if (m_LevelConfig.MonsterWaveConfig == null) {
            return false;
        }

        // WaveCounter counts waves already sent. With BoCi 3, this becomes true right after the
        // third OneWaveMonsters.
        if (m_BattleData.WaveCounter >= m_LevelDataConfig.BoCi) {
            return true;
        }
        return false;
    }


    public void SetGold(int gold) 
    {
        // Ignored before Init creates the battle data and after OnDestroy clears it.
        if (m_BattleData != null) {
            m_BattleData.Gold = gold; 
        }
    }
#region 关卡结局判定
    private void InitDestinationJudge()
    {
        GameObject mainCity = GameObject.FindGameObjectWithTag(ProjectDefine.TAG_MAINCITY);
        if (mainCity != null)
        {
            // The DestinationJudgeManager is taken from the tagged main city and given the level's
            // destination judge config.
            DestinationJudgeManager destinationJudgeManager = mainCity.GetComponent<DestinationJudgeManager>();
            destinationJudgeManager.CreateDestinationJudge(m_LevelConfig.DestinationJudge);
        }
        else
        {
            PLog.Error("获取场景 {0} - {1} DestinationJudgeManager 游戏对象失败", m_LevelConfig.ID, m_LevelConfig.Name);
        }
    }
#endregion
}
