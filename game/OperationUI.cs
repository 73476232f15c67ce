/*
 * UIDefine holds the names of UI forms used when they are opened, such as OptionSetUI and PauseUI.
 * TowerListUI is a fixed form whose buttons start tower placement. Awake collects the buttons
 * tagged BuildTowerBtn and maps each button name to a drag prefab name and a TowerType. It shows
 * only the towers in the current player record. It loads the drag prefabs by Addressables label
 * and makes the visible buttons interactable when that load completes. Pressing a button checks
 * the player's gold, creates the matching drag object at the button's position, and listens for
 * finger-down until release. On finger-down the drag object gets a LeanSelectable and a
 * TowerForBuildMove. It also forwards bomb and hot-box messages to a BombPanel.
 */
using Lean.Touch;
using System;
using System.Collections;
using System.Collections.Generic;
using UIFrame;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using XmlModel;

public static class UIDefine
{
    public static readonly string BuildTowerUI = "BuildTowerUI";
    public static readonly string LeaveGameUI = "LeaveGameUI";
    public static readonly string LevelUpTowerUI = "LevelUpTowerUI";
    public static readonly string LogUI = "LogUI";
    public static readonly string MenuUI = "MenuUI";
    public static readonly string LevelPassUI = "LevelPassUI";
    public static readonly string PauseUI= "PauseUI";
    public static readonly string SystemHpUI = "SystemHpUI";
    public static readonly string LoadingUI = "LoadingUI";
    public static readonly string StartMenuUI = "StartMenuUI";
    public static readonly string LevelRecordUI = "LevelRecordUI";
    public static readonly string OptionSetUI = "OptionSetUI";
    public static readonly string ChangeSceneLoadingUI = "ChangeSceneLoadingUI";
    public static readonly string MinMapUI = "MinMapUI";
    public static readonly string GuideTxtUI = "GuideTxtUI";
    public static readonly string ConfirmUI = "ConfirmUI";
    public static readonly string TowerListUI = "TowerListUI";
    public static readonly string HeroUI = "HeroUI";
    public static readonly string ReadMeUI = "ReadMeUI";
    public static readonly string GameWikiUI = "GameWikiUI";
    public static readonly string PropertyUpgradeUI = "PropertyUpgradeUI";
    public static readonly string TopTextLoopUI = "TopTextLoopUI";
    public static readonly string GuideVideoUI = "GuideVideoUI";
    public static readonly string BombUI = "BombUI";
    public static readonly string TeachUI = "TeachUI";
    public static readonly string TitleUI = "TitleUI";

}

/// <summary>
/// 放塔界面显示在放 所以是非弹出界面
/// </summary>
public class TowerListUI : UIFrame.BaseUIForm
{
    Camera m_UICamera;
    LeanSelectable m_Selectable;
    LeanFingerDown m_FingerDown;
    LeanSelect m_LeanSelect;

    GameObject m_TowerSpriteObj;

    //按钮名称和拖拽物体的配置
    Dictionary<string, string> m_BtnName2TowerBuildConfig;

    /// <summary>
    /// Has the same button-name keys as m_BtnName2TowerBuildConfig; both maps are read with the
    /// pressed button's name.
    /// </summary>
    Dictionary<string, TowerType> m_TowerBuilid2TowerConfig;
    TowerType m_CurrentTowerType;

    #region  AssetReferenceT加载
    public AssetLabelReference m_BuildTowerMoveResLabel;
    /// <summary>
    /// Filled in the completion callback of the label load in Awake; BtnBindEvent searches it by
    /// prefab name.
    /// </summary>
    public IList<GameObject> m_BuildTowerMoveRes;
    #endregion  

    List<Button> m_TowerBtnList;

