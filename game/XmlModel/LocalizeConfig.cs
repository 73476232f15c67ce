/*
 * Localized text is read from XML as sets keyed by a Key attribute, each holding numbered text
 * items. LanguageConfig.Load parses the string, calls Init on every set to build its ID-to-text
 * table, and then indexes the sets by key. Get on a set works only after Init has run.
 */
namespace XmlModel
{
    using System.Xml.Serialization;
    using System.Collections.Generic;
    public class LanguageItem
    {
        /// <summary>
        /// 编号
        /// </summary>
        [XmlAttribute("ID")]
        public int ID { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        [XmlAttribute("Txt")]
        public string Txt { get; set; }
    }
    public class LanguageSet
    {
        /// <summary>
        /// Filled by Init, and Get throws NullReferenceException while it is still null.
        /// </summary>
        private Dictionary<int, string> m_keyValues;

        /// <summary>
        /// 场景名称
        /// </summary>
        [XmlAttribute("Key")]
        public string key { get; set; }
        /// <summary>
        /// 语言文字
        /// </summary>
        [XmlElement("Ele")]
        public List<LanguageItem> LanguageList { get; set; }

        public void Init()
        {
            m_keyValues = new Dictionary<int, string>();
            foreach (var item in LanguageList)
            {
                // A repeated ID keeps the text of the last Ele element.
                m_keyValues[item.ID] = item.Txt;
            }
        }

        public string Get(int eleID)
        {
            // TryGetValue overwrites the initial empty string, so a missing ID returns null, not
            // an empty string.
            string result = string.Empty;
            if (m_keyValues.TryGetValue(eleID, out result))
            {
                return result;
            }
            return null;
        }
    }

    public class LanguageConfig
        : ConfigDataBase
        , IXmlConfigData
    {
        /// <summary>
        /// LanguageSet
        /// </summary>
        [XmlElement("Set")]
        public System.Collections.Generic.List<LanguageSet> List { get; set; }

        private System.Collections.Generic.Dictionary<string, LanguageSet> m_LanguageConfigs;
        public void Load(string xmlTxt)
        {
            System.IO.StringReader stream = new System.IO.StringReader(xmlTxt);
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(LanguageConfig));
            LanguageConfig list = xs.Deserialize(stream) as LanguageConfig;

            m_LanguageConfigs = new System.Collections.Generic.Dictionary<string, LanguageSet>();
            foreach (var item in list.List)
            {
                item.Init();
                // A set whose Key repeats an earlier one replaces it in the table.
                m_LanguageConfigs[item.key] = item;
            }

            IsParse = true;
            stream.Close();
        }

        /// <summary>
        /// Returns the internal dictionary itself rather than a copy, so changes made by callers
        /// show up here; it is null before Load.
        /// </summary>
        public Dictionary<string, LanguageSet> GetLanguageConfigList()
        {
            return m_LanguageConfigs;
        }
    }
}
