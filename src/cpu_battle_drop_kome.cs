//****************************************************
// cpu_battle_drop_kome.cs
// ※このファイルはcsvから自動生成されます。
//****************************************************
using UnityEngine;
using System.Collections.Generic;

public class cpu_battle_drop_kome
{
	public class Element
	{
		public int m_Type;		
		public int m_Kome;
		public float m_Rate;
	};

	public enum eID : int
	{
		eInvalid = -1,
		DropKome_001 = 1,
		DropKome_002 = 2,
		DropKome_003 = 3,
		DropKome_004 = 4,
		DropKome_005 = 5,
		DropKome_006 = 6,
		DropKome_007 = 7,
		DropKome_008 = 8,
		DropKome_009 = 9,
		DropKome_010 = 10,
		DropKome_011 = 11,
		DropKome_012 = 12,
		DropKome_013 = 13,
		DropKome_014 = 14,
		DropKome_015 = 15,
		eMax
	}

	private enum eColumn : int
	{
		IDEnum = 0,
		IDEnumValue,
		Type,
		Kome,
		Rate,
	}

	private static readonly string m_DBFile = string.Empty + "xlsDB/" + "cpu_battle_drop_kome";

	// ID列挙型/ 列の値   enum全整数値をキーとしたdictionary  
	private static Dictionary<int, Element> m_DB = null;
	// ID列挙型/ 行の値   行数順保持用List 
	private static List<eID> m_DBKeyList = null;

	/// <summary>
	/// ボタンでの生成用ロード処理
    /// CSVをパースする
	/// </summary>
	/// <param name='text'>
	/// CSVテキスト
	/// </param>
	public static void Load(TextAsset text)
	{
		UnicodeCSVReader csv = null;
		csv = new UnicodeCSVReader(text);

		LoadParam(csv);
		csv = null;
	}

    public static void Load(string text)
    {
		UnicodeCSVReader csv = null;
		csv = new UnicodeCSVReader();
		csv.textparse(text);
		
        LoadParam(csv);
		csv = null;
	}

    private static void LoadParam(UnicodeCSVReader reader)
	{
		// Each call replaces both tables rather than merging into them.
		m_DB = new Dictionary<int, Element>();
		m_DBKeyList = new List<eID>();

		var rows = reader.getRowSize();

		for(int y = 0;y < rows; ++y)
		{
			// Rows whose first cell is empty are skipped.
			if(reader.get(y,0) == string.Empty)
			{
				continue;
			}
				
			var idValue = reader.getInt(y,(int)eColumn.IDEnumValue);
				
			// Row order is kept here, and a repeated ID appears twice, while the dictionary keeps
			// only the last row for it.
			m_DBKeyList.Add((eID)idValue);

			Element add = new Element();

			add.m_Type = reader.getInt(y,(int)eColumn.Type);
			add.m_Kome = reader.getInt(y,(int)eColumn.Kome);
			// The CSV stores the rate in millionths, so 500000 becomes 0.5.
			add.m_Rate = ((float)reader.getInt(y,(int)eColumn.Rate) / 1000000f);
			
			m_DB[idValue] = add;
		}
	}

	public static Element Get(eID id)
	{
		Element result;
        int key = (int)id;
		// Returns null when no loaded row had this ID.
		bool ret = m_DB.TryGetValue(key,out result);
		if(ret == false)
		{
			result = null;
		}
		
		return result;
	}
	
	public static List<eID> GetIDList()
	{
		// Hands out the internal list, so callers see and can change the loaded order.
		return m_DBKeyList;
	}
}