    BombPanel m_BombPanel;
    private void Awake()
    {
        // Fixed form type; see the summary comment above the class.
        CurrentUIType.UIForms_Type = UIFormType.Fixed;
        #region 初始化上层数据
        m_UICamera = GameObject.FindGameObjectWithTag("_TagUICamera").GetComponent<Camera>();
        m_FingerDown = SceneRoot.Instance.LeanFingerDown;
        m_LeanSelect = SceneRoot.Instance.LeanFingerDown.gameObject.GetComponent<LeanSelect>();
        #region 塔物体和拖动物体对应关系
        m_BtnName2TowerBuildConfig = new Dictionary<string, string>();
        m_TowerBtnList = new List<Button>();
        // Searches the whole scene by tag. Objects without a Button are skipped, and the buttons
        // kept here are the ones made interactable once the assets finish loading.
        foreach (var btn in GameObject.FindGameObjectsWithTag("BuildTowerBtn"))
        {
            var button = btn.GetComponent<Button>();
            if (button != null)
            {
                m_TowerBtnList.Add(button);
            }
        }

        // Keys must equal the button GameObject names, because BindAllBtnEvent and UpdateBtnState
        // find buttons by these names and onDown looks them up with p.name.
        m_BtnName2TowerBuildConfig["SoldierTowerBtn"] = "SoldierTowerForBuildMove";
        m_BtnName2TowerBuildConfig["ArrowTowerBtn"] = "ArrowTowerForBuildMove";
        m_BtnName2TowerBuildConfig["SpringTowerBtn"] = "SpringTowerForBuildMove";
        m_BtnName2TowerBuildConfig["HourGlassTowerBtn"] = "HourGlassTowerForBuildMove";
        m_BtnName2TowerBuildConfig["TurretTowerBtn"] = "TurretTowerForBuildMove";

        m_TowerBuilid2TowerConfig = new Dictionary<string, TowerType>();
        m_TowerBuilid2TowerConfig["SoldierTowerBtn"] = TowerType.TOWER_SOLDIER;
        m_TowerBuilid2TowerConfig["ArrowTowerBtn"] = TowerType.TOWER_ARROW;
        m_TowerBuilid2TowerConfig["SpringTowerBtn"] = TowerType.TOWER_SPRING;
        // HourGlassTowerBtn maps to TowerType.TOWER_CLOUD.
        m_TowerBuilid2TowerConfig["HourGlassTowerBtn"] = TowerType.TOWER_CLOUD;
        m_TowerBuilid2TowerConfig["TurretTowerBtn"] = TowerType.TOWER_TURRET;
        #endregion
        #endregion

        // Both calls loop over m_BtnName2TowerBuildConfig, so they must come after the maps are
        // filled.
        BindAllBtnEvent();
        UpdateBtnState();

        //Label方式加载
        Addressables.LoadAssetsAsync<GameObject>(m_BuildTowerMoveResLabel,null).Completed += (handle) =>
        {
            m_BuildTowerMoveRes = handle.Result;

            // Only active buttons become interactable, so towers hidden by UpdateBtnState stay
            // hidden.
            foreach (var btn in m_TowerBtnList)
            {
                if (btn.gameObject.activeSelf)
                {
                    btn.interactable = true;
                }
            }
        };
        m_BombPanel = UnityHelper.AddComponent<BombPanel>(gameObject, "BombPanel");

        // AddNewBomb is registered only here. HotBoxPop and HotBoxPush are registered again in
        // ReDisplay because Hiding removes them.
        ReceiveMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.AddNewBomb, OnAddNewBomb);
        ReceiveMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPop, OnHotBoxPop);
        ReceiveMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPush, OnHotBoxPush);

        // Same three calls, in the same order, as in ReDisplay.
        m_BombPanel.LoadBombList();
        HoterBox.Instance.Load();
        m_BombPanel.Init();
    }

    #region UIFormBehaviour
    public override void ReDisplay()
    {
        base.ReDisplay();

        UpdateBtnState();
        // Read again from SceneRoot on every redisplay instead of keeping the reference taken in
        // Awake.
        m_FingerDown = SceneRoot.Instance.LeanFingerDown;
        m_LeanSelect = SceneRoot.Instance.LeanFingerDown.gameObject.GetComponent<LeanSelect>();

        ReceiveMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPop, OnHotBoxPop);
        ReceiveMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPush, OnHotBoxPush);
        m_BombPanel.LoadBombList();
        HoterBox.Instance.Load();
        m_BombPanel.Init();
    }
    public override void Hiding()
    {
        base.Hiding();
        // Saves HoterBox, which ReDisplay loads again. The AddNewBomb listener is not removed
        // here.
        HoterBox.Instance.Save();
        MessageCenter.RemoveMsgListener(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPop, OnHotBoxPop);
        MessageCenter.RemoveMsgListener(UIMsg.TowerList.Cmd, UIMsg.TowerList.HotBoxPush, OnHotBoxPush);
    }
    #endregion

    /// <summary>
    /// 一键绑定所有建塔Btn
    /// </summary>
    void BindAllBtnEvent()
    {
        foreach (var config in m_BtnName2TowerBuildConfig)
        {
            // A name from the map that has no matching object under this form is skipped.
            var btn = UnityHelper.FindGameObjectByName(gameObject, config.Key);
            if(btn!=null)
                BtnBindEvent(btn);
        }
    }


    void UpdateBtnState()
    {
        foreach (var config in m_BtnName2TowerBuildConfig)
        {
            var btn = UnityHelper.FindGameObjectByName(gameObject, config.Key);
            if(btn!=null)
            {
                PlayerRecord record =PlayerRecordManager.Instance.GetCurrentRecord();

                var type = m_TowerBuilid2TowerConfig[config.Key];
                // IndexOf returns -1 when the tower type's int value is missing from
                // TowerOpenList. For example, a list without (int)TowerType.TOWER_SPRING hides
                // SpringTowerBtn.
                if (-1 == record.TowerOpenList.IndexOf((int)type))
                {
                    btn.gameObject.SetActive(false);
                }
                else
                {
                    btn.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 检测建塔金币是否足够
    /// </summary>
    /// <returns></returns>
    bool CheckBuildTowerGoldIsEnough(TowerType towerType)
    {
        int towerID = TowerBase.GetTowerIDByType(towerType);

        TowerDataConfig towerConfig = XmlDataManager.Instance.GetTowerDataConfig(towerID);
        // When the config is missing, the press ends after an error log, with no tip and no drag
        // object.
        if (towerConfig == null)
        {
            PLog.Error(gameObject, "获取塔 {0}-{1}配置失败",towerID, 1);
            return false;
        }

        bool isGoldEnough;
        // Equal amounts are enough: Gold 100 against Cost 100 gives true. The tip below is shown
        // only when the gold is short.
        isGoldEnough = SceneRoot.Instance.BattleData.Gold >= towerConfig.Cost;

        if (!isGoldEnough)
        {
            TipsManager.Instance.AddTips(Vector2.zero, LanguageMgr.Instance.Get(DefineParam.E_LANGUAGE_CSV.tip,(int)DefineParam.E_TIP_LANGUAGE.建筑不足,towerConfig.Cost.ToString()));
        }

        return isGoldEnough;
    }

    void BtnBindEvent(Transform btn)
    {
        //PointerDown事件监听
        EventTriggerListener.Get(btn.gameObject).onDown = (p) => {
            Debug.Log("Btn: " + p.name);
            // p is the pressed button's GameObject, and its name is the key into both
            // dictionaries.
            if (!CheckBuildTowerGoldIsEnough(m_TowerBuilid2TowerConfig[p.name]))
            {
                return;
            }

            // Added on press and removed on release, so SelectScreenPosition runs only for
            // finger-down events while a tower button is held.
            m_FingerDown.OnDown.AddListener(SelectScreenPosition);

            // The first loaded prefab whose name equals the configured drag name is used. If no
            // name matches, nothing is created.
            foreach (var item in m_BuildTowerMoveRes)
            {
                if (item.name == m_BtnName2TowerBuildConfig[p.name])
                {
                    OnLoadTowerBuildRes(item, p);
                    break;
                }
            }
        };
        //UGUI按下之后弹起
        EventTriggerListener.Get(btn.gameObject).onUp = (p) => {
            m_FingerDown.OnDown.RemoveListener(SelectScreenPosition);
        };
    }

    void OnLoadTowerBuildRes(GameObject prefab,GameObject btn)
    {
        if (prefab)
        {
            Debug.Log("m_TowerBuilid2TowerConfig: " + btn.name);
            // Stored so that SelectScreenPosition can pass this tower type to TowerForBuildMove.
            m_CurrentTowerType = m_TowerBuilid2TowerConfig[btn.name];

            // 将主摄像头中的屏幕空间位置转换为 UI 摄像头中的屏幕空间位置
            var screenPoint = RectTransformUtility.WorldToScreenPoint(m_UICamera, btn.transform.position);
            // 将 UI 摄像头中的屏幕空间位置转换为主摄像头的世界空间位置 
            Vector3 _worldPos = Camera.main.ScreenToWorldPoint(screenPoint);
            // The z value is forced to 0 so the drag object lies on the z = 0 plane, whatever
            // depth ScreenToWorldPoint produced.
            _worldPos.z = 0;


            PLog.Debug("screenPos: {0},{1}, worldPos: {2},{3}", screenPoint.x, screenPoint.y, _worldPos.x, _worldPos.y);

            //允许画布外设置
            m_FingerDown.IgnoreStartedOverGui = false;

            m_TowerSpriteObj = GameObject.Instantiate(prefab, _worldPos, Quaternion.identity);
            // Vector2 converts to Vector3 with z set to 0, so the scale becomes (2.6, 2.6, 0).
            m_TowerSpriteObj.transform.localScale = Vector2.one * 2.6f;

        }
    }

    public void SelectScreenPosition(LeanFinger finger)
    {
        // Acts only after OnLoadTowerBuildRes has created a drag object.
        if (m_TowerSpriteObj != null)
        {
            // IsSelected is set and the selectable is passed to LeanSelect with this finger so the
            // object follows it. DeselectOnUp drops the selection when the finger lifts.
            m_Selectable = m_TowerSpriteObj.AddComponent<LeanSelectable>();
            m_Selectable.IsSelected = true;
            m_Selectable.DeselectOnUp = true;
            Debug.Log("SelectScreenPosition: add TowerForBuildMove " + m_TowerSpriteObj.name);
            m_LeanSelect.Select(finger, m_Selectable);
            // TowerForBuildMove receives the tower type stored at press time and the same
            // selectable.
            var buildMove = m_TowerSpriteObj.AddComponent<TowerForBuildMove>();
            buildMove.Init(m_CurrentTowerType);
            buildMove.SetSelectable(m_Selectable);
        }
    }

    void UpdateBombPanel(object p)
    {
        m_BombPanel.LoadBombList();
    }

    void OnAddNewBomb(object p)
    {
        m_BombPanel.AddNewBomb();
    }

    void OnHotBoxPop(object p)
    {
        // The message payload must be a Bomb, or the cast throws.
        m_BombPanel.HotBoxPop((Bomb)p);
    }

    void OnHotBoxPush(object p)
    {
        m_BombPanel.PutBombInHotBox((Bomb)p);
    }


    private void OnDestroy()
    {
        m_TowerBtnList = null;
    }
}
