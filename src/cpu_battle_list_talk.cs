/*
 * Builds an in-memory lookup table of CPU battle talk settings from a CSV-style text asset, keyed
 * by the integer in each row's second column. Load, with either overload, wraps the text in a
 * UnicodeCSVReader and hands it to LoadParam, which replaces the static dictionary and the ordered
 * key list and then fills both row by row. Get and GetIDList only read that shared static state,
 * so Load must run first. Each row becomes one Element holding a start talk id plus three parallel
 * six-slot arrays.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// このクラスを継承する場合、各メンバをpublicで宣言すること。
/// </summary>
public class cpu_battle_list_talk
{
	/// <summary>
	/// エンム定義
	/// </summary>
	public enum eID
	{
		/// <summary>
		/// The enum values are explicit and sparse, so declaration order (CpuBattle_600 comes after
		/// 9516) has no effect on any value; only the numbers matter for dictionary lookups.
		/// </summary>
		eInvalid                      = -1,
		CpuBattle_001 = 1,
		CpuBattle_002 = 2,
		CpuBattle_003 = 3,
		CpuBattle_004 = 4,
		CpuBattle_005 = 5,
		CpuBattle_006 = 6,
		CpuBattle_007 = 7,
		CpuBattle_009 = 9,
		CpuBattle_012 = 12,
		CpuBattle_014 = 14,
		CpuBattle_021 = 21,
		CpuBattle_023 = 23,
		CpuBattle_024 = 24,
		CpuBattle_030 = 30,
		CpuBattle_031 = 31,
		CpuBattle_039 = 39,
		CpuBattle_042 = 42,
		CpuBattle_045 = 45,
		CpuBattle_046 = 46,
		CpuBattle_047 = 47,
		CpuBattle_054 = 54,
		CpuBattle_056 = 56,
		CpuBattle_057 = 57,
		CpuBattle_058 = 58,
		CpuBattle_059 = 59,
		CpuBattle_062 = 62,
		CpuBattle_063 = 63,
		CpuBattle_066 = 66,
		CpuBattle_068 = 68,
		CpuBattle_100 = 100,
		CpuBattle_101 = 101,
		CpuBattle_102 = 102,
		CpuBattle_103 = 103,
		CpuBattle_104 = 104,
		CpuBattle_105 = 105,
		CpuBattle_106 = 106,
		CpuBattle_107 = 107,
		CpuBattle_108 = 108,
		CpuBattle_110 = 110,
		CpuBattle_111 = 111,
		CpuBattle_112 = 112,
		CpuBattle_114 = 114,
		CpuBattle_115 = 115,
		CpuBattle_116 = 116,
		CpuBattle_117 = 117,
		CpuBattle_118 = 118,
		CpuBattle_119 = 119,
		CpuBattle_120 = 120,
		CpuBattle_121 = 121,
		CpuBattle_122 = 122,
		CpuBattle_123 = 123,
		CpuBattle_300 = 300,
		CpuBattle_301 = 301,
		CpuBattle_302 = 302,
		CpuBattle_303 = 303,
		CpuBattle_304 = 304,
		CpuBattle_305 = 305,
		CpuBattle_306 = 306,
		CpuBattle_307 = 307,
		CpuBattle_308 = 308,
		CpuBattle_309 = 309,
		CpuBattle_310 = 310,
		CpuBattle_311 = 311,
		CpuBattle_312 = 312,
		CpuBattle_313 = 313,
		CpuBattle_400 = 400,
		CpuBattle_401 = 401,
		CpuBattle_402 = 402,
		CpuBattle_403 = 403,
		CpuBattle_404 = 404,
		CpuBattle_405 = 405,
		CpuBattle_406 = 406,
		CpuBattle_407 = 407,
		CpuBattle_408 = 408,
		CpuBattle_409 = 409,
		CpuBattle_410 = 410,
		CpuBattle_411 = 411,
		CpuBattle_412 = 412,
		CpuBattle_413 = 413,
		CpuBattle_500 = 500,
		CpuBattle_501 = 501,
		CpuBattle_502 = 502,
		CpuBattle_503 = 503,
		CpuBattle_504 = 504,
		CpuBattle_505 = 505,
		CpuBattle_507 = 507,
		CpuBattle_508 = 508,
		CpuBattle_509 = 509,
		CpuBattle_510 = 510,
		CpuBattle_511 = 511,
		CpuBattle999 = 999,
		CpuBattle1000 = 1000,
		CpuBattle2000 = 2000,
		CpuBattle2001 = 2001,
		CpuBattle2002 = 2002,
		CpuBattle2003 = 2003,
		CpuBattle2004 = 2004,
		CpuBattle2005 = 2005,
		CpuBattle2006 = 2006,
		CpuBattle2007 = 2007,
		CpuBattle2008 = 2008,
		CpuBattle2009 = 2009,
		CpuBattle2010 = 2010,
		CpuBattle2011 = 2011,
		CpuBattle2012 = 2012,
		CpuBattle2013 = 2013,
		CpuBattle2014 = 2014,
		CpuBattle2015 = 2015,
		CpuBattle2016 = 2016,
		CpuBattle2017 = 2017,
		CpuBattle2018 = 2018,
		CpuBattle2019 = 2019,
		CpuBattle2020 = 2020,
		CpuBattle2021 = 2021,
		CpuBattle2100 = 2100,
		CpuBattle2101 = 2101,
		CpuBattle2102 = 2102,
		CpuBattle2103 = 2103,
		CpuBattle2200 = 2200,
		CpuBattle2201 = 2201,
		CpuBattle2202 = 2202,
		CpuBattle2203 = 2203,
		CpuBattle2204 = 2204,
		CpuBattle9100 = 9100,
		CpuBattle9101 = 9101,
		CpuBattle9102 = 9102,
		CpuBattle9103 = 9103,
		CpuBattle9110 = 9110,
		CpuBattle9111 = 9111,
		CpuBattle9112 = 9112,
		CpuBattle9113 = 9113,
		CpuBattle9114 = 9114,
		CpuBattle9120 = 9120,
		CpuBattle9121 = 9121,
		CpuBattle9122 = 9122,
		CpuBattle9123 = 9123,
		CpuBattle9124 = 9124,
		CpuBattle9125 = 9125,
		CpuBattle9126 = 9126,
		CpuBattle9127 = 9127,
		CpuBattle9130 = 9130,
		CpuBattle9131 = 9131,
		CpuBattle9132 = 9132,
		CpuBattle9133 = 9133,
		CpuBattle9134 = 9134,
		CpuBattle9135 = 9135,
		CpuBattle9136 = 9136,
		CpuBattle9137 = 9137,
		CpuBattle9140 = 9140,
		CpuBattle9141 = 9141,
		CpuBattle9142 = 9142,
		CpuBattle9143 = 9143,
		CpuBattle9144 = 9144,
		CpuBattle9145 = 9145,
		CpuBattle9146 = 9146,
		CpuBattle9147 = 9147,
		CpuBattle9150 = 9150,
		CpuBattle9151 = 9151,
		CpuBattle9152 = 9152,
		CpuBattle9153 = 9153,
		CpuBattle9154 = 9154,
		CpuBattle9155 = 9155,
		CpuBattle9156 = 9156,
		CpuBattle9157 = 9157,
		CpuBattle9160 = 9160,
		CpuBattle9161 = 9161,
		CpuBattle9162 = 9162,
		CpuBattle9163 = 9163,
		CpuBattle9170 = 9170,
		CpuBattle9171 = 9171,
		CpuBattle9172 = 9172,
		CpuBattle9173 = 9173,
		CpuBattle9174 = 9174,
		CpuBattle9175 = 9175,
		CpuBattle9176 = 9176,
		CpuBattle9177 = 9177,
		CpuBattle9179 = 9179,
		CpuBattle9180 = 9180,
		CpuBattle9181 = 9181,
		CpuBattle9182 = 9182,
		CpuBattle9183 = 9183,
		CpuBattle9184 = 9184,
		CpuBattle9185 = 9185,
		CpuBattle9186 = 9186,
		CpuBattle9187 = 9187,
		CpuBattle9188 = 9188,
		CpuBattle9190 = 9190,
		CpuBattle9191 = 9191,
		CpuBattle9192 = 9192,
		CpuBattle9193 = 9193,
		CpuBattle9194 = 9194,
		CpuBattle9195 = 9195,
		CpuBattle9196 = 9196,
		CpuBattle9197 = 9197,
		CpuBattle9200 = 9200,
		CpuBattle9201 = 9201,
		CpuBattle9202 = 9202,
		CpuBattle9203 = 9203,
		CpuBattle9204 = 9204,
		CpuBattle9205 = 9205,
		CpuBattle9206 = 9206,
		CpuBattle9207 = 9207,
		CpuBattle9198 = 9198,
		CpuBattle9199 = 9199,
		CpuBattle9208 = 9208,
		CpuBattle9209 = 9209,
		CpuBattle9210 = 9210,
		CpuBattle9211 = 9211,
		CpuBattle9212 = 9212,
		CpuBattle9213 = 9213,
		CpuBattle9214 = 9214,
		CpuBattle9215 = 9215,
		CpuBattle9216 = 9216,
		CpuBattle9217 = 9217,
		CpuBattle9220 = 9220,
		CpuBattle9221 = 9221,
		CpuBattle9222 = 9222,
		CpuBattle9223 = 9223,
		CpuBattle9224 = 9224,
		CpuBattle9225 = 9225,
		CpuBattle9226 = 9226,
		CpuBattle9227 = 9227,
		CpuBattle9230 = 9230,
		CpuBattle9231 = 9231,
		CpuBattle9232 = 9232,
		CpuBattle9233 = 9233,
		CpuBattle9234 = 9234,
		CpuBattle9235 = 9235,
		CpuBattle9240 = 9240,
		CpuBattle9241 = 9241,
		CpuBattle9242 = 9242,
		CpuBattle9250 = 9250,
		CpuBattle9251 = 9251,
		CpuBattle9252 = 9252,
		CpuBattle9260 = 9260,
		CpuBattle9261 = 9261,
		CpuBattle9262 = 9262,
		CpuBattle9270 = 9270,
		CpuBattle9271 = 9271,
		CpuBattle9272 = 9272,
		CpuBattle9280 = 9280,
		CpuBattle9281 = 9281,
		CpuBattle9282 = 9282,
		CpuBattle9290 = 9290,
		CpuBattle9300 = 9300,
		CpuBattle9301 = 9301,
		CpuBattle9302 = 9302,
		CpuBattle9310 = 9310,
		CpuBattle9311 = 9311,
		CpuBattle9312 = 9312,
		CpuBattle9410 = 9410,
		CpuBattle9411 = 9411,
		CpuBattle9412 = 9412,
		CpuBattle9513 = 9513,
		CpuBattle9514 = 9514,
		CpuBattle9515 = 9515,
		CpuBattle9516 = 9516,
		CpuBattle_600 = 600,
		CpuBattle9900 = 9900,
		CpuBattle9901 = 9901,
		CpuBattle9902 = 9902,
		CpuBattle9903 = 9903,
		CpuBattle9904 = 9904,
		CpuBattle9905 = 9905,
		CpuBattle9906 = 9906,
		CpuBattle9907 = 9907,
		CpuBattle9908 = 9908,
		CpuBattle9909 = 9909,
		CpuBattle9910 = 9910,
		CpuBattle9911 = 9911,
		CpuBattle9912 = 9912,
		CpuBattle9913 = 9913,
		CpuBattle9914 = 9914,
		CpuBattle9915 = 9915,
		CpuBattle9916 = 9916,
		CpuBattle9917 = 9917,
		CpuBattle9918 = 9918,
		CpuBattle9919 = 9919,
		CpuBattle9920 = 9920,
		CpuBattle9921 = 9921,
		CpuBattle9922 = 9922,
		CpuBattle9923 = 9923,
		CpuBattle9924 = 9924,
		CpuBattle9925 = 9925,
		CpuBattle9926 = 9926,
		CpuBattle9927 = 9927,
		CpuBattle9928 = 9928,
		CpuBattle9929 = 9929,
		CpuBattle9930 = 9930,
		CpuBattle9931 = 9931,
		CpuBattle9932 = 9932,
		CpuBattle9933 = 9933,
		CpuBattle9934 = 9934,
		CpuBattle9935 = 9935,
		/// <summary>
		/// With no explicit value, eMax takes one more than the member before it, so it is 9936
		/// here.
		/// </summary>
		eMax                          //終端
	}

	/// <summary>
	/// パラメータ
	/// </summary>
	public class Element
	{
        /// <summary>
        /// Filled from the column after the id column; kept as a plain int, not an eID.
        /// </summary>
        public int m_StartBattleTalkID;
        /// <summary>
        /// The three arrays are parallel: index k in each holds the values of the k-th
        /// party/talk/D-talk column group of the same row.
        /// </summary>
        public int[] m_BattleTalkPartyID;
        public int[] m_BattleTalkID;
        public int[] m_BattleDTalkID;
        	}
	
	/// <summary>
	/// カラム位置の指定
	/// </summary>
	private enum eColumn
	{
		IDEnum = 0,
		IDEnumValue = 1,
		StartBattleTalkID = 2,
		/// <summary>
		/// Each of the six groups is three consecutive columns, so group n (1-based) starts at
		/// column 3n; for example group 3 is columns 9, 10 and 11.
		/// </summary>
		BattleTalkPartyID_1 = 3,
		BattleTalkID_1 = 4,
		BattleDTalkID_1 = 5,
		BattleTalkPartyID_2 = 6,
		BattleTalkID_2 = 7,
		BattleDTalkID_2 = 8,
		BattleTalkPartyID_3 = 9,
		BattleTalkID_3 = 10,
		BattleDTalkID_3 = 11,
		BattleTalkPartyID_4 = 12,
		BattleTalkID_4 = 13,
		BattleDTalkID_4 = 14,
		BattleTalkPartyID_5 = 15,
		BattleTalkID_5 = 16,
		BattleDTalkID_5 = 17,
		BattleTalkPartyID_6 = 18,
		BattleTalkID_6 = 19,
		BattleDTalkID_6 = 20
	}

	private static readonly string m_DBFile = "xlsDB/cpu_battle_list_talk"; // DB名

	/// <summary>
	/// Keyed by the raw integer id rather than eID, so Get casts its argument to int before looking
	/// it up; null until a Load overload has run.
	/// </summary>
	private static Dictionary<int, Element> m_DB;
	/// <summary>
	/// Row ids in file order, including any repeated id, whereas the dictionary keeps one entry per
	/// id.
	/// </summary>
	private static List<eID> m_DBKeyList;

	//----------------------------------------
	// パブリック
	//----------------------------------------

	/// <summary>
	/// 読み込み。
	/// 起動時に1回だけ呼んでください。
	/// </summary>
	public static void Load(TextAsset text)
	{
		// Both overloads differ only in how the reader gets its text; all parsing happens in
		// LoadParam.
		UnicodeCSVReader reader = new UnicodeCSVReader(text);
		LoadParam(reader);
		reader = null;
	}

    public static void Load(string text)
    {
		// The parameterless reader needs textparse before LoadParam can read rows from it.
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse(text);
        LoadParam(reader);
		reader = null;
    }

	private static void LoadParam( UnicodeCSVReader reader )
	{
		// Fresh collections are assigned on each load, so a second Load discards earlier data, and
		// a list obtained earlier from GetIDList still refers to the old list.
		m_DB    = new Dictionary<int, Element>();
		m_DBKeyList = new List<eID>();

		// The row count is read once into index before the loop starts.
		for (int index = reader.getRowSize(), i = 0; i < index; i++)
		{
			// Only an exactly empty first cell skips a row; any other content in it, even
			// whitespace, means the row is parsed and its id read from the second cell.
			if (reader.get(i, 0) == string.Empty)        //A列が空の行は無視
			{
				continue;
			}

			// The id comes from a fixed column 1, which matches eColumn.IDEnumValue; the label in
			// column 0 is used only for the skip test.
			int id = reader.getInt(i, 1);
			// The cast does not check that id is a declared eID member, so an unlisted number is
			// still recorded and retrievable.
			m_DBKeyList.Add( (eID)id );

			Element param = new Element();

			// Every field is read with getInt, so each of these cells is treated as an integer.
			param.m_StartBattleTalkID	= reader.getInt(i, (int)eColumn.StartBattleTalkID);	
			// The array length of six matches the six column groups in eColumn; adding a seventh
			// group needs both a larger array and new column entries.
			param.m_BattleTalkPartyID  = new int[6];
			param.m_BattleTalkID       = new int[6];
			param.m_BattleDTalkID      = new int[6];
			// Slot 0 reads columns 3, 4 and 5, slot 1 reads 6, 7 and 8, and so on up to slot 5 at
			// columns 18, 19 and 20.
			param.m_BattleTalkPartyID[0]	= reader.getInt(i, (int)eColumn.BattleTalkPartyID_1);	
			param.m_BattleTalkID[0]		= reader.getInt(i, (int)eColumn.BattleTalkID_1);	
			param.m_BattleDTalkID[0]		= reader.getInt(i, (int)eColumn.BattleDTalkID_1);
			param.m_BattleTalkPartyID[1]	= reader.getInt(i, (int)eColumn.BattleTalkPartyID_2);	
			param.m_BattleTalkID[1]		= reader.getInt(i, (int)eColumn.BattleTalkID_2);	
			param.m_BattleDTalkID[1]		= reader.getInt(i, (int)eColumn.BattleDTalkID_2);
			param.m_BattleTalkPartyID[2]	= reader.getInt(i, (int)eColumn.BattleTalkPartyID_3);	
			param.m_BattleTalkID[2]		= reader.getInt(i, (int)eColumn.BattleTalkID_3);	
			param.m_BattleDTalkID[2]		= reader.getInt(i, (int)eColumn.BattleDTalkID_3);
			param.m_BattleTalkPartyID[3]	= reader.getInt(i, (int)eColumn.BattleTalkPartyID_4);	
			param.m_BattleTalkID[3]		= reader.getInt(i, (int)eColumn.BattleTalkID_4);	
			param.m_BattleDTalkID[3]		= reader.getInt(i, (int)eColumn.BattleDTalkID_4);
			param.m_BattleTalkPartyID[4]	= reader.getInt(i, (int)eColumn.BattleTalkPartyID_5);	
			param.m_BattleTalkID[4]		= reader.getInt(i, (int)eColumn.BattleTalkID_5);	
			param.m_BattleDTalkID[4]		= reader.getInt(i, (int)eColumn.BattleDTalkID_5);
			param.m_BattleTalkPartyID[5]	= reader.getInt(i, (int)eColumn.BattleTalkPartyID_6);	
			param.m_BattleTalkID[5]		= reader.getInt(i, (int)eColumn.BattleTalkID_6);	
			// The indexer assignment means that when two rows share an id, the later row replaces
			// the earlier one, while m_DBKeyList holds that id twice.
			param.m_BattleDTalkID[5]		= reader.getInt(i, (int)eColumn.BattleDTalkID_6);			m_DB[id] = param;
		}
	}

	/// <summary>
	/// 取得
	/// </summary>
	public static Element Get(eID id)
	{
		Element ret;
		// If Load has not run, m_DB is null and this call throws NullReferenceException instead of
		// returning null.
		bool bSuccess = m_DB.TryGetValue((int)id, out ret);
		if (bSuccess == false)
		{
			ret = null;
		}
		return ret;
	}

	/// <summary>
	/// IDREFセクションの値のリストを取得
	/// </summary>
	public static List<eID> GetIDList()
	{
		// Returns the stored list itself, not a copy, so changes made by a caller alter what every
		// later caller sees.
		return m_DBKeyList;
	}
}
