using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Class family param.
/// </summary>
public class ClanParam
{
	public class Element
	{
		public int m_Id;
		public string m_Name;
	};
	//--- enum --------------------------------
	public enum eColumn
	{
		Name = 0,
		Id,
		No,
		Max
	};
	
	//-----------------------------------------------
	// Static
	//-----------------------------------------------
	
	/// <summary>
	/// Data Based.
	/// </summary>
	static List<Element> m_DB = null;
	
	/// <summary>
	/// Load the specified text.
	/// </summary>
	/// <param name='text'>
	/// Text.
	/// </param>
	public static void Load(TextAsset text)
	{
		UnicodeCSVReader CSV = new UnicodeCSVReader(text);
		LoadParam(CSV);
		
		CSV = null;
	}
	
	/// <summary>
	/// Load the specified text.
	/// </summary>
	/// <param name='text'>
	/// Text.
	/// </param>
	public static void Load(string text)
	{
		UnicodeCSVReader CSV = new UnicodeCSVReader();
		CSV.textparse(text);
		
		LoadParam(CSV);
		
		CSV = null;
	}
	
	/// <summary>
	/// Loads the parameter.
	/// </summary>
	/// <param name='reader'>
	/// Reader.
	/// </param>
	private static void LoadParam(UnicodeCSVReader reader)
	{
		// Each load replaces the whole table; rows are kept in file order with no check for
		// duplicate ids.
		m_DB = new List<Element>();
		int i = 0;
		int num = reader.getRowSize();
		for (; i < num; ++i)
		{
			Element cel = new Element();
			// A missing or non-numeric Id cell gives 0.
			cel.m_Id = reader.getInt(i, (int)eColumn.Id);
			cel.m_Name = reader.get(i, (int)eColumn.Name);
						
			m_DB.Add(cel);
		}
	}

	public static string Get(CardParam.eFamily eID)
	{
		// The enum value is used directly as a row index, so the table rows must be ordered by
		// eFamily, not by the Id column.
		if (eID < (CardParam.eFamily)m_DB.Count)
		{
			return m_DB[(int)eID].m_Name;
		}
		return string.Empty;
	}
}
