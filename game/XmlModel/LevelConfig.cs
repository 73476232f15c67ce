/*
 * Level definitions are mapped from XML. Each LevelConfig carries scalar attributes plus nested
 * camera, monster-wave and spawner elements, and LevelConfigList parses an XML string and indexes
 * the levels by ID. Load must be called before Get or GetIDList, since both read the table that
 * Load creates. Get returns null for unknown IDs, and GetIDList lists every distinct ID.
 */
namespace XmlModel
{
    using System.Xml.Serialization;
    /// <summary>
    /// 关卡摄像机设置
    /// </summary>
    public class LevelCameraConfig
    {
        [XmlAttribute("Zoom")]
        public float Zoom { get; set; }

        [XmlAttribute("ZoomMin")]
        public float ZoomMin { get; set; }

        [XmlAttribute("ZoomMax")]
        public float ZoomMax { get; set; }
    }
    /// <summary>
    /// 刷怪和波时间点设置
    /// </summary>
    public class MonsterWaveConfig
    {
        /// <summary>
        /// 第一波刷怪时间
        /// </summary>
        [XmlAttribute("FirstWaveBeginTime")]
        public uint FirstWaveBeginTime { get; set; }
        /// <summary>
        /// 每波间隔时间
        /// </summary>
        [XmlAttribute("Interval")]
        public int Interval { get; set; }
    }
    /// <summary>
    /// 刷怪点
    /// </summary>
    public class SpwanerConfig
    {
        /// <summary>
        /// 刷怪点超始地址
        /// </summary>
        [XmlAttribute("Position")]
        public string Position { get; set; }
        /// <summary>
        /// 刷怪时候根据位置 一条直线区域为范围刷羊
        /// </summary>
        [XmlAttribute("SpwanRangeLength")]
        public float SpwanRangeLength { get; set; }
        /// <summary>
        /// 生成延迟
        /// </summary>
        [XmlAttribute("SpawnDelay")]
        public uint SpawnDelay { get; set; }
    }

    public class LevelConfig
    {
        [XmlAttribute("ID")]
        public int ID { get; set; }

        /// <summary>
        /// 关卡名
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// 场景名
        /// </summary>
        [XmlAttribute("Scene")]
        public string Scene { get; set; }

        /// <summary>
        /// 初始金币
        /// </summary>
        [XmlAttribute("Gold")]
        public int Gold { get; set; }
        /// <summary>
        /// 开放的塔的类型
        /// </summary>
        [XmlAttribute("OpenTowerType")]
        public int OpenTowerType { get; set; }
        /// <summary>
        /// 关卡音乐
        /// </summary>
        [XmlAttribute("GameMusic")]
        public string GameMusic { get; set; }
        /// <summary>
        /// 关卡终点判定脚本
        /// </summary>
        [XmlAttribute("DestinationJudge")]
        public string DestinationJudge { get; set; }
        //--------------------拆出去的关联配置
        /// <summary>
        /// 关卡摄像机设置
        /// </summary>
        [XmlElement("Gamera")]
        public LevelCameraConfig LevelCameraConfig;
        /// <summary>
        /// 刷怪和波时间点设置
        /// </summary>
        [XmlElement("MonsterWave")]
        public MonsterWaveConfig MonsterWaveConfig;

        /// <summary>
        /// 刷怪点
        /// </summary>
        [XmlElement("Spwaner")]
        public System.Collections.Generic.List<SpwanerConfig> SpwanerConfigList;
    }
    public class LevelConfigList : ConfigDataBase,IXmlConfigData
    {
        /// <summary>
        /// LevelConfig
        /// </summary>
        [XmlElement("Level")]
        public System.Collections.Generic.List<LevelConfig> LevelList { get; set; }

        /// <summary>
        /// Null until Load runs, so a call to Get or GetIDList before that throws
        /// NullReferenceException.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, LevelConfig> m_LevelConfigs;
        public void Load(string xmlTxt)
        {
            System.IO.StringReader stream = new System.IO.StringReader(xmlTxt);
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(LevelConfigList));
            // The parsed levels land in a separate instance, so Load does not fill this object's
            // LevelList.
            LevelConfigList list = xs.Deserialize(stream) as LevelConfigList;

            m_LevelConfigs = new System.Collections.Generic.Dictionary<int, LevelConfig>();
            // When IDs repeat, the last Level element in the text is the one kept.
            foreach (var item in list.LevelList)
            {
                m_LevelConfigs[item.ID] = item;
            }

            // Set only after the table is complete.
            IsParse = true;
            stream.Close();
        }

        public LevelConfig Get(int id)
        {
            if (m_LevelConfigs.ContainsKey(id))
            {
                return m_LevelConfigs[id];
            }
            return null;
        }

        /// <summary>
        /// Builds a new list on each call, so callers may change it without touching the table.
        /// Each ID appears once: for Level elements with IDs 1, 2 and 1, the result holds 1 and 2.
        /// </summary>
        public System.Collections.Generic.List<int> GetIDList()
        {
            System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>();
            foreach (var item in m_LevelConfigs)
            {
                keys.Add(item.Key);
            }
            return keys;
        }
    }
}
