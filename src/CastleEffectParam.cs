/*
 * Loads the castle effect CSV into a dictionary keyed by the EnumValue column and also records the
 * ids in row order. Rows whose Enum cell is empty are skipped. Get returns null for an unknown id.
 * GetIDList hands out the list itself, so a caller's changes affect later callers. Each Load
 * replaces both collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class CastleEffectParam
{
	private static readonly string m_DBFile = "xlsDB/CastleEffectParam";

	public enum eColumn
	{
		e_Enum = 0,
		e_EnumValue,
		e_Name,
		e_Kana,
		e_OpenLordLv,
		e_DispFlag,
		e_Cost,
		e_ABID,
		e_IconName,
		e_Explanation,
		e_OpenExplanation,
	}

	public enum eID
	{
		eInvalid = -1,
		eEffect_00001_001 = 1001,
		eEffect_00002_001 = 2001,
		eEffect_00003_001 = 3001,
		eEffect_00004_001 = 4001,
		eMax,
	}

	public class Element
	{
		public string m_Name;
		public string m_Kana;
		public int m_OpenLordLv;
		public bool m_DispFlag;
		public bool m_LateDispFlag;
		public int m_Cost;
		public ABVersionParam.eID m_ABID;
		public string m_IconName;
		public string m_Explanation;
		public string m_OpenExplanation;
	}

	private static Dictionary<int, Element> m_DB;
	private static List<eID> m_DBKeyList;

	public static void Load(TextAsset text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader(text);

		LoadParam(reader);

		reader = null;
	}

	public static void Load(string text) {
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse(text);
		LoadParam(reader);

		reader = null;
	}

	private static void LoadParam(UnicodeCSVReader reader)
	{
		m_DB = new Dictionary<int, Element>();
		m_DBKeyList = new List<eID> ();
		int num = reader.getRowSize();


		for (int i = 0; i < num; ++i)
		{
			// A skipped row is neither listed nor stored.
			if (reader.get(i, (int)eColumn.e_Enum) == string.Empty)
			{
				continue;
			}

			int enumNum = reader.getInt(i, (int)eColumn.e_EnumValue);
			// The id is listed before storing, so a repeated EnumValue appears twice in the list
			// while the dictionary keeps the last row.
			m_DBKeyList.Add ((eID)enumNum);
			Element elem = new Element();
			elem.m_Name = reader.get(i, (int)eColumn.e_Name);
			elem.m_Kana = reader.get(i, (int)eColumn.e_Kana);
			elem.m_OpenLordLv = reader.getInt(i, (int)eColumn.e_OpenLordLv);
			// A DispFlag of 0 gives false/false, 1 gives true/false and 2 gives true/true for
			// display and late display.
			elem.m_DispFlag = reader.getInt(i, (int)eColumn.e_DispFlag) != 0;
			elem.m_LateDispFlag = reader.getInt(i, (int)eColumn.e_DispFlag) == 2;
			elem.m_Cost = reader.getInt(i, (int)eColumn.e_Cost);
			elem.m_ABID = (ABVersionParam.eID)reader.getInt (i, (int)eColumn.e_ABID);
			elem.m_IconName = reader.get(i, (int)eColumn.e_IconName);

			elem.m_Explanation = reader.get(i, (int)eColumn.e_Explanation);
			elem.m_OpenExplanation = reader.get(i, (int)eColumn.e_OpenExplanation);
			//改行対応
			elem.m_Explanation = elem.m_Explanation.Replace("<br>", "\n");
			// Every "<br>" in both texts becomes a newline.
			elem.m_OpenExplanation = elem.m_OpenExplanation.Replace("<br>", "\n");
			m_DB[enumNum] = elem;
		}
	}

	public static Element Get(eID id)
	{
		Element elem;
		bool isValuePresent = m_DB.TryGetValue ((int)id, out elem);
		if (isValuePresent == false) {
			elem = null;
		}
		return elem;
	}

	public static List<eID> GetIDList()
	{
		// The same list instance is returned, not a copy.
		return m_DBKeyList;
	}
}
