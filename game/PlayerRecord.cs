/*
 * Defines the XML-serialized save data and the singleton that loads and writes it. A
 * PlayerRecordList holds settings and the player records. PlayerRecordManager.Init must run first:
 * it builds an ID-to-record dictionary and loads playerRecord.xml from the persistent data folder
 * when that file exists. CreateRecord, UseRecord, PassLevel and the PlayerRecord helpers change
 * only memory; SaveData copies the dictionary back into the list and rewrites the whole file, and
 * DelRecord is the only change here that saves by itself. Each record tracks level stars, unlocked
 * towers, property levels, watched guide videos and a capped list of bombs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using XmlModel;

[Serializable]
public class PlayerProperty
{
    /// <summary>
    /// 属性类型
    /// </summary>
    [XmlAttribute("Prop")]
    public int Prop { get; set; }

    [XmlAttribute("Level")]
    public int Level;

    public PlayerProperty()
    {
        // A new property defaults to type 1 at level 1; AddProperty overwrites the type
        // afterwards.
        Prop = 1;
        Level = 1;
    }
}

public class LevelRecord
{
    [XmlElement("RewardStar")]
    public List<int> RewardStar { get; set; }

    [XmlAttribute("Level")]
    public int Level;

    public LevelRecord()
    {
        RewardStar = new List<int>();
        Level = 1;
    }

    /// <summary>
    /// Linear scan; true only when this exact star value was recorded for this level.
    /// </summary>
    public bool HasGetRewardStar(int star)
    {
        foreach (var rewardStar in RewardStar)
        {
            if (rewardStar == star)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Keeps the list free of duplicates, so each star value appears at most once per level.
    /// </summary>
    public void AddRewardStar(int star)
    {
        //如果不存在则添加，如果已经存在则不添加
        if (RewardStar.IndexOf(star) == -1)
        {
            RewardStar.Add(star);
        }
    }
    /// <summary>
    /// Returns the highest recorded star, or 0 when the list is empty; e.g. stars [1, 3, 2] give 3.
    /// </summary>
    public int GetMaxRewardStar()
    {
        int rewardStar = 0;
        foreach (var star in RewardStar)
        {
            if (rewardStar < star)
            {
                rewardStar = star;
            }
        }
        return rewardStar;
    }
    
}
/// <summary>
/// 炸弹
/// </summary>
public class Bomb
{
	[XmlAttribute("SunCureTime")]
	public long SunCureTime;
	[XmlAttribute("IsDry")]
    public bool IsDry;
	public Bomb()
	{
		// A new bomb takes the current timestamp and starts not dry; CreateRecord overrides the
		// time for the starting bomb.
		SunCureTime = TimeUtil.GetTimeStamp();
	    IsDry = false;
	}
}
/// <summary>
/// Bomb的比较函数
/// </summary>
class BombCompare : IComparer<Bomb>
{
    /// <summary>
    /// Bombs are ordered by SunCureTime, oldest first. Equal times are broken by hash code, higher
    /// first, so two different bombs compare as 0 only when their hash codes are equal too; x
    /// compared with itself returns 0.
    /// </summary>
    public int Compare(Bomb x, Bomb y)
    {
        if (x.SunCureTime == y.SunCureTime)
        {
            if (x.GetHashCode() == y.GetHashCode())
                return 0;
            if (x.GetHashCode() > y.GetHashCode())
                return -1;
            else
                return 1;
        }
        else if (x.SunCureTime > y.SunCureTime)
        {
            return 1;
        }

        return -1;
    }
}

/// <summary>
/// 玩家记录
/// </summary>
public class PlayerRecord
{
    [XmlAttribute("ID")]
    public int ID { get; set; }

    [XmlElement("LevelList")]
    public List<LevelRecord> LevelList { get; set; }

    [XmlElement("Xunzhang")]
    public int Xunzhang { get; set; }

    [XmlElement("TowerOpenList")]
    public List<int> TowerOpenList { get; set; }

    /// <summary>
    /// 已经点击过的引导视频
    /// </summary>
    [XmlElement("GuideVideoList")]
    public List<string> GuideVideoList { get; set; }

    [XmlElement("PropertyList")]
    public List<PlayerProperty> PropertyList { get; set; }


    /// <summary>
    /// 炸弹列表
    /// </summary>
    [XmlElement("BombList")]
    public List<Bomb> BombList { get; set; }

    [XmlAttribute("BombMaxCount")]
    public int BombMaxCount;
    /// <summary>
    /// 宝箱关闭的时间戳（资源的始发时间）
    /// </summary>
    [XmlElement("HotBoxShutTime")]
    public long HotBoxShutTime { get; set; }
    /// <summary>
    /// 热点对象最近活动次数，用于在一定时间内累加其活跃度
    /// </summary>
    [XmlElement("HotBoxLastObjHotTime")]
    public long HotBoxLastObjHotTime { get; set; }

    public PlayerRecord()
    {
        LevelList = new List<LevelRecord>();
        TowerOpenList = new List<int>();
        GuideVideoList = new List<string>();
        PropertyList = new List<PlayerProperty>();
        BombList = new List<Bomb>();
        // Default cap of four bombs; CanAddNewBomb and AddWebBomb both compare the list size
        // against it.
        BombMaxCount = 4;
    }

    /// <summary>
    /// 是否可以继续创建新的炸弹
    /// </summary>
    public bool CanAddNewBomb()
    {
        return BombList.Count < BombMaxCount;
    }
    /// <summary>
    /// 购买了炸弹
    /// </summary>
    public void AddWebBomb()
    {
        // At the cap the call does nothing and reports no error, so callers that need to know
        // should check CanAddNewBomb first.
        if (BombList.Count < BombMaxCount)
        {
            BombList.Add(new Bomb());
        }
    }
    /// <summary>
    /// 使用了炸弹
    /// </summary>
    public void RemoveBomb(Bomb bomb)
    {
        for (int i = 0; i < BombList.Count; i++)
        {
            // Matching is by reference, and only the first occurrence is removed.
            if (BombList[i] == bomb)
            {
                BombList.RemoveAt(i);
                return;
            }
        }
    }
    /// <summary>
    /// Returns the first bomb in list order that is not dry, or null when all are dry or the list
    /// is empty.
    /// </summary>
    public Bomb GetWebBomb()
    {
        foreach (var bomb in BombList)
        {
            if (!bomb.IsDry)
                return bomb;
        }
        return null;
    }

    /// <summary>
    /// Returns the first property whose stored int equals the enum value, or null when none
    /// matches.
    /// </summary>
    public PlayerProperty GetPropery(PropertyType propertyType)
    {
        foreach (var property in PropertyList)
        {
            if (property.Prop == (int)propertyType)
                return property;
        }
        return null;
    }
    /// <summary>
    /// Adds without checking for an existing entry of the same type, so two calls give duplicates,
    /// and GetPropery then returns the first.
    /// </summary>
    public void AddProperty(PropertyType type)
    {
        PlayerProperty property = new PlayerProperty();
        property.Prop = (int)type;
        property.Level = 1;
        PropertyList.Add(property);
    }

    /// <summary>
    /// Unlocked tower types are kept unique; adding an existing type is ignored.
    /// </summary>
    public void AddOpenTowerType(int towerType)
    {
        if (TowerOpenList.IndexOf(towerType) == -1)
        {
            TowerOpenList.Add(towerType);
        }
    }
    public LevelRecord GetLevel(int level)
    {
        foreach (var levelRecord in LevelList)
        {
            if (levelRecord.Level == level)
            {
                return levelRecord;
            }
        }
        return null;
    }

    /// <summary>
    /// A star of 0 or less records the level with no stars, which is how PassLevel unlocks the next
    /// level.
    /// </summary>
    public void AddLevel(int level, int star)
    {
        LevelRecord lr = new LevelRecord();
        lr.Level = level;
        if (star > 0)
        {
            lr.AddRewardStar(star);
        }

        LevelList.Add(lr);
    }
    /// <summary>
    /// 获取通达的最高关卡
    /// </summary>
    public int GetTopLevel()
    {
        // Starts at 1, so an empty level list still reports level 1.
        int maxLevle = 1;
        foreach (var lr in LevelList)
        {
            if (lr.Level > maxLevle)
            {
                maxLevle = lr.Level;
            }
        }
        return maxLevle;
    }
    public bool IsPlayVideoAgain(string video)
    {
        // True while the video name is not yet in the list, that is, it has not been recorded as
        // watched.
        return GuideVideoList.IndexOf(video) == -1;
    }

    public void AddGuideVideo(string video)
    {
        // 如果不存在则添加，如果已经存在则不添加
        if (GuideVideoList.IndexOf(video)==-1)
        {
            GuideVideoList.Add(video);
        }
    }
    public void RemoveGuideVideo(string video)
    {
        var index = GuideVideoList.IndexOf(video);
        if (index != -1)
        {
            GuideVideoList.RemoveAt(index);
        }
    }
}

/// <summary>
/// 系统设置记录
/// </summary>
public class SystemSetRecord
{
    /// <summary>
    /// 音量，背景音乐
    /// </summary>
    [XmlAttribute("MusicVolume")]
    public float MusicVolume { get; set; }
    [XmlAttribute("AmbientVolume")]
    public float AmbientVolume { get; set; }

    public SystemSetRecord()
    {
        MusicVolume = 0.5f;
        AmbientVolume = 0.5f;
    }
}

/// <summary>
/// 玩家记录列表：每个游戏的选档记录（和游戏外的档案记录相映射）
/// </summary>
public class PlayerRecordList
{
    [XmlAttribute("CurrentEnableRecordID")]
    public int CurrentEnableRecordID { get; set; }

    [XmlElement("SystemSetRecord")]
    public SystemSetRecord SystemSetRecord;

    [XmlElement("RecordList")]
    public List<PlayerRecord> RecordList { get; set; }

    public PlayerRecordList()
    {
        RecordList = new List<PlayerRecord>();
        // These defaults apply when the list is built in code; LoadData then hands the loaded
        // settings to the manager instead.
        SystemSetRecord = new global::SystemSetRecord();
    }
}

/// <summary>
/// 玩家记录管理
/// </summary>
public class PlayerRecordManager
{
    public static readonly string playerRecordFileName = "playerRecord.xml";
    /// <summary>
    /// Saves live in a "user" folder under Unity's persistent data path.
    /// </summary>
    public static readonly string playerRecordPath = Path.Combine(Application.persistentDataPath, "user");

    /// <summary>
    /// At most two records can exist at once; CreateRecord refuses more.
    /// </summary>
    public static readonly int maxRecordNum = 2;

    private static PlayerRecordManager m_Instance;
    /// <summary>
    /// Keyed by record ID; LoadData and CreateRecord both write by ID, so a repeated ID replaces
    /// the earlier record.
    /// </summary>
    private Dictionary<int, PlayerRecord> m_PlayerRecords;
    private PlayerRecordList m_PlayerRecordList;

    public SystemSetRecord SystemSetRecord()
    {
        return m_SystemSetRecord;
    }

    private SystemSetRecord m_SystemSetRecord;
    private string fullPath;
    /// <summary>
    /// Stays 0 until UseRecord picks a record; DelRecord resets it to 0 when the record in use is
    /// deleted, and GetCurrentRecord then returns null unless some record has ID 0.
    /// </summary>
    private int m_CurrentRecordID = 0;

    /// <summary>
    /// 录像ID跟随关闭回家界面，重启游戏而重置！！
    /// </summary>
    private int m_RecordID = 1;

    private PlayerRecordManager()
    {

    }
    /// <summary>
    /// Created lazily on first access; nothing is loaded until Init is called.
    /// </summary>
    public static PlayerRecordManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new PlayerRecordManager();
            }
            return m_Instance;
        }
    }
    public Dictionary<int, PlayerRecord> PlayerRecords
    {
        get { return m_PlayerRecords; }
    }
    /// <summary>
    /// Must be called before any other member, since the dictionary, list and file path are all
    /// created here; calling it again discards unsaved records and reloads from disk.
    /// </summary>
    public void Init()
    {
        m_PlayerRecords = new Dictionary<int, PlayerRecord>();
        m_PlayerRecordList = new PlayerRecordList();
        m_SystemSetRecord = new SystemSetRecord();
        m_SystemSetRecord.AmbientVolume = 0.5f;
        m_SystemSetRecord.MusicVolume = 0.5f;
        fullPath = Path.Combine(playerRecordPath, playerRecordFileName);
        LoadData();
    }

    /// <summary>
    /// 创建存档
    /// </summary>
    public int CreateRecord()
    {
        // Counts existing records, not IDs: with two records the call returns -1 and changes
        // nothing.
        if (m_PlayerRecords.Count >= maxRecordNum)
        {
            return -1;
        }

        PlayerRecord record = new PlayerRecord();
        // IDs come from m_RecordID, which only grows; e.g. after IDs 1 and 2 are created and 1 is
        // deleted, the next record gets ID 3.
        record.ID = m_RecordID;
        record.AddOpenTowerType((int)TowerType.TOWER_SOLDIER);

        //增加属性
        record.AddProperty(PropertyType.BUILDING_DEF);//建筑物防御
        record.AddProperty(PropertyType.TOWER_SOLDIER_NUM);//兵营士兵数
        record.AddProperty(PropertyType.SPRING_RANGE);//泉水范围
        record.AddProperty(PropertyType.TOWER_ARCHER_NUM);//箭塔兵营的士兵数量
        record.AddProperty(PropertyType.CLOUD_LOAD_NUM);//载云塔承载值
        //增加首次游戏奖励勋章
        record.Xunzhang = 1;
        //初始化赠送一个炸弹
        var time = TimeUtil.GetTimeStamp() - XmlDataManager.Instance.GetCommonValueConfig().BombSunCureTime*5;
        record.BombList.Add(new Bomb {SunCureTime = time});

        m_PlayerRecords[m_RecordID] = record;
        PLog.Trace("创建存档 {0}", m_RecordID);

        // Increments first and then returns the value before it, so the caller gets the ID just
        // assigned.
        m_RecordID++;
        return m_RecordID - 1;
    }
    /// <summary>
    /// 获取当前使用记录
    /// </summary>
    public PlayerRecord GetCurrentRecord()
    {
        if (m_PlayerRecords.ContainsKey(m_CurrentRecordID))
        {
            return m_PlayerRecords[m_CurrentRecordID];
        }
        return null;
    }
    /// <summary>
    /// 根据存档ID获取存储
    /// </summary>
    public PlayerRecord GetRecordByID(int recordID)
    {
        // IDs keep increasing past maxRecordNum, so the ID is looked up, not compared with it.
        if (!m_PlayerRecords.ContainsKey(recordID))
        {
            return null;
        }

        return m_PlayerRecords[recordID];
    }
    /// <summary>
    /// 使用一个存档
    /// </summary>
    public void UseRecord(int recordID)
    {
        // The ID is not checked against the dictionary; an unknown ID simply makes
        // GetCurrentRecord return null.
        m_CurrentRecordID = recordID;
        PLog.Debug("使用存档 {0}", recordID);
    }
    /// <summary>
    /// 删除一个存档
    /// </summary>
    public void DelRecord(int recordID)
    {
        if (!m_PlayerRecords.ContainsKey(recordID))
        {
            PLog.Error("删除存档 {0} ，ID异常", recordID);
            return;
        }

        m_PlayerRecords.Remove(recordID);
        if (m_CurrentRecordID == recordID)
            m_CurrentRecordID = 0;
        PLog.Debug("成功删除存档 {0}", recordID);
        SaveData();
    }
    /// <summary>
    /// 闯关过程中获取勋章
    /// </summary>
    public void PassLevel(int levelID, int star)
    {

        // Works on the record chosen by UseRecord; with none in use the call does nothing.
        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
        if (record != null)
        {
            var level = record.GetLevel(levelID);
            if (level != null)
            {
                // Adding a star value that is already present is ignored, so replaying a level
                // with the same star changes nothing.
                level.AddRewardStar(star);
            }
            else
            {
                record.AddLevel(levelID, star);
            }
            //解锁下一个关卡，如果关卡ID不存在则不执行任何操作
            if (XmlDataManager.Instance.GetLevelConfig(levelID + 1) != null)
            {
                if (record.GetLevel(levelID + 1) == null)
                {
                    record.AddLevel(levelID + 1, 0);
                }
            }
        }
    }

    private void LoadData()
    {
        if (File.Exists(fullPath))
        {
            string saveDataStr = File.ReadAllText(fullPath);
            TextReader input = new StringReader(saveDataStr);
            XmlSerializer xs = new XmlSerializer(typeof(PlayerRecordList));
            PlayerRecordList playerRecordList = (PlayerRecordList)xs.Deserialize(input);

            foreach (var record in playerRecordList.RecordList)
            {
                m_PlayerRecords[record.ID] = record;
                PLog.Debug("加载存档id:{0}", record.ID);
            }
            // The saved CurrentEnableRecordID is the next ID to hand out, not the record in use,
            // so m_CurrentRecordID stays 0 after loading.
            m_RecordID = playerRecordList.CurrentEnableRecordID;
            // The file's settings replace the defaults created in Init.
            m_SystemSetRecord = playerRecordList.SystemSetRecord;
            PLog.Debug("加载存档当前id为{0}", m_RecordID);
            PLog.Debug("加载存档,系统设置 MusicVolume {0}, AmbientVolume {1}", playerRecordList.SystemSetRecord.MusicVolume, playerRecordList.SystemSetRecord.AmbientVolume);
            input.Close();
        }
        else
        {
            // With no file the manager starts empty, with ID 1 as the next ID and default
            // settings.
            PLog.Warn("加载存档文件不存在{0}", fullPath);
        }
    }

    /// <summary>
    /// 保存存档数据
    /// </summary>
    public void SaveData()
    {
        // The list is rebuilt from the dictionary on every save, so deleted records drop out of
        // the file.
        m_PlayerRecordList.RecordList.Clear();
        foreach (var record in m_PlayerRecords)
        {
            m_PlayerRecordList.RecordList.Add(record.Value);
        }
        m_PlayerRecordList.CurrentEnableRecordID = m_RecordID;
        m_PlayerRecordList.SystemSetRecord = m_SystemSetRecord;

        FileInfo fileInfo = new FileInfo(fullPath);
        if (!fileInfo.Exists)
        {
            // Creates the folder on first save, because File.CreateText needs it to exist.
            if (!fileInfo.Directory.Exists)
            {
                fileInfo.Directory.Create();
            }
        }
        // File.CreateText truncates any existing file, so each save rewrites the whole document.
        StreamWriter sw = File.CreateText(fullPath);
        XmlSerializer xs = new XmlSerializer(typeof(PlayerRecordList));
        xs.Serialize(sw, m_PlayerRecordList);
        sw.Flush();
        sw.Close();
    }
}
