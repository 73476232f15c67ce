/*
 * Holds the game's configuration tables, each read from an XML string with XmlSerializer. Each
 * list class's Load parses the text into a fresh instance of its own type and copies its entries
 * into a private dictionary, keyed by id or model name. It then sets the inherited IsParse flag,
 * and its Get methods look up that dictionary. Load must run before any Get, because the
 * dictionaries only exist once Load has built them. The guide list keeps its entries in document
 * order and steps through them one after another.
 */
using PureMVCFE.Common;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace XmlModel
{
    /// <summary>
    /// 新手引导配置列表
    /// </summary>
    public class GuideConfigList : ConfigDataBase, IXmlConfigData
    {
        /// <summary>
        /// Each repeated Guide element becomes one list item directly, with no wrapper element
        /// around the list.
        /// </summary>
        [XmlElement("Guide")]
        public List<GuideConfig> GuideList
        {
            get;
            set;
        }

        /// <summary>
        /// Parses into a temporary instance and takes over its list, so a second Load replaces the
        /// whole guide sequence. If parsing throws, the method leaves before IsParse is set.
        /// </summary>
        public void Load(string xmlTxt)
        {
            TextReader reader = new StringReader(xmlTxt);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(GuideConfigList));
            GuideConfigList GuideDataList = (GuideConfigList)xmlSerializer.Deserialize(reader);
            this.GuideList = GuideDataList.GuideList;
            IsParse = true;
            reader.Close();
        }

        /// <summary>
        /// Id 0 means "not started" and returns the first guide, which throws if the list is empty.
        /// Otherwise it returns the entry after the one whose ID matches, in XML order rather than
        /// numeric order. For example, with IDs 101, 102 and 103, GetNext(102) gives 103, while
        /// GetNext(103) or an unknown id gives null.
        /// </summary>
        public GuideConfig GetNext(int id)
        {
            if (id == 0)
            {
                return this.GuideList[0];
            }
            bool foundId = false;
            foreach (GuideConfig guide in this.GuideList)
            {
                // Tested before the ID comparison, so the loop returns the element that follows
                // the match and not the match itself.
                if (foundId)
                {
                    return guide;
                }
                if (guide.ID == id)
                {
                    foundId = true;
                }
            }
            // Reached when the id was the last entry or was never found; callers get null to mean
            // the sequence is finished.
            PLog.Trace("引导内容全部完成");
            return null;
        }
    }

	/// <summary>
	/// Attributes that are absent from a role element keep their defaults of 0, 0f or null.
	/// </summary>
	public class RoleDataConfig
    {
        [XmlAttribute("id")]
        public int ID { get; set; }

		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("type")]
		public int Type { get; set; }

		[XmlAttribute("attackType")]
		public int AttackType { get; set; }

		[XmlAttribute("level")]
		public int Level { get; set; }

		[XmlAttribute("hp")]
		public int HP { get; set; }

		[XmlAttribute("att")]
		public int Att { get; set; }

		[XmlAttribute("attInterval")]
		public float AttInterval { get; set; }

		[XmlAttribute("attDistance")]
		public float AttDistance { get; set; }

		[XmlAttribute("moveType")]
		public float MoveType { get; set; }

		[XmlAttribute("moveSpeed")]
		public float MoveSpeed { get; set; }

		[XmlAttribute("viewDistance")]
		public float ViewDistance { get; set; }

		[XmlAttribute("jinbi")]
		public int Jinbi { get; set; }

		[XmlAttribute("destinationControllerLost")]
		public int DestinationControllerLost { get; set; }

		[XmlAttribute("resourceID")]
		public int Resource { get; set; }

		[XmlAttribute("headImage")]
		public string HeroIcon { get; set; }

		[XmlAttribute("skill")]
		public int SkillID { get; set; }
	}

	/// <summary>
	/// 角色配置列表
	/// </summary>
    public class RoleDataConfigList : ConfigDataBase, IXmlConfigData
    {
		[XmlElement("role")]
		public List<RoleDataConfig> RoleDataList { get; set; }
		/// <summary>
		/// Stays null until Load runs, so calling Get earlier throws NullReferenceException.
		/// </summary>
		private Dictionary<int, RoleDataConfig> m_RoleDataConfigs;
		public void Load(string xmlTxt)
		{
			TextReader reader = new StringReader(xmlTxt);
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(RoleDataConfigList));
			// The local RoleDataList is the newly parsed instance, so RoleDataList.RoleDataList
			// below reads that instance's list and not this one's.
			RoleDataConfigList RoleDataList = (RoleDataConfigList)xmlSerializer.Deserialize(reader);
			m_RoleDataConfigs = new Dictionary<int, RoleDataConfig>();
			foreach (var item in RoleDataList.RoleDataList)
			{
				// The indexer assignment lets a duplicate ID overwrite the earlier entry, so the
				// last one in the XML wins instead of throwing as Add would.
				m_RoleDataConfigs[item.ID] = item;
			}
			IsParse = true;
			reader.Close();
		}

		/// <summary>
		/// 根据编号获取角色
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public RoleDataConfig Get(int id)
		{
			// Checks the key first, so an unknown id returns null instead of raising
			// KeyNotFoundException.
			if (m_RoleDataConfigs.ContainsKey(id))
			{
				return m_RoleDataConfigs[id];
			}
			else
			{
				return null;
			}
		}
	}

	public class LevelMonsterConfig
	{
		[XmlAttribute("id")]
		public int ID { get; set; }

		[XmlAttribute("num")]
		public int Num { get; set; }

		/// <summary>
		/// XmlSerializer only assigns attributes that are present. A monster element without
		/// isCountTimer therefore keeps true, and one without spawnerInterval keeps 1. For example,
		/// a monster element with only id 5 and num 3 gives IsCountTimer true and SpawnerInterval
		/// 1.
		/// </summary>
		[XmlAttribute("isCountTimer")]
		public bool IsCountTimer { get; set; } = true;

		[XmlAttribute("spawnerInterval")]
		public uint SpawnerInterval { get; set; } = 1;
	}

	public class LevelDataConfig
	{
		[XmlAttribute("id")]
		public int ID { get; set; }

		[XmlAttribute("boci")]
		public int BoCi { get; set; }

		[XmlAttribute("monsterEnhanceWave")]
		public int MonsterEnhanceWave { get; set; }

		[XmlAttribute("monsterEnhanceRoleIDAdd")]
		public int MonsterEnhanceRoleIDAdd { get; set; }

		[XmlAttribute("lastMonster")]
		public int LastMonster { get; set; }

		/// <summary>
		/// A public field rather than a property; XmlSerializer fills it the same way, from the
		/// monster children of each pass element.
		/// </summary>
		[XmlElement("monster")]
		public List<LevelMonsterConfig> MonsterConfigList;
	}

	/// <summary>
	/// 关卡配置列表
	/// </summary>
	public class LevelDataConfigList : ConfigDataBase, IXmlConfigData
	{
		[XmlElement("pass")]
		public List<LevelDataConfig> LevelDataList { get; set; }
		private Dictionary<int, LevelDataConfig> m_LevelDataConfigs;
		public void Load(string xmlTxt)
		{
			// Writes the entire raw XML text to the debug log before parsing it.
			PLog.Debug("LevelDataConfigList: {0}", xmlTxt);
			TextReader reader = new StringReader(xmlTxt);
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(LevelDataConfigList));
			LevelDataConfigList LevelDataList = (LevelDataConfigList)xmlSerializer.Deserialize(reader);
			m_LevelDataConfigs = new Dictionary<int, LevelDataConfig>();
			foreach (var item in LevelDataList.LevelDataList)
			{
				// Duplicate pass IDs resolve the same way as for roles: the last entry wins.
				m_LevelDataConfigs[item.ID] = item;
			}
			IsParse = true;
			reader.Close();
		}

		/// <summary>
		/// 根据编号获取关卡
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public LevelDataConfig Get(int id)
		{
			if (m_LevelDataConfigs.ContainsKey(id))
			{
				return m_LevelDataConfigs[id];
			}
			else
			{
				return null;
			}
		}
	}

	public class TowerDataConfig
	{
		[XmlAttribute("id")]
		public int ID { get; set; }

		[XmlAttribute("type")]
		public int Type { get; set; }

		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("level")]
		public int Level { get; set; }

		[XmlAttribute("att")]
		public int Att { get; set; }

		[XmlAttribute("attInterval")]
		public float AttInterval { get; set; }

		[XmlAttribute("towerRange")]
		public float TowerRange { get; set; }

		[XmlAttribute("cost")]
		public int Cost { get; set; }

		[XmlAttribute("resource")]
		public string Resource { get; set; }
	}

	/// <summary>
	/// 塔配置列表
	/// </summary>
	public class TowerDataConfigList : ConfigDataBase, IXmlConfigData
	{
		[XmlElement("tower")]
		public List<TowerDataConfig> TowerDataList { get; set; }
		private Dictionary<int, TowerDataConfig> m_TowerDataConfigs;
		public void Load(string xmlTxt)
		{
			TextReader reader = new StringReader(xmlTxt);
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(TowerDataConfigList));
			TowerDataConfigList TowerDataList = (TowerDataConfigList)xmlSerializer.Deserialize(reader);
			m_TowerDataConfigs = new Dictionary<int, TowerDataConfig>();
			foreach (var item in TowerDataList.TowerDataList)
			{
				// Keyed by tower ID; a later tower with the same ID replaces the earlier one.
				m_TowerDataConfigs[item.ID] = item;
			}
			IsParse = true;
			reader.Close();
		}

		/// <summary>
		/// 根据编号获取塔
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public TowerDataConfig Get(int id)
		{
			if (m_TowerDataConfigs.ContainsKey(id))
			{
				return m_TowerDataConfigs[id];
			}
			else
			{
				return null;
			}
		}
	}

	/// <summary>
	/// 动画配置
	/// </summary>
	public class ModelActionConfig
	{
		[XmlAttribute("Name")]
		public string Name { get; set; }

		[XmlAttribute("Idle")]
		public string Idle { get; set; }

		[XmlAttribute("Run")]
		public string Run { get; set; }

		[XmlAttribute("Walk")]
		public string Walk { get; set; }

		[XmlAttribute("Attack")]
		public string Attack { get; set; }

		[XmlAttribute("Attack2")]
		public string Attack2 { get; set; }

		[XmlAttribute("Dead")]
		public string Dead { get; set; }

		[XmlAttribute("Skill")]
		public string Skill { get; set; }

		[XmlAttribute("Climb")]
		public string Climb { get; set; }

		[XmlAttribute("Fly")]
		public string Fly { get; set; }

		[XmlAttribute("Jump")]
		public string Jump { get; set; }
	}

	/// <summary>
	/// 动画配置列表
	/// </summary>
	public class ModelActionConfigList : ConfigDataBase, IXmlConfigData
	{
		[XmlElement("Model")]
		public List<ModelActionConfig> ModelList { get; set; }
		/// <summary>
		/// Keyed by the model's Name string instead of a number.
		/// </summary>
		private Dictionary<string, ModelActionConfig> m_ModelActionConfigs;
		public void Load(string xmlTxt)
		{
			TextReader reader = new StringReader(xmlTxt);
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(ModelActionConfigList));
			ModelActionConfigList ModelList = (ModelActionConfigList)xmlSerializer.Deserialize(reader);

			m_ModelActionConfigs = new Dictionary<string, ModelActionConfig>();
			foreach (var model in ModelList.ModelList)
			{
				// A Model element without a Name attribute gives a null key, and the dictionary
				// indexer throws ArgumentNullException.
				m_ModelActionConfigs[model.Name] = model;
			}
			IsParse = true;
			reader.Close();
		}

		/// <summary>
		/// 根据模型名获取动画配置数据
		/// </summary>
		/// <param name="mName"></param>
		/// <returns></returns>
		public ModelActionConfig Get(string mName)
		{
			// A null mName also throws here, from ContainsKey, instead of returning null.
			if (m_ModelActionConfigs.ContainsKey(mName))
			{
				return m_ModelActionConfigs[mName];
			}
			else
			{
				return null;
			}
		}
	}

	/// <summary>
	/// 游戏攻略配置
	/// </summary>
	public class GameWikiPassConfig
	{
		private CDataReader queryContentSource;
		[XmlAttribute("id")]
		public int ID { get; set; }

		/// <summary>
		/// The typeof argument makes XmlSerializer read the Txt element as a CDataReader instance.
		/// </summary>
		[XmlElement("Txt", typeof(CDataReader))]
		public CDataReader QueryContentSource
		{
			get { return queryContentSource; }
			set { queryContentSource = value; }
		}
	}

	/// <summary>
	/// 所有游戏关卡配置
	/// </summary>
	public class GameWikiPassContentConfig
	{
		/// <summary>
		/// Filled from the Pass elements nested inside the PassList wrapper element.
		/// </summary>
		[XmlElement("Pass")]
		public List<GameWikiPassConfig> GameWikiPassList;
	}

	/// <summary>
	/// 游戏角色配置
	/// </summary>
	public class GameWikiRoleConfig
	{
		private CDataReader queryContentSource;
		[XmlAttribute("id")]
		public int ID { get; set; }

		[XmlElement("Txt", typeof(CDataReader))]
		public CDataReader QueryContentSource
		{
			get { return queryContentSource; }
			set { queryContentSource = value; }
		}
	}

	/// <summary>
	/// 游戏角色配置
	/// </summary>
	public class GameWikiRoleContentConfig
	{
		[XmlElement("Role")]
		public List<GameWikiRoleConfig> GameWikiRoleList;
	}

	/// <summary>
	/// 游戏攻略配置
	/// </summary>
	public class GameWikiDataConfigList : ConfigDataBase, IXmlConfigData
    {
		/// <summary>
		/// Maps the PassList wrapper element; if that element is missing, this stays null.
		/// </summary>
		[XmlElement("PassList")]
		public GameWikiPassContentConfig GameWikiPass { get; set; }

		private Dictionary<int, GameWikiRoleConfig> m_GameWikiRoleConfigs;

		private Dictionary<int, GameWikiPassConfig> m_GameWikiPassConfigs;

		[XmlElement("RoleList")]
		public GameWikiRoleContentConfig GameWikiRole { get; set; }

		public void Load(string xmlTxt)
		{
			TextReader reader = new StringReader(xmlTxt);
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(GameWikiDataConfigList));

			// Unlike the other Load methods, the dictionaries are replaced before parsing. A parse
			// failure therefore leaves them empty, and Get returns null.
			m_GameWikiRoleConfigs = new Dictionary<int, GameWikiRoleConfig>();
			m_GameWikiPassConfigs = new Dictionary<int, GameWikiPassConfig>();

			GameWikiDataConfigList GameWikiList = (GameWikiDataConfigList)xmlSerializer.Deserialize(reader);

			// Needs both the PassList and RoleList sections. If either is absent, its wrapper
			// property is null and the loop throws NullReferenceException.
			foreach (var item in GameWikiList.GameWikiPass.GameWikiPassList)
			{
				m_GameWikiPassConfigs[item.ID] = item;
			}

			foreach (var item in GameWikiList.GameWikiRole.GameWikiRoleList)
			{
				m_GameWikiRoleConfigs[item.ID] = item;
			}

			IsParse = true;
			reader.Close();
		}

		/// <summary>
		/// Looks up wiki text by pass id and returns null when that pass has none.
		/// </summary>
		public GameWikiPassConfig Get(int pass)
		{
			if (m_GameWikiPassConfigs.ContainsKey(pass))
			{
				return m_GameWikiPassConfigs[pass];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Same lookup for roles, using the separate role dictionary filled from RoleList.
		/// </summary>
		public GameWikiRoleConfig GetRole(int role)
		{
			if (m_GameWikiRoleConfigs.ContainsKey(role))
			{
				return m_GameWikiRoleConfigs[role];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the internal dictionary itself, so any change a caller makes to it also changes
		/// what later Get calls see.
		/// </summary>
		public Dictionary<int, GameWikiPassConfig> GameWikiPassConfigs()
		{
			return m_GameWikiPassConfigs;
		}
	}

	/// <summary>
	/// 属性等级配置
	/// </summary>
	public class PropertyUpgradeConfig
	{
		/// <summary>
		/// A plain attribute holder with no Load or lookup of its own; attributes missing from the
		/// element leave 0, 0f or null.
		/// </summary>
		[XmlAttribute("prop")]
		public int Prop { get; set; }

		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("level")]
		public int Level { get; set; }

		[XmlAttribute("value")]
		public float Value { get; set; }

		[XmlAttribute("cost")]
		public int Cost { get; set; }
	}
}
