//****************************************************
// cpu_battle_drop_card.cs
// ※このファイルはcsvから自動生成されます。
//****************************************************
using UnityEngine;
using System.Collections.Generic;

public class cpu_battle_drop_card
{
	public class RarityRate
	{
		public float rate;
		public int rarity;
	}

	public class Element
	{
		/// <summary>
		/// Ten rates in the rarity order N, HN, R, HR, SR, SSR, SSSR, XR, XXR, XXXR. Each is read
		/// as an integer in millionths, so 250000 in the CSV becomes 0.25.
		/// </summary>
		public float[] m_rates = null;		// レアリティ確率（基本100万/100万 = 1）
		public int m_ExceedingTheLimit;	// Nカードがもう貰えなくなる見た目、CommonDefine.NOT_DROP_CARD_INDEX_MIN以下のカードは使わない
	};

	public enum eID : int
	{
		eInvalid = -1,
		DropCard_001 = 1,
		DropCard_002 = 2,
		DropCard_003 = 3,
		DropCard_004 = 4,
		DropCard_005 = 5,
		DropCard_006 = 6,
		DropCard_007 = 7,
		DropCard_008 = 8,
		DropCard_009 = 9,
		DropCard_010 = 10,
		DropCard_011 = 11,
		DropCard_012 = 12,
		DropCard_013 = 13,
		DropCard_014 = 14,
		DropCard_015 = 15,
		DropCard_016 = 16,
		DropCard_017 = 17,
		DropCard_018 = 18,
		DropCard_019 = 19,
		DropCard_020 = 20,
		DropCard_021 = 21,
		DropCard_022 = 22,
		DropCard_023 = 23,
		DropCard_024 = 24,
		DropCard_025 = 25,
		DropCard_026 = 26,
		DropCard_027 = 27,
		DropCard_028 = 28,
		DropCard_029 = 29,
		DropCard_030 = 30,
		DropCard_031 = 31,
		DropCard_032 = 32,
		DropCard_033 = 33,
		DropCard_034 = 34,
		eMax
	}

	/// <summary>
	/// Column indices of a CSV row: 0 holds the ID name, 1 its integer value, 2 to 11 the ten
	/// rarity rates, and 12 the limit value.
	/// </summary>
	private enum eColumn : int
	{
		IDEnum = 0,
		IDEnumValue,
		N,
		HN,
		R,
		HR,
		SR,
		SSR,
		SSSR,
		XR,
		XXR,
		XXXR,
		ExceedingTheLimit
	}

	private static readonly string m_DBFile = string.Empty + "xlsDB/" + "cpu_battle_drop_card";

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

    /// <summary>
    /// Parses raw CSV text instead of a TextAsset; both overloads end in LoadParam.
    /// </summary>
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
		// Each load replaces both tables, so data from an earlier load is dropped rather than
		// merged.
		m_DB = new Dictionary<int, Element>();
		m_DBKeyList = new List<eID>();

		var rows = reader.getRowSize();

		for(int y = 0;y < rows; ++y)
		{
			// Rows with an empty first cell are skipped and produce no ID or element.
			if(reader.get(y,0) == string.Empty)
			{
				continue;
			}
				
			var idValue = reader.getInt(y,(int)eColumn.IDEnumValue);
				
			// The key list keeps row order and repeats a duplicated ID, while the dictionary keeps
			// only the last row with that ID.
			m_DBKeyList.Add((eID)idValue);

			Element add = new Element();

			add.m_rates = new float[10];
			add.m_rates[0] = ((float)reader.getInt(y,(int)eColumn.N) / 1000000f);
			add.m_rates[1] = ((float)reader.getInt(y,(int)eColumn.HN) / 1000000f);
			add.m_rates[2] = ((float)reader.getInt(y,(int)eColumn.R) / 1000000f);
			add.m_rates[3] = ((float)reader.getInt(y,(int)eColumn.HR) / 1000000f);
			add.m_rates[4] = ((float)reader.getInt(y,(int)eColumn.SR) / 1000000f);
			add.m_rates[5] = ((float)reader.getInt(y,(int)eColumn.SSR) / 1000000f);
			add.m_rates[6] = ((float)reader.getInt(y,(int)eColumn.SSSR) / 1000000f);
			add.m_rates[7] = ((float)reader.getInt(y,(int)eColumn.XR) / 1000000f);
			add.m_rates[8] = ((float)reader.getInt(y,(int)eColumn.XXR) / 1000000f);
			add.m_rates[9] = ((float)reader.getInt(y,(int)eColumn.XXXR) / 1000000f);
			add.m_ExceedingTheLimit = reader.getInt(y,(int)eColumn.ExceedingTheLimit);
			
			m_DB[idValue] = add;
		}
	}

	public static Element Get(eID id)
	{
		Element result;
        int key = (int)id;
		// An ID that no loaded row defined yields null.
		bool ret = m_DB.TryGetValue(key,out result);
		if(ret == false)
		{
			result = null;
		}
		
		return result;
	}
	
	public static List<eID> GetIDList()
	{
		// Returns the internal list itself, not a copy, so changes by callers alter the table's ID
		// order.
		return m_DBKeyList;
	}
}
