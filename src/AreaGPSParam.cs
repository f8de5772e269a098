/*
 * Parses a comma- or tab-separated table of named points with latitude and longitude into a static
 * lookup keyed by integer ID. Load, from a TextAsset or a raw string, must run before Get or
 * GetIDList, and each call rebuilds both the dictionary and the ordered ID list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaGPSParam {
	public class Element {
		/// <summary>
		/// 地点名. 
		/// </summary>
		public string m_Name;
		
		/// <summary>
		/// 緯度
		/// </summary>

		public float m_Latitude;
		/// <summary>
		/// 経度.
		/// </summary>

		public float m_Longitude;
	}

	/// <summary>
	/// Column positions within each row, so the ID must sit in column 0.
	/// </summary>
	enum eColumn {
		e_ID = 0,
		e_Name,				// 地点名
		e_Latitude,			// 緯度
		e_Longitude,			// 経度

	}

	private static readonly string m_DBFile = "xlsDB/area_points";
	static Dictionary<int, Element> m_DB = null;
	static List<int> m_DBKeyList = null;


	public static void Load(TextAsset text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader(text);
		LoadParam(reader);
		reader = null;
	}

	public static void Load(string text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse(text);
		LoadParam(reader);
		reader = null;
	}

	private static void LoadParam(UnicodeCSVReader reader)
	{
		// Every row becomes an entry, including a header row, whose unparsable ID reads as 0. A
		// repeated ID keeps the last row's values but is listed twice.
		m_DB = new Dictionary<int, Element>();
		m_DBKeyList = new List<int>();

		int iNum = reader.getRowSize();
		int key;
		for(int i=0; i<iNum; i++)
		{
			key = reader.getInt(i, (int)eColumn.e_ID);
			m_DBKeyList.Add(key);
			Element elem = new Element();

			elem.m_Name              = reader.get(i, (int)eColumn.e_Name);
			elem.m_Latitude          = reader.getFloat(i, (int)eColumn.e_Latitude);
			elem.m_Longitude         = reader.getFloat(i, (int)eColumn.e_Longitude);

			m_DB[key] = elem;
		}
	}

	public static Element Get(int id)
	{
		Element ret;
		bool find = m_DB.TryGetValue(id, out ret);
		if(find == false)
		{
			ret = null;
		}

		return ret;
	}

	public static List<int> GetIDList()
	{
		return m_DBKeyList;
	}
}
