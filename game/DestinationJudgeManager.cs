/*
 * Decides when a level ends and what the player earns for it. CreateDestinationJudge adds an
 * IDestinationJudge component chosen by type name and moves the state from INIT to PALYING. Update
 * then polls that judge every frame. The first time the judge stops playing, Update records
 * medals, stars and unlocked towers on a pass, shows the result UI, stops monster waves, reports
 * the level exit and moves to WAIT_LEAVEL, so this handling runs once. GetAddXunZhangValue works
 * out the medal reward from the stars and from the rewards already recorded for the level.
 */
using UnityEngine;
using DragonBones;
using XmlModel;

public class DestinationJudgeManager : MonoBehaviour
{
    private IDestinationJudge m_DestinationJude;

    private LevelPassState m_LevelPassState;

    private int m_XunzhangNum;

    private UnityArmatureComponent m_Armature;

    private static DestinationJudgeManager m_Instance;

    public static DestinationJudgeManager Instance { get { return m_Instance; } }

    public int XunzhangNum { get { return m_XunzhangNum; } }

    /// <summary>
    /// Only the first instance becomes m_Instance; a later one leaves the existing reference in
    /// place.
    /// </summary>
    private void Awake()
    {
        if(null == m_Instance)
        {
            m_Instance = this;
        }

        m_LevelPassState = LevelPassState.INIT;
        m_Armature = GetComponent<UnityArmatureComponent>();
    }

    private void OnDestroy()
    {
        m_DestinationJude = null;
        m_Armature = null;
    }

    public bool LevelIsEnd()
    {
        return m_LevelPassState == LevelPassState.WAIT_LEAVEL;
    }

    /// <summary>
    /// judgeStr holds a type name and an optional parameter separated by a comma, and only the
    /// first two pieces are used. For example, "ScenePkJudge" gives Init an empty string, and "X,5"
    /// gives it "5".
    /// </summary>
    public void CreateDestinationJudge(string judgeStr)
    {
        string[] strs = judgeStr.Split(',');
        System.Type type = System.Type.GetType(strs[0]);
        Component com = gameObject.AddComponent(type);
        if(com != null)
        {
            PLog.Debug("CreateDestinationJudge AddComponent {0}, 参数:{1}", com.name, judgeStr);
            m_DestinationJude = com as IDestinationJudge;
            m_DestinationJude.Init(strs.Length == 1 ? "" : strs[1]);
            m_LevelPassState = LevelPassState.PALYING;
        }
        else
        {
            PLog.Error("CreateDestinationJudge AddComponent {0} 失败", strs[0]);
        }
    }

    /// <summary>
    /// 观看视频后获得勋章
    /// </summary>
    public void AddXunZhangWatchVideoAd()
    {
        // Adds m_XunzhangNum again, which is the amount granted on the last pass. Before any pass
        // it is 0, so nothing is added. No save is made here.
        PlayerRecordManager.Instance.GetCurrentRecord().Xunzhang += m_XunzhangNum;
    }

    void Update()
    {
        // The judge is dereferenced only in PALYING, and that state is set only after
        // CreateDestinationJudge succeeds, so Update does nothing until a judge exists.
        if (m_LevelPassState == LevelPassState.PALYING && !m_DestinationJude.IsPlaying())
        {
            int curLevel = GameRoot.Instance.ScenesManager.CurrentScene.ID;
            if (m_DestinationJude.IsPass())
            {
                // Computed before PassLevel is called, from the level record as it stands at that
                // point.
                m_XunzhangNum = GetAddXunZhangValue();

                PlayerRecord playerRecord = PlayerRecordManager.Instance.GetCurrentRecord();
                playerRecord.Xunzhang += m_XunzhangNum;
                PlayerRecordManager.Instance.PassLevel(curLevel, GetPassStarNum());
                LevelConfig levelConfig = SceneRoot.Instance.LevelConfig;
                if (levelConfig.OpenTowerType != (int)TowerType.NONE)
                {
                    playerRecord.AddOpenTowerType(levelConfig.OpenTowerType);
                }
                PlayerRecordManager.Instance.SaveData();

                PLog.Debug("通关了: {0}", curLevel);
                UIFrame.UIManager.GetInstance().ShowUIForm(UIDefine.LevelPassUI, false, null);
                // On a pass, the true result is sent from a timer of 500 TimerHeap units; on a
                // failure, the false result is sent from the form's show callback.
                TimerHeap.AddTimer(500, 0, () =>
                {
                    UIFrame.MessageCenter.SendMessage(UICmd.Game, UIParam.LevelResult, true);
                });
            }
            else
            {
                UIFrame.UIManager.GetInstance().ShowUIForm(UIDefine.LevelPassUI, false, (form) =>
                {
                    PLog.Debug("通关失败: {0},通知UI", curLevel);
                    UIFrame.MessageCenter.SendMessage(UICmd.Game, UIParam.LevelResult, false);
                });
            }

            // Leaving PALYING here keeps this block from running again on later frames.
            m_LevelPassState = LevelPassState.WAIT_LEAVEL;

            SceneRoot.Instance.StopMonsterWave();

            // Time spent in the level, cast to int so the fraction is dropped. The stars reported
            // are 0 on a failure.
            float lingquTime = Time.realtimeSinceStartup - SceneRoot.Instance.IntoTimer;
            InfoUpLoadMgr.Instance.LeaveLevel(curLevel, (int)lingquTime, m_DestinationJude.IsPass() ? GetPassStarNum() : 0);
        }
    }

    public int GetPassStarNum()
    {
        return m_DestinationJude.GetPassStarNum();
    }

    /// <summary>
    /// Worked values: with no record, 2 stars gives 4 and 3 stars gives 12. With a record, the
    /// result is 0 if the 3-star reward is already held or the reward for the current star count is
    /// held. Otherwise fewer than 3 stars gives stars × 2, and 3 stars gives 6, plus 2 if star 1 is
    /// unclaimed, plus 4 if star 2 is unclaimed; for example, star 1 held and star 2 not gives 10.
    /// 0 stars always gives 0.
    /// </summary>
    public int GetAddXunZhangValue()
    {
        int value = 0;
        int passStarNum = m_DestinationJude.GetPassStarNum();
        PlayerRecord current = PlayerRecordManager.Instance.GetCurrentRecord();
        int curLevel = GameRoot.Instance.ScenesManager.CurrentScene.ID;
        LevelRecord levelRecord = current.GetLevel(curLevel);
        if(levelRecord != null)
        {
            //已经获得全星勋章
            if (levelRecord.HasGetRewardStar(3))
            {
                return 0;
            }

            if(!levelRecord.HasGetRewardStar(passStarNum))
            {
                if (passStarNum < 3)
                {
                    value = passStarNum * 2;
                }
                else
                {
                    value = 6;
                    if(!levelRecord.HasGetRewardStar(1))
                    {
                        value += 2;
                    }

                    if (!levelRecord.HasGetRewardStar(2))
                    {
                        value += 4;
                    }

                    return value;
                }
            }
        }
        else
        {
            if(passStarNum < 3)
            {
                value = passStarNum * 2;
            }
            else
            {
                value = 12;
            }
        }

        return value;
    }
}
