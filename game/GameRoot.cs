/*
 * Boots the game and keeps it alive across scene loads. Awake sets screen options, logging and the
 * upload manager, starts a repeating Tick that drives TimerHeap, shows the loading UI and runs
 * UpdateResource. That coroutine initializes Addressables and downloads any missing content, then
 * calls LoadOK. LoadOK starts the XML config load, and LoadXmlFinish finishes setup and enters
 * scene 0 through ScenesManager. Pausing is handled two ways: OnApplicationPause freezes timers,
 * music and time scale, while PauseGame notifies each BaseObject in the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using XmlModel;

public class GameRoot : MonoBehaviour
{
    public static GameRoot Instance;

    private ScenesManager m_ScenesManager;

    /// <summary>
    /// Set by Initializer just before this component is added, so the log line in Awake already
    /// reflects it.
    /// </summary>
    public static bool ProductionMode = true;

    private bool m_IsPause = false;

    public bool IsPause { get { return m_IsPause; } set { m_IsPause = value; } }

    public ScenesManager ScenesManager { get { return m_ScenesManager; } }

    public bool m_IsAddLevelGold = false;
	
	void Awake()
	{
		SystemInit();
        PLog.Init();
		Debug.Log("Game Start .... " + (ProductionMode ? "True" : "False"));

		//设置Instance指向自己（GameRoot的实例）
		Instance = this;

        //设置切换场景时不销毁
        DontDestroyOnLoad(gameObject);


        // InfoUpLoadMgr is added to this persistent object, so it survives scene changes along
        // with GameRoot.
        InfoUpLoadMgr infoUpLoadMgr = gameObject.AddComponent<InfoUpLoadMgr>();
        infoUpLoadMgr.Init();
        infoUpLoadMgr.Online();

        RegisterLogUpload();


        // Calls Tick after 1 second and then every 0.02 seconds; TimerHeap is ticked from here.
        InvokeRepeating("Tick", 1, 0.02f);

        //加载UI
        UIFrame.UIManager.GetInstance().ShowUIForm(UIDefine.LoadingUI);

        // Everything after the resource download, including entering the first scene, waits on
        // this coroutine's callback.
        StartCoroutine(UpdateResource(() => {


            LoadOK();
        }));

    }

    private IEnumerator UpdateResource(Action action)
    {
        PlayerPrefs.DeleteKey("AddressablesRuntimeDataPath");
        var init = Addressables.InitializeAsync();
        long downSize;
        while (!init.IsDone)
        {
            // Initialization progress is shown halved, filling the bar from 0 to 0.5.
            UtilLoadingUIProcess.SetLoadingStatus(init.PercentComplete/2, "资源加载...");
            yield return null;
        }

        // Keys from every loaded locator are gathered so that the size check and the download
        // cover all addressable content in one request.
        var locators = Addressables.ResourceLocators;
        List<object> keys = new List<object>();
        foreach (var loc in locators)
        {
            foreach (var key in loc.Keys)
            {
                keys.Add(key);
            }
        }
        // With no keys there is nothing to size or download, so setup continues straight away.
        if (keys.Count==0)
        {
            action.Invoke();
            yield break;
        }
        var handle = Addressables.GetDownloadSizeAsync((IList<object>)keys);
        yield return handle;
        downSize = handle.Result;
        Addressables.Release(handle);
        // Integer division gives whole megabytes, so anything under 1 MB logs 0; for example,
        // 3,000,000 bytes logs 2.
        Debug.Log("待下载资源: " + (downSize/1024/1024));
        if (downSize > 0)
        {
            // Union mode fetches the dependencies of all keys together, and the last argument
            // releases the handle automatically when it finishes.
            var downloadHandle = Addressables.DownloadDependenciesAsync((IList<object>)keys, Addressables.MergeMode.Union, true);
            while (!downloadHandle.IsDone)
            {
                // Download progress uses the same 0 to 0.5 range as initialization; the bar
                // reaches 1 only in LoadConfigResourceComplete.
                UtilLoadingUIProcess.SetLoadingStatus(downloadHandle.PercentComplete/2, "资源加载...");
                yield return null;
            }
            Debug.Log("下载完毕!");
            action.Invoke();
        }
        else
        {
            action.Invoke();
        }
    }

    /// <summary>
    /// The listener is registered and ScenesManager added before the XML load starts, so a load that
    /// finishes at once still reaches LoadXmlFinish, which needs ScenesManager.
    /// </summary>
    private void LoadOK()
    {
        m_ScenesManager = this.gameObject.AddComponent<ScenesManager>();

        //先加载config配置
        EventDispatcher.AddEventListener(ResourceEvent.LoadXmlFinish, LoadXmlFinish);
        XmlDataManager.Instance.loadXmlConfigList();
    }

    /// <summary>
    /// xml 配置文件加载完成
    /// </summary>
    void LoadXmlFinish()
    {
        // Removed first so this setup runs only once even if the event is raised again.
        EventDispatcher.RemoveEventListener(ResourceEvent.LoadXmlFinish, LoadXmlFinish);
        // Language data is initialized before scene 0 is entered in LoadConfigResourceComplete.
        LanguageMgr.Instance.Init();

        LoadConfigResourceComplete();

        // These managers start after ChangeScene(0) has been called; OrnamentManager begins its
        // asynchronous ornament load here.
        PlayerRecordManager.Instance.Init();
        gameObject.AddComponent<BackgroundMusicPlayer>().Init();
        gameObject.AddComponent<TipsManager>();
        gameObject.AddComponent<OrnamentManager>().Init();
        gameObject.AddComponent<HoterBox>();
        TipsManager.Instance.AddTips("ok!!!!!");
    }

    void RegisterLogUpload()
    {
        RuntimePlatform pf = Application.platform;
        // Error capture is hooked up only on Android and iOS builds.
        if (pf == RuntimePlatform.Android || pf == RuntimePlatform.IPhonePlayer)
        {
            Application.logMessageReceived += LogCallback;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void SystemInit()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// 资源加载完成,进入主漫游场景
    /// </summary>
    private void LoadConfigResourceComplete()
    {
        // ScenesManager was added in LoadOK before the XML load began, so it exists by the time
        // the finish event arrives.
        m_ScenesManager.Init();
        UtilLoadingUIProcess.SetLoadingStatus(1, "资源加载完成");
        PLog.Debug("游戏初始化ok!");
        m_ScenesManager.ChangeScene(0);
    }

    void Tick()
    {
        TimerHeap.Tick();
    }

    /// <summary>
    /// Unlike OnPause, this leaves Time.timeScale and IsPause unchanged. It closes the log file,
    /// optionally pauses TimerHeap, and calls OnPauseGame or OnUnPauseGame on each BaseObject
    /// found. Passing pauseTimerHeap as false lets timers keep running while the objects are
    /// paused.
    /// </summary>
    public void PauseGame(bool pause, bool pauseTimerHeap = true)
    {
        LogTxtManager.Instance.Close();
        if (pauseTimerHeap)
        {
            TimerHeap.Pause(pause);
        }
        System.Diagnostics.Stopwatch st = new System.Diagnostics.Stopwatch();
        st.Start();
        // FindObjectsOfType searches every loaded object, so the search and the notification loop
        // are timed separately and logged.
        UnityEngine.Object[] found = FindObjectsOfType(typeof(BaseObject));
        st.Stop();
        Debug.Log(string.Format("游戏暂停，查找使用时间 {0} ms", st.ElapsedMilliseconds));
        PLog.Debug("游戏暂停,组件数量: {0}", found.Length);
        st.Reset();
        st.Start();
        if (pause)
        {
            for(int i=0;i<found.Length;i++)
            {
                ((BaseObject)found[i]).OnPauseGame();
            }
        }
        else
        {
            for (int i = 0; i < found.Length; i++)
            {
                ((BaseObject)found[i]).OnUnPauseGame();
            }
        }
        st.Stop();
        if (IsPause)
        {
            Debug.Log(string.Format("游戏暂停, 使用时间 {0} ms", st.ElapsedMilliseconds));
        }
        else
        {
            Debug.Log(string.Format("游戏暂停, 取消暂停使用时间 {0} ms", st.ElapsedMilliseconds));
        }
    }

    /// <summary>
    /// Driven by application pause and resume. Pausing stops TimerHeap and the music, sets IsPause
    /// and freezes Time.timeScale at 0; resuming restores all four.
    /// </summary>
    void OnPause(bool pause)
    {
        BackgroundMusicPlayer musicPlayer = BackgroundMusicPlayer.Instance;
        TimerHeap.Pause(pause);
        if (pause)
        {
            PLog.Debug("暂停游戏");
            // BackgroundMusicPlayer is added only after the XML load, so it can be missing early
            // in startup; Unity's bool check on the object covers that case.
            if (musicPlayer)
                musicPlayer.Stop();
            m_IsPause = true;
            Time.timeScale = 0;
        }
        else
        {
            PLog.Debug("继续游戏");
            if (musicPlayer)
                musicPlayer.Play();
            m_IsPause = false;
            Time.timeScale = 1;
        }
    }

    void OnApplicationPause(bool pause)
    {
        PLog.Debug("OnApplicationPause {0}", pause);
        OnPause(pause);
    }

    public void LeaveGame()
    {
        CloseGame();
        // The log file is closed before quitting.
        Application.Quit();
    }

    void CloseGame()
    {
        LogTxtManager.Instance.Close();
    }

    void LogCallback(string condition, string stackTrace, LogType type)
    {
        // Only errors and exceptions are written to LogTxtManager; warnings and plain logs are
        // ignored.
        switch (type)
        {
            case LogType.Error:
            case LogType.Exception:
                LogTxtManager.Instance.AddLog(condition);
                break;
            default:
                break;
        }
    }
}
