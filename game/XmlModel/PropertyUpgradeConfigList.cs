/*
 * Turns the property upgrade XML into a lookup by property and level. Load deserializes into a
 * separate instance, copies its items into this instance's dictionary and sets IsParse; Get needs
 * Load to have run.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace XmlModel
{
    public class PropertyUpgradeConfigList : ConfigDataBase, IXmlConfigData
    {
        private Dictionary<int, PropertyUpgradeConfig> m_PropertyUpgradeConfigs;
        [XmlElement("item")]
        public List<PropertyUpgradeConfig> PropertyUpgradeList { get; set; }
        public void Load(string xmlTxt)
        {
            TextReader reader = new StringReader(xmlTxt);
            XmlSerializer xs = new XmlSerializer(typeof(PropertyUpgradeConfigList));

            m_PropertyUpgradeConfigs = new Dictionary<int, PropertyUpgradeConfig>();
            PropertyUpgradeConfigList _list = (PropertyUpgradeConfigList)xs.Deserialize(reader);

            foreach (PropertyUpgradeConfig item in _list.PropertyUpgradeList)
            {
                // Key is prop * 100 + level, so prop 3 level 2 gives 302; pairs stay distinct only
                // while level is within 0 to 99, and a repeated pair keeps the last item.
                m_PropertyUpgradeConfigs[PropLevelToKey(item.Prop, item.Level)] = item;
            }

            IsParse = true;
            reader.Close();
        }
        private int PropLevelToKey(int prop, int level)
        {
            return prop * 100 + level;
        }

        public PropertyUpgradeConfig Get(int prop, int level)
        {
            if (m_PropertyUpgradeConfigs.ContainsKey(PropLevelToKey(prop, level)))
            {
                return m_PropertyUpgradeConfigs[PropLevelToKey(prop, level)];
            }
            // Null means no item had this property and level.
            return null;
        }

    }
}
