/*
 * Loads the level experience CSV into a two-level static map from experience table id to level to
 * experience values. CardData looks rows up with an evolution row's levelup table id and the
 * card's level. Load must run before Get or GetKeys.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardLevelParam
{
	private enum eColumn
	{
		e_Index = 0,
		e_Exp = 1,
		e_ExpNext = 2,
		e_TypeId = 3,	// 経験値テーブルID
		e_Level = 4,
	}
	public class Element
	{
		public int m_Exp;
		public int m_ExpNext;
	}
	public class ElementList
	{	//経験値、Lvを複数テーブルで持てるマスタの1行格納用コンテナ
		public Dictionary<int, Element> m_List;
	}

	
	private static Dictionary<int, ElementList> m_DB;
	private static readonly string m_DBFile = "xlsDB/commander_level";
	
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
		m_DB = new Dictionary<int, ElementList>();
		int num = reader.getRowSize();

		for(int i = 0; i < num; ++i)
		{
			Element elem = new Element();
			elem.m_Exp = reader.getInt(i, (int)eColumn.e_Exp);
			elem.m_ExpNext = reader.getInt(i, (int)eColumn.e_ExpNext);
			
			int typeId = reader.getInt(i, (int)eColumn.e_TypeId);
			int enumNum = reader.getInt(i, (int)eColumn.e_Level);
			// Rows are grouped by table id and need not be contiguous in the file.
			if (m_DB.ContainsKey(typeId))
			{	//キーが過去に登録されていれば、追加
				ElementList current = m_DB[typeId];
				// Dictionary.Add throws if one table repeats a level. The other tables here
				// overwrite duplicates instead.
				current.m_List.Add(enumNum, elem);
			}
			else
			{	//キーがなければ、格納コンテナから作成
				ElementList newList = new ElementList();
				newList.m_List = new Dictionary<int, Element>();
				newList.m_List.Add(enumNum, elem);
				m_DB.Add(typeId ,newList);
			}
		}
	}
	
	public static Element Get(int type, int lv)
	{
		Element retDB = null;
		// An unknown table id throws KeyNotFoundException, while an unknown level within a known
		// table returns null.
		ElementList eleList = m_DB[type];
		bool isValuePresent = eleList.m_List.TryGetValue(lv, out retDB);
		if (isValuePresent == false) {
			retDB = null;
		}
		return retDB;
	}
	
	public static Dictionary<int, Element>.KeyCollection GetKeys(int type)
	{
		// An unknown table id throws here as well.
		return m_DB[type].m_List.Keys;
	}
}
