/*
 * Character settings are read from XML attributes into CharConfig rows, which CharConfigList
 * parses from an XML string and indexes by ID. Load must run before Get, because the lookup table
 * is only created there. After that, Get answers by ID and returns null for IDs it does not know.
 */
namespace XmlModel
{
    using System.Xml.Serialization;
    public class CharSkillConfig
    {
        [XmlAttribute("ID")]
        public int ID { get; set; }
    }
    public class CharConfig
    {
        [XmlAttribute("ID")]
        public int ID { get; set; }
        [XmlAttribute("Name")]
        public string Name { get; set; }
        /// <summary>
        /// 被攻击碰撞体object的name
        /// </summary>
        [XmlAttribute("DamageableCollider")]
        public string DamageableCollider { get; set; }
        /// <summary>
        /// 头顶取值所需Slot的object名称
        /// </summary>
        [XmlAttribute("HeadSlot")]
        public string HeadSlot { get; set; }
        /// <summary>
        /// 头顶取值 的偏移量
        /// </summary>
        [XmlAttribute("HeadObjOffset")]
        public float HeadObjOffset { get; set; }
        /// <summary>
        /// 原生是否朝左
        /// </summary>
        [XmlAttribute("OriginallyFacesLeft")]
        public bool OriginallyFacesLeft { get; set; }
        /// <summary>
        /// 资源名
        /// </summary>
        [XmlAttribute("ResourcName")]
        public string ResourcName { get; set; }
        /// <summary>
        /// 浮空高度系数
        /// </summary>
        [XmlAttribute("RubberHeightCoefficient")]
        public float RubberHeightCoefficient { get; set; }
        /// <summary>
        /// 等待动画名
        /// </summary>
        [XmlAttribute("normalWaitAni")]
        public string NormalWaitAni { get; set; }
        /// <summary>
        /// 移动动画名
        /// </summary>
        [XmlAttribute("normalMoveAni")]
        public string NormalMoveAni { get; set; }
        /// <summary>
        /// 生成时播放的音乐
        /// </summary>
        [XmlAttribute("BornMusic")]
        public string BornMusic { get; set; }
    }

    public class CharConfigList:ConfigDataBase,IXmlConfigData
    {
        /// <summary>
        /// CharConfig
        /// </summary>
        [XmlElement("Char")]
        public System.Collections.Generic.List<CharConfig> CharList { get; set; }

        /// <summary>
        /// Created by Load and null until then, so a call to Get before Load throws
        /// NullReferenceException.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, CharConfig> m_CharConfigs;
        public void Load(string xmlTxt)
        {
            System.IO.StringReader stream = new System.IO.StringReader(xmlTxt);
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(CharConfigList));
            // Deserializes into a new instance rather than into this one, so Load fills only the
            // table below on this object and leaves its CharList unchanged.
            CharConfigList list = xs.Deserialize(stream) as CharConfigList;

            m_CharConfigs = new System.Collections.Generic.Dictionary<int, CharConfig>();
            // Rows with the same ID overwrite each other: for two Char elements with ID 3, the
            // later one is kept.
            foreach (var item in list.CharList)
            {
                m_CharConfigs[item.ID] = item;
            }

            // The flag is raised only after the table is complete, so a throw during
            // deserialization leaves it unchanged.
            IsParse = true;
            stream.Close();
        }

        public CharConfig Get(int id)
        {
            // An ID that is not in the table yields null instead of an exception.
            if (m_CharConfigs.ContainsKey(id))
            {
                return m_CharConfigs[id];
            }
            return null;
        }
    }
}
