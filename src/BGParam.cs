/*
 * Holds the background table as static state loaded from CSV text, either a TextAsset or a string.
 * Each row with a non-empty first column becomes an Element keyed by its numeric id column, and
 * the id is also appended to a key list in row order. Get and GetIDList read this shared state.
 * Each Load replaces both collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGParam
{
	public class Element
	{
		public string			m_Name;
		public string			m_Kana;
		public int				m_OpenLordLv;
		public bool				m_DispFlag;
		public bool				m_LateDispFlag;
		public int				m_Cost;
		public ABVersionParam.eID m_AtlasABID_Day;
		public Color			m_GridColorDay;
		public Color			m_GridColorNight;
		public string			m_IconName;
		public string			m_Explanation;
		public string			m_OpenExplanation;
	}

	/// <summary>
	/// Column indices in CSV order. There is no late-display column: m_LateDispFlag is derived from
	/// e_DispFlag.
	/// </summary>
	public enum eColumn
	{
		e_Enum = 0,
		e_EnumValue,
		e_Name,
		e_Kana,
		e_OpenLordLv,
		e_DispFlag,
		e_Cost,
		e_AtlasABID_Day,
		e_GridColor_Day_R,
		e_GridColor_Day_G,
		e_GridColor_Day_B,
		e_GridColor_Night_R,
		e_GridColor_Night_G,
		e_GridColor_Night_B,
		e_IconName,
		e_Explanation,
		e_OpenExplanation,
	}

	public enum eID
	{
		eInvalid = -1,

		//BG
		eBG_00000_001 = 1,
		eBG_00000_002 = 2,
		eBG_00000_003 = 3,
		eBG_00000_004 = 4,

		eBG_00001_001 = 1001,
		eBG_00001_002 = 1002,
		eBG_00001_003 = 1003,
		eBG_00001_004 = 1004,

		eBG_00002_001 = 2001,

		/// <summary>
		/// Takes the value 2002, one past the last id; it is not a count of entries.
		/// </summary>
		eMax,// MAX.
	}
	
	/// <summary>
	/// Null until Load runs; Get throws before then.
	/// </summary>
	static private Dictionary<int, Element> m_DB = null;
	/// <summary>
	/// Keeps CSV row order. A repeated id is listed twice here, while m_DB keeps only the last row
	/// for it.
	/// </summary>
	static private List<BGParam.eID> m_DBKeyList;

	/// <summary>
	/// Load the specified text.
	/// </summary>
	/// <param name="text">Text.</param>
	static public void Load(TextAsset text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader(text);
		
		LoadParam(reader);
		
		reader = null;
	}

	static public void Load(string text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse(text);

		LoadParam(reader);
		
		reader = null;
	}
	
	static private void LoadParam(UnicodeCSVReader reader)
	{
		// New collections are built, so a reload drops every row from the previous load.
		m_DB = new Dictionary<int, BGParam.Element>();
		m_DBKeyList = new List<BGParam.eID>();

		int index;
		int size = reader.getRowSize();
		
		for (index = 0; index < size; ++index) {
			// Rows with an empty enum column, such as blank lines, are skipped entirely.
			if (reader.get(index, (int)BGParam.eColumn.e_Enum) == string.Empty)
			{
				continue;
			}

			int id = reader.getInt(index, (int)BGParam.eColumn.e_EnumValue);
			m_DBKeyList.Add((BGParam.eID)id);
			BGParam.Element param = new BGParam.Element();

			param.m_Name						= reader.get(index, (int)BGParam.eColumn.e_Name);
			param.m_Kana						= reader.get(index, (int)BGParam.eColumn.e_Kana);
			param.m_OpenLordLv					= reader.getInt(index, (int)BGParam.eColumn.e_OpenLordLv);
			// One column drives two flags: 0 gives neither, 1 gives display only, and 2 gives both
			// display and late display.
			param.m_DispFlag					= (reader.getInt(index, (int)BGParam.eColumn.e_DispFlag) != 0);
			param.m_LateDispFlag				= (reader.getInt(index, (int)BGParam.eColumn.e_DispFlag) == 2);
			param.m_Cost						= reader.getInt(index, (int)BGParam.eColumn.e_Cost);
			param.m_AtlasABID_Day				= (ABVersionParam.eID)reader.getInt(index, (int)BGParam.eColumn.e_AtlasABID_Day);
			// CSV stores 0–255 channel values, scaled to Unity's 0–1 range; e.g. 128 becomes about
			// 0.502. The three-argument Color constructor sets alpha to 1.
			param.m_GridColorDay				= new Color(
				reader.getInt(index, (int)BGParam.eColumn.e_GridColor_Day_R) / 255f,
				reader.getInt(index, (int)BGParam.eColumn.e_GridColor_Day_G) / 255f,
				reader.getInt(index, (int)BGParam.eColumn.e_GridColor_Day_B) / 255f
				);
			param.m_GridColorNight				= new Color(
				reader.getInt(index, (int)BGParam.eColumn.e_GridColor_Night_R) / 255f,
				reader.getInt(index, (int)BGParam.eColumn.e_GridColor_Night_G) / 255f,
				reader.getInt(index, (int)BGParam.eColumn.e_GridColor_Night_B) / 255f
				);
			param.m_IconName					= reader.get(index, (int)BGParam.eColumn.e_IconName);
			param.m_Explanation                 = reader.get(index, (int)BGParam.eColumn.e_Explanation);
			param.m_OpenExplanation             = reader.get(index, (int)BGParam.eColumn.e_OpenExplanation);
			// 改行文字を変換
			param.m_Explanation                 = param.m_Explanation.Replace("<br>", "\n");
			param.m_OpenExplanation             = param.m_OpenExplanation.Replace("<br>", "\n");

			// The indexer overwrites, so a later row with the same id replaces the earlier one.
			m_DB[id] = param;
		}
	}

	/// <summary>
	/// Get the specified id.
	/// </summary>
	/// <param name="id">Identifier.</param>
	static public BGParam.Element	Get					(BGParam.eID id)
	{
		Element param;
		// An unknown id yields null rather than an exception; BGManager's reward handlers rely on
		// this null check.
		bool isContain		= m_DB.TryGetValue((int)id, out param);
		if (!isContain) {
			param	= null;
		}
		return param;
	}

	/// <summary>
	/// Get IDList
	/// </summary>
	/// <returns></returns>
	static public List<BGParam.eID> GetIDList()
	{
		// Returns the live list, not a copy, so callers that modify it change the table's key
		// list.
		return m_DBKeyList;
	}
}
