/*
 * Skill settings are mapped from XML attributes into SkillConfig rows. SkillConfigList parses an
 * XML string into a separate instance and indexes its rows by ID, in a table that only Load
 * creates. Get must follow Load and returns null for an ID that is not in the table.
 */
namespace XmlModel
{
    using System.Xml.Serialization;
    public class SkillConfig
    {
        [XmlAttribute("ID")]
        public int ID { get; set; }
        [XmlAttribute("Name")]
        public string Name { get; set; }
        /// <summary>
        /// 消耗
        /// </summary>
        [XmlAttribute("Consume")]
        public int Consume { get; set; }
        /// <summary>
        /// 持续时间
        /// </summary>
        [XmlAttribute("LifeTime")]
        public int LifeTime { get; set; }
        /// <summary>
        /// 冷却
        /// </summary>
        [XmlAttribute("CD")]
        public int CD { get; set; }

        /// <summary>
        /// 资源名
        /// </summary>
        [XmlAttribute("ResourcName")]
        public string ResourcName { get; set; }
        /// <summary>
        /// 脚本名
        /// </summary>
        [XmlAttribute("ScriptName")]
        public string ScriptName { get; set; }
        /// <summary>
        /// 音效
        /// </summary>
        [XmlAttribute("Music")]
        public string Music { get; set; }
    }
    public class SkillConfigList : ConfigDataBase,IXmlConfigData
    {
        /// <summary>
        /// SkillConfig
        /// </summary>
        [XmlElement("Skill")]
        public System.Collections.Generic.List<SkillConfig> SkillList { get; set; }
        /// <summary>
        /// Null until Load, so a call to Get before then throws NullReferenceException.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, SkillConfig> m_SkillConfigs;
        public void Load(string xmlTxt)
        {
            System.IO.StringReader stream = new System.IO.StringReader(xmlTxt);
            // A new XmlSerializer is built on each call.
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(SkillConfigList));
            SkillConfigList list = xs.Deserialize(stream) as SkillConfigList;

            m_SkillConfigs = new System.Collections.Generic.Dictionary<int, SkillConfig>();
            // Rows with a repeated ID overwrite earlier ones: for two Skill elements with ID 5,
            // only the second is kept.
            foreach (var item in list.SkillList)
            {
                m_SkillConfigs[item.ID] = item;
            }

            // The flag is raised only once every row is in the table.
            IsParse = true;
            stream.Close();
        }

        public SkillConfig Get(int id)
        {
            if (m_SkillConfigs.ContainsKey(id))
            {
                return m_SkillConfigs[id];
            }
            return null;
        }
    }
}
