/*
 * Lazily created singleton that owns one parser object per XML config file and serves typed
 * lookups from them. loadXmlConfigList loads every TextAsset under the Addressables key "xml"
 * asynchronously; on completion it registers fresh parsers, feeds each asset's text to the parser
 * keyed by the asset name plus ".xml", sets LoadFinish and raises ResourceEvent.LoadXmlFinish. The
 * getters cast the registered parser to its concrete type and delegate to it, so they need Init to
 * have run, and they see parsed data only after that event.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine;

namespace XmlModel
{
    public class XmlDataManager
    {
        private static XmlDataManager m_Instance;

        private readonly string m_XmlDataPath = Application.streamingAssetsPath + "/XmlData/";

        public static readonly string m_XmlFileIndex = "index.xml";
        /// <summary>
        /// Each name is both a key in m_ConfigData and, without .xml, the asset name matched
        /// against it.
        /// </summary>
        public readonly string CHAR_CONFIG = "Char.xml";
        public readonly string SKILL_CONFIG = "Skill.xml";
        public readonly string LEVEL_CONFIG = "Level.xml";
        public readonly string LANGUAGE_CONFIG = "Language.xml";
        public readonly string GUIDE_CONFIG = "Guide.xml";
        public readonly string ROLEDATA_CONFIG = "RoleData.xml";
        public readonly string LEVELDATA_CONFIG = "LevelData.xml";
        public readonly string TOWERDATA_CONFIG = "TowerData.xml";
        public readonly string MODEL_ACTION_CONFIG = "ModelAction.xml";
        public readonly string GAMEWIKI_CONFIG = "GameWiki.xml";
        public readonly string PROPERTY_UPGRADE_CONFIG= "PropertyUpgrade.xml";
        public readonly string COMMON_VALUE_CONFIG = "CommonValue.xml";

        public static readonly string audioFilePath = "Audio";


        /// <summary>
        /// key:file  value:config data
        /// </summary>
        private Dictionary<string, IXmlConfigData> m_ConfigData;

        private Dictionary<string, string> m_XmlIndex;

        /// <summary>
        /// Set to true only inside the load callback, after every loaded asset has been handed to
        /// its parser.
        /// </summary>
        private bool m_LoadFinish;

        private XmlDataManager()
        {
            m_ConfigData = new Dictionary<string, IXmlConfigData>();
            m_XmlIndex = new Dictionary<string, string>();
            m_LoadFinish = false;
        }

        public static XmlDataManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new XmlDataManager();
                }
                return m_Instance;
            }
        }

        public bool LoadFinish
        {
            get
            {
                return m_LoadFinish;
            }
        }

        /// <summary>
        /// Registering is its only work; calling it again replaces every parser with an empty one,
        /// discarding parsed data.
        /// </summary>
        public void Init()
        {
            RegisterXml();
        }
        private void RegisterXml()
        {
            // Each key gets a new, unparsed parser; the getters cast by key, so each key must stay
            // paired with its parser type.
            m_ConfigData[CHAR_CONFIG] = new CharConfigList();
            m_ConfigData[SKILL_CONFIG] = new SkillConfigList();       
            m_ConfigData[LEVEL_CONFIG] = new LevelConfigList();
            m_ConfigData[LANGUAGE_CONFIG] = new LanguageConfig();
            m_ConfigData[GUIDE_CONFIG] = new GuideConfigList();
            m_ConfigData[ROLEDATA_CONFIG] = new RoleDataConfigList();
            m_ConfigData[LEVELDATA_CONFIG] = new LevelDataConfigList();
            m_ConfigData[TOWERDATA_CONFIG] = new TowerDataConfigList();
            m_ConfigData[MODEL_ACTION_CONFIG] = new ModelActionConfigList();
            m_ConfigData[GAMEWIKI_CONFIG] = new GameWikiDataConfigList();
            m_ConfigData[PROPERTY_UPGRADE_CONFIG] = new PropertyUpgradeConfigList();
            m_ConfigData[COMMON_VALUE_CONFIG] = new CommonValue();
        }

        public void loadXmlConfigList()
        {     
            // The second argument is a null per-asset callback; all matching assets arrive
            // together in one handle's Result.
            var loadXml = Addressables.LoadAssetsAsync<TextAsset>("xml", null);
            loadXml.Completed += (AsyncOperationHandle<IList<TextAsset>> handle) =>
            {
                // Parsers are created here, not before loading; Instance is this object, since the
                // private constructor is called only by the Instance getter.
                XmlDataManager.Instance.Init();
                foreach (var item in handle.Result)
                {
                    // An asset named Skill becomes Skill.xml and is parsed by SkillConfigList.
                    LoadXmlModel(item.name + ".xml", item.text);
                }
                // Set only after every asset has been parsed, so handlers of LoadXmlFinish see
                // complete data.
                m_LoadFinish = true;
                EventDispatcher.TriggerEvent(ResourceEvent.LoadXmlFinish);
            };
        }
        #region 读取名字中带xml文件

        private void LoadXmlModel(string fileName, string txt)
        {
            // A name with no registered parser only produces a warning and is skipped.
            if (m_ConfigData.ContainsKey(fileName))
            {
                m_ConfigData[fileName].Load(txt);
            }
            else
            {
                PLog.Warn("不存在文件{0} 对应的解析器", fileName);
            }
        }
        #endregion

        #region 接口方法
        /// <summary>
        /// Each getter indexes m_ConfigData directly, which throws KeyNotFoundException if Init has
        /// not run; before loading completes, the parser has received no text.
        /// </summary>
        public CharConfig GetCharConfig(int id)
        {
            return (m_ConfigData[CHAR_CONFIG] as CharConfigList).Get(id);
        }

        public SkillConfig GetSkillConfig(int id)
        {
           return (m_ConfigData[SKILL_CONFIG] as SkillConfigList).Get(id);
        }

        public LevelConfig GetLevelConfig(int id)
        {
            return (m_ConfigData[LEVEL_CONFIG] as LevelConfigList).Get(id);
        }



        public List<int> GetLevelConfigList()
        {
            return (m_ConfigData[LEVEL_CONFIG] as LevelConfigList).GetIDList();
        }

        public LanguageConfig GetLanguageConfig()
        {
            return  m_ConfigData[LANGUAGE_CONFIG] as LanguageConfig;
        }

        public GuideConfig GetNext(int id)
        {
            return (m_ConfigData[GUIDE_CONFIG] as GuideConfigList).GetNext(id);
        }

        public RoleDataConfig GetRoleDataConfig(int id)
        {
            return (m_ConfigData[ROLEDATA_CONFIG] as RoleDataConfigList).Get(id);
        }

        public LevelDataConfig GetLevelDataConfig(int id)
        {
            return (m_ConfigData[LEVELDATA_CONFIG] as LevelDataConfigList).Get(id);
        }
        
        public TowerDataConfig GetTowerDataConfig(int id)
        {
            return (m_ConfigData[TOWERDATA_CONFIG] as TowerDataConfigList).Get(id);
        }

        public ModelActionConfig GetModelActionConfig(string mName)
        {
            return (m_ConfigData[MODEL_ACTION_CONFIG] as ModelActionConfigList).Get(mName);
        }
        /// <summary>
        /// Returns null when the pass id has no entry, otherwise its QueryContentSource value.
        /// </summary>
        public string GetGameWikiPassConfig(int pass)
        {
            var item = (m_ConfigData[GAMEWIKI_CONFIG] as GameWikiDataConfigList).Get(pass);
            if (item != null)
            {
                return item.QueryContentSource.Value;
            }
            else return null;
        }
        public string GetGameWikiRoleConfig(int role)
        {               
            return (m_ConfigData[GAMEWIKI_CONFIG] as GameWikiDataConfigList).GetRole(role).QueryContentSource.Value;
        }
        public Dictionary<int, GameWikiPassConfig> GetGameWikiPassConfigList()
        {
            return (m_ConfigData[GAMEWIKI_CONFIG] as GameWikiDataConfigList).GameWikiPassConfigs();
        }
        /// <summary>
        /// PropertyUpgradeConfigList.Get keys by prop * 100 + level and returns null for an unknown
        /// pair.
        /// </summary>
        public PropertyUpgradeConfig GetPropertyUpgradeConfig(int prop, int level)
        {
            return (m_ConfigData[PROPERTY_UPGRADE_CONFIG] as PropertyUpgradeConfigList).Get(prop, level);
        }
        
        /// <summary>
        /// Returns the registered CommonValue object itself, like GetLanguageConfig, rather than an
        /// entry looked up by id.
        /// </summary>
        public CommonValue GetCommonValueConfig()
        {
            return m_ConfigData[COMMON_VALUE_CONFIG] as CommonValue;
        }
        #endregion
    }
}
