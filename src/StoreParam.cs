/*
 * Loads the storage capacity CSV into two static tables keyed by level: one for rice store rows
 * and one for money store rows. Rows of any other building class are dropped. Get picks the table
 * by class and returns null when nothing matches. Get before Load throws, since only Load creates
 * the dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreParam
{
	public enum eColumn
	{
		e_Class = 0,
		e_Lv,
		e_StoreMax,
		Max
	}

	public class Element
	{
		public int m_Lv;
		public int m_StoreMax;
	}

	private static Dictionary<int, Element> m_KomeDB;
	private static Dictionary<int, Element> m_ZeniDB = null;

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
		m_ZeniDB = new Dictionary<int, Element>();
		m_KomeDB = new Dictionary<int, Element>();
		int num = reader.getRowSize();
		
		for(int i = 0; i < num; ++i)
		{
			Element elem = new Element();
			elem.m_Lv = reader.getInt(i, (int)eColumn.e_Lv);
			elem.m_StoreMax = reader.getInt(i, (int)eColumn.e_StoreMax);

			// The class column is read as an int and cast to the building class enum.
			int value = (int)reader.getInt(i, (int)eColumn.e_Class);
			BuildingParam.eBuildingClass cls = (BuildingParam.eBuildingClass)value;

			if (cls == BuildingParam.eBuildingClass.eRiceStore)
			{
				// A repeated level within a class overwrites the earlier row.
				m_KomeDB[elem.m_Lv] = elem;
			}
			else if (cls == BuildingParam.eBuildingClass.eMoneyStore)
			{
				m_ZeniDB[elem.m_Lv] = elem;
			}
		}
	}

	public static Element Get(int lv, BuildingParam.eBuildingClass buildingClass)
	{
		Element elem = null;
		bool isValuePresent = false;

		if (buildingClass == BuildingParam.eBuildingClass.eRiceStore)
		{
			isValuePresent = m_KomeDB.TryGetValue(lv, out elem);
		}
		else if (buildingClass == BuildingParam.eBuildingClass.eMoneyStore)
		{
			isValuePresent = m_ZeniDB.TryGetValue(lv, out elem);
		}

		// Any other class skips both lookups and leaves this false, so it returns null, as an
		// unknown level does.
		if (isValuePresent == false)
		{
			elem = null;
		}
		return elem;
	}
}
