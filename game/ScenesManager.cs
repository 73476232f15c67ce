/*
 * Switches between the levels listed in the XML config and sets each one up once its scene has
 * loaded. The level IDs are copied into an ordered list, and m_CurrentSceneIndex points into it,
 * starting at -1 before any scene. ChangeScene checks the target config, tears down the current
 * level, moves the index and starts a coroutine that loads the addressable scene while reporting
 * progress. When loading succeeds, IntoScene starts the music and opens the start menu for scene
 * 0, or initialises the level's SceneRoot and UI otherwise, then runs the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using XmlModel;

public class ScenesManager : MonoBehaviour
{
    private List<int> m_SceneConfigList;
    

    private int m_CurrentSceneIndex;

    private AsyncOperationHandle<AudioClip> m_MusicHandle;

    public void Init() 
    {
        m_SceneConfigList = new List<int>();
        List<int> levelConfigList = XmlModel.XmlDataManager.Instance.GetLevelConfigList();
        if (null != levelConfigList) {
            foreach (int levelConfig in levelConfigList)
            {
                m_SceneConfigList.Add(levelConfig);
            }
        } else {
            PLog.Error("初始化SceneConfigManager获取levelConfigList失败");
        }
        // -1 marks that no scene has been entered yet. CurrentScene and CurrentSceneID index the
        // list with it and throw until a scene is set.
        m_CurrentSceneIndex = -1;
    }

    public void ChangeScene(int sceneID, System.Action action = null) 
    {
        LevelConfig levelConfig = XmlModel.XmlDataManager.Instance.GetLevelConfig(sceneID);
        if (null != levelConfig)
        {
            //离开场景
            LeaveScene();
            //替换为新场景，加载场景
            SetCurrentSceneIndex(sceneID);
            StartCoroutine(LoadSceneBefore(levelConfig, action));
        }
        else
        {
            PLog.Error("地图配置中没有{0}的配置", sceneID);
            TipsManager.Instance.AddTips(LanguageMgr.Instance.Get("tip", 3, "", "", ""));
        }
    }

    private System.Collections.IEnumerator LoadSceneBefore(LevelConfig levelConfig, System.Action action = null)
    {
        PLog.Trace("开始加载场景 {0} {1} 所在ab包", levelConfig.ID, levelConfig.Name);
        // The scene replaces all loaded scenes (Single mode), activates on load and is queued with
        // priority 100.
        AsyncOperationHandle<SceneInstance> handle = Addressables.LoadSceneAsync(levelConfig.Scene, LoadSceneMode.Single, true, 100);
        while (true)
        {
            if (handle.Status == AsyncOperationStatus.Failed)
            {
                // On failure the coroutine just stops: OnSceneLoaded never runs and no final
                // progress is sent.
                yield break;
            }
            // Progress is reported on a 0 to 100 scale.
            UIFrame.MessageCenter.SendMessage(UICmd.Game, UIParam.ChangeSceneLoadingProcess, handle.PercentComplete * 100);
            // One frame is yielded before checking the load, so progress is sent at least once.
            yield return null;
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                OnSceneLoaded(handle, action);
                yield break;
            }

        }
    }

    private void OnSceneLoaded(AsyncOperationHandle<SceneInstance> handle, System.Action action = null)
    {
        // The loop can end without a final progress update, so 100 is sent explicitly before the
        // scene is set up.
        UIFrame.MessageCenter.SendMessage(UICmd.Game, UIParam.ChangeSceneLoadingProcess, 100);
        IntoScene(action);
        UtilLoadingUIProcess.SetLoadingStatus(1, "ok");

    }

    /// <summary>
    /// 离开场景
    /// 根据场景标识做相应资源释放
    /// </summary>
    private void LeaveScene() 
    {			
		// Nothing is torn down on the very first change, while the index is still -1.
		if (m_CurrentSceneIndex != -1) 
        {
            UIFrame.UIManager.GetInstance().ShowUIForm(UIDefine.ChangeSceneLoadingUI, false);
            // Only list positions after the first get the SceneRoot teardown.
            if (m_CurrentSceneIndex > 0) 
            {
                SceneRoot sceneRoot = FindObjectOfType<SceneRoot>();
                if (null != sceneRoot) 
                {
                    sceneRoot.OnLeaveScene();
                }
            }
        }
    }

    public int CurrentSceneID() {
        // Throws while the index is -1.
        return m_SceneConfigList[m_CurrentSceneIndex];
    }

    /// <summary>
    /// 进入场景，绘制场景载入的游戏状态
    /// </summary>
    private void IntoScene(System.Action action = null) 
    {
        int sceneID = m_SceneConfigList[m_CurrentSceneIndex];
        PLog.Debug("加载场景 {0} 到内存完成!", sceneID);

        // LoadAudio reads CurrentScene, so the index must already point at this scene.
        LoadAudio();

        // Scene ID 0 is the start menu and the target of GoHome; every other ID is set up as a
        // combat level.
        if (sceneID == 0)
        {
            UIFrame.UIManager.GetInstance().ShowUIForm(UIDefine.StartMenuUI, false);
        }
        else
        {
            SceneRoot sceneRoot = Object.FindObjectOfType<SceneRoot>();
            if (null != sceneRoot)
            {
                // Init must precede StartWaveMonsters, which reads the level config and battle
                // data that Init sets.
                sceneRoot.Init();
                sceneRoot.StartWaveMonsters();
            }

            // The read-me text is shown from the minimap UI's open callback, once that form
            // exists.
            UIFrame.UIManager.GetInstance().ShowUIForm(UIDefine.MinMapUI, true, (form) =>
            {
                ShowReadMe(sceneID);
            });

            UIFrame.UIManager.GetInstance().ShowUIForm(UIDefine.TowerListUI, false);
            UIFrame.UIManager.GetInstance().ShowUIForm(UIDefine.SystemHpUI, false);

			// 中高级
			if (sceneID == 2)
			{
				// On scene ID 2, the guide video key is checked 3000 ms after entry, and the video
				// is shown only when the player record asks for it to play again.
				TimerHeap.AddTimer(3000, 0, () => {
                    PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
                    string key = "Anchertowerhighlevel";
                    if (record.IsPlayVideoAgain(key))
                    {
                        UIFrame.UIManager.GetInstance().ShowUIForm(UIDefine.GuideVideoUI, false, (form) =>
                        {
                            form.UpdateData(key);
                        });
                    }
				});
			}
            // A reward ad is requested only when none is loaded.
            if (!PangleAdManager.Instance.ExpressRewardAdIsLoad())
            {
                PangleAdManager.Instance.LoadExpressRewardAd("YOUR_REWARD_AD_SLOT_ID");
            }

            InfoUpLoadMgr.Instance.IntoLevel(sceneID);
        }
        // The caller's callback runs last, after the scene has been set up.
        if (null != action)
            action();
    }

    /// <summary>
    /// 加载音频
    /// </summary>
    private void LoadAudio() {
        AsyncOperationHandle<AudioClip> handler = Addressables.LoadAssetAsync<AudioClip>(CurrentScene.GameMusic);
        handler.Completed += (handle) =>
        {
            // Failed loads are ignored, leaving the previous music and handle in place.
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                BackgroundMusicPlayer.Instance.ChangeMusic(handle.Result);
                // The clip it replaces is no longer played, so its load is released.
                if (m_MusicHandle.IsValid())
                    Addressables.Release(m_MusicHandle);
                m_MusicHandle = handle;
                BackgroundMusicPlayer.Instance.Unmute();
                BackgroundMusicPlayer.Instance.Play();
            }
        };
    }

    /// <summary>
    /// 展现前文本
    /// </summary>
    /// <param name="sceneID"></param>
    public void ShowReadMe(int sceneID) {
        string content = XmlModel.XmlDataManager.Instance.GetGameWikiPassConfig(sceneID);
        // Nothing opens when the scene has no wiki text.
        if (content != null) {
            UIFrame.UIManager.GetInstance().ShowUIForm(UIDefine.TopTextLoopUI, false, (form) =>
            {
                form.UpdateData(content);
            });
        }
    }

    /// <summary>
    /// 设置当前场景索引
    /// </summary>
    /// <param name="sceneID"></param>
    void SetCurrentSceneIndex(int sceneID) 
    {
        int index = 0;
        foreach (int lc in m_SceneConfigList)
        {
            // The first match wins. If the ID is absent, the index is left unchanged.
            if (lc == sceneID)
            {
                m_CurrentSceneIndex = index;
                return;
            }
            index++;
        }
    }

    public LevelConfig Next() 
    {
        // At the last entry the index stays put and the same level is returned again. With 5
        // levels and the index at 4, Next returns the config at position 4.
        if (m_CurrentSceneIndex + 1 < m_SceneConfigList.Count) {
            m_CurrentSceneIndex += 1;
        }
        return XmlModel.XmlDataManager.Instance.GetLevelConfig(m_SceneConfigList[m_CurrentSceneIndex]);
    }

    public LevelConfig CurrentScene {
        get {
            // Looked up from the XML data on every access rather than cached.
            return XmlModel.XmlDataManager.Instance.GetLevelConfig(m_SceneConfigList[m_CurrentSceneIndex]);
        }
    }

    /// <summary>
    /// 回到母基地
    /// </summary>
    public void GoHome(System.Action action = null) 
    {
        // Scene ID 0 is the home scene, handled by the start-menu branch of IntoScene.
        ChangeScene(0, action);
    }
}
