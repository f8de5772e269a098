/*
 * Builds an in-memory table of CPU battle definitions from CSV text and serves lookups from it.
 * Either Load overload wraps the text in a UnicodeCSVReader and hands it to LoadParam, which
 * discards any earlier table and turns each non-empty row into one Element. The Element is stored
 * in the static dictionary under its integer ID, and the ID is appended to the static key list in
 * row order. Get and GetIDList only read those two static collections, so a Load call must come
 * first; before it both collections are null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameServer;
public class cpu_battle_list
{

	/// <summary>
	/// Keyed by the raw integer read from the IDEnumValue column, not by eID, so a row whose ID is
	/// not declared in eID is still stored. The whole dictionary is replaced on every load; nothing
	/// is merged.
	/// </summary>
	private static Dictionary<int, Element> m_DB; // 주 데이터베이스, static

	/// <summary>
	/// Holds every loaded row's ID in file order. A duplicated ID is added twice here but occupies
	/// a single dictionary entry, so this list can be longer than m_DB.
	/// </summary>
	private static List<eID>               m_DBKeyList;

	private static readonly string m_DBFile = "xlsDB/cpu_battle_list";

//////////////////////////////////////////////////////////////////////////////////////

	public static void Load(TextAsset text)
	{
		// The TextAsset overload lets the reader take the asset directly, while the string
		// overload below must parse first.
		UnicodeCSVReader _reader = new UnicodeCSVReader(text);
		// LoadParam rebuilds both static collections, so calling Load a second time fully replaces
		// the earlier table.
		LoadParam(_reader);
		_reader = null;
	}

//////////////////////////////////////////////////////////////////////////////////////

	public static void Load(string text)
	{
		UnicodeCSVReader _reader = new UnicodeCSVReader();
		// Parsing must happen before LoadParam, because LoadParam reads rows and their count from
		// the reader immediately.
		_reader.textparse(text);
		LoadParam(_reader);
		_reader = null;
	}

//////////////////////////////////////////////////////////////////////////////////////

	private static void LoadParam(UnicodeCSVReader reader)
	{
		// A new dictionary is created rather than cleared, so any caller that kept the old one
		// holds stale data.
		m_DB = new Dictionary<int, Element>();

		m_DBKeyList = new List<eID>();

		// The row count is read once; the loop visits rows 0 to rowMax - 1, including any header
		// rows the reader reports.
		int _reader_rowMax = reader.getRowSize();

		for (int i = 0; i < _reader_rowMax; i++)
		{
			// 비어있는 라인은 패스
			if (reader.get(i, (int)eColumn.IDEnum) == string.Empty)
			{
				// A skipped row contributes nothing to either collection, so it needs no ID or
				// other data.
				continue;
			}

			// The ID is taken from the second column; the first column is only tested for
			// emptiness and is never stored.
			int _id = reader.getInt(i, (int)eColumn.IDEnumValue); // ID
			
			// The cast does not check that the value is a declared eID member; for example, a row
			// with ID 8 yields (eID)8 even though no member has that value.
			m_DBKeyList.Add((eID)_id);

			Element new_data = new Element();

			new_data.m_Name             = reader.get(i,       (int)eColumn.Name);
			new_data.m_MapID            = reader.getInt(i,    (int)eColumn.MapID);
			new_data.m_InitPosID        = reader.getInt(i,    (int)eColumn.InitPosID);
			// Only a cell equal to exactly 1 gives true; 0, 2 or -1 all give false. m_reinforce
			// below follows the same rule.
			new_data.m_ConstPos         = (reader.getInt(i,   (int)eColumn.ConstPos) == 1);

			new_data.m_Type             = reader.getInt(i,    (int)eColumn.Type);
			new_data.m_Rule             = reader.getInt(i, (int) eColumn.Rule);
			// The integer is cast to eBattleEnvironment without a range check.
			new_data.m_Environment      = (eBattleEnvironment)reader.getInt(i, (int)eColumn.Environment);

			new_data.m_Turn             = reader.getInt(i,    (int)eColumn.Turn);
			new_data.m_Debug            = reader.getInt(i,    (int)eColumn.Debug);
			new_data.m_UnitMax          = reader.getInt(i,    (int)eColumn.UnitMax);
			new_data.m_LvMin            = reader.getInt(i,    (int)eColumn.LvMin);
			new_data.m_LvMax            = reader.getInt(i,    (int)eColumn.LvMax);
			new_data.m_CostMax          = reader.getInt(i,    (int)eColumn.CostMax);

			new_data.m_Zeni             = reader.getInt(i,    (int)eColumn.Zeni);
			new_data.m_Kome             = reader.getInt(i,    (int)eColumn.Kome);
			new_data.m_Ryo              = reader.getInt(i,    (int)eColumn.Ryo);
			new_data.m_Exp              = reader.getInt(i,    (int)eColumn.Exp);
			new_data.m_CardID			= reader.getInt(i,    (int)eColumn.CardID);
			// The two factor columns are read as floats; every other numeric column in this row is
			// read as an int.
			new_data.m_RewardFactor     = reader.getFloat(i,  (int)eColumn.RewardFactor);
			new_data.m_DropFactor       = reader.getFloat(i,  (int)eColumn.DropFactor);
			new_data.m_DropCardType     = reader.getInt(i,    (int)eColumn.DropCardType);
			new_data.m_DropZeniType     = reader.getInt(i,    (int)eColumn.DropZeniType);
			new_data.m_DropKomeType     = reader.getInt(i,    (int)eColumn.DropKomeType);

			// Stored as a plain int even though eFirstMove lists first-move choices, so any
			// integer in the CSV is kept unchanged.
			new_data.m_SideFirst		= reader.getInt(i, (int) eColumn.SideFirst);
			new_data.m_Description      = reader.get(i,       (int)eColumn.Description);

			// Each row always gets exactly 25 slots per array, whatever the row holds, so index 0
			// to 24 is always valid on a loaded Element.
			new_data.m_Party = new int[25];
			new_data.m_AILevel = new int[25];
			new_data.m_AIType = new eAIType[25];

			// Slot j reads the (j+1)th Party/AILevel/AIType triple. The columns are interleaved,
			// so each step advances by 3.
			for (int j = 0; j < 25; j++)
			{
				// Party1 is column 27, so j = 2 reads column 33 (Party3) and j = 24 reads column
				// 99 (Party25). This relies on eColumn keeping every triple contiguous and in
				// Party, AILevel, AIType order.
				new_data.m_Party[j]   = reader.getInt(i, (int)eColumn.Party1   + j * 3);
				new_data.m_AILevel[j] = reader.getInt(i, (int)eColumn.AILevel1 + j * 3);
				// AIType1 is column 29; j = 24 reads 29 + 72 = 101, which is AIType25, the last
				// column before Intelligence at 102. A cell of -1 casts to eAIType.None.
				new_data.m_AIType[j]  = (eAIType)reader.getInt(i, (int)eColumn.AIType1 + j * 3);
			}

			// Read by name after the loop. Its column index, 102, comes right after the 75 party
			// columns 27 to 101.
			new_data.m_Intelligence     = reader.getInt(i,    (int)eColumn.Intelligence);

			// 난이도에 따라 적군 팩터 적용.
			new_data.m_enemyFactorTypeID = reader.getInt(i, (int)eColumn.EnemyfactorTypeID);
			new_data.m_playerFactorTypeID = reader.getInt(i, (int)eColumn.PlayerfactorTypeID);

			new_data.m_reinforce = (reader.getInt(i, (int)eColumn.reinforce) == 1);

			new_data.m_setBGMnumber = reader.getInt(i, (int)eColumn.setBGM);
			new_data.m_playBGMnumber = reader.getInt(i, (int)eColumn.playBGM);

			// 총대에 들어갈 유닛을 직접 지정해서 세팅 가능함.
			new_data.m_playerHeadUnitID = (cpu_building_unit.eID)reader.getInt(i, (int)eColumn.PlayerHeadUnitID);
			// The cast is not checked against the declared members of cpu_building_unit.eID.
			new_data.m_enemyHeadUnitID = (cpu_building_unit.eID)reader.getInt(i, (int)eColumn.EnemyHeadUnitID);

			// Each side's tower entry pairs a count column with a unit ID column.
			new_data.m_playerTowerNum = reader.getInt(i, (int)eColumn.PlayerTowerUnitNum);
			new_data.m_playerTowerUnitID = (cpu_building_unit.eID)reader.getInt(i, (int)eColumn.PlayerTowerUnitID);

			new_data.m_enemyTowerNum = reader.getInt(i, (int)eColumn.EnemyTowerUnitNum);
			new_data.m_enemyTowerUnitID = (cpu_building_unit.eID)reader.getInt(i, (int)eColumn.EnemyTowerUnitID);

			new_data.m_foodUnitID = (cpu_building_unit.eID)reader.getInt(i, (int)eColumn.FoodUnitID);

			// This runs after every column has been read, so m_Description holds the final text.
			// For example, "Win<br>Lose" is stored as "Win" and "Lose" on separate lines.
			new_data.m_Description = new_data.m_Description.Replace("<br>", "\n");

			// The indexer assignment lets a later row with the same ID silently replace an earlier
			// one instead of throwing, as Dictionary.Add would.
			m_DB[_id] = new_data; // key, value
		}        
	}

	/// <summary>
	/// Converts the enum to its integer and looks it up in m_DB. Any ID with no loaded row,
	/// eInvalid (-1) included, returns null, so callers must check the result. The Element returned
	/// is the same shared instance each time, so any change a caller makes to it is seen by later
	/// Get calls until the next load.
	/// </summary>
	static public Element Get(eID id)
	{
		Element _reault;

		// Key
		int _id = (int)id;

		// TryGetValue is used so a missing key yields false instead of throwing
		// KeyNotFoundException, as the indexer would.
		bool _ret = m_DB.TryGetValue(_id, out _reault);

		if (false == _ret)
		{
			_reault = null;
		}

		return _reault;
	}

	/// <summary>
	/// Returns the live list, not a copy: callers that add or remove entries change it for
	/// everyone. A reference held across a reload keeps the old list, because LoadParam assigns a
	/// new one.
	/// </summary>
	public static List<eID> GetIDList()
	{
		return m_DBKeyList;
	}
    
	// #####################################################################################
	// 테이블 구조체
	public class Element
	{
		public string               m_Name;
		public int                  m_MapID;
		public int                  m_InitPosID;
		public bool                 m_ConstPos;

		/// <summary>
		/// m_Type and m_Rule are raw ints; no conversion to eType or any other enum happens on
		/// load.
		/// </summary>
		public int                  m_Type;
		public int					m_Rule;
		public eBattleEnvironment	m_Environment;

		public int                  m_Turn;
		public int                  m_Debug;
		public int                  m_UnitMax;
		public int                  m_LvMin;
		public int                  m_LvMax;
		public int                  m_CostMax;

		public int                  m_Zeni;
		public int                  m_Kome;
		public int                  m_Ryo;
		public int                  m_Exp;
		public int					m_CardID;
		public float                m_RewardFactor;
		public float                m_DropFactor;
		public int                  m_DropCardType;
		public int                  m_DropZeniType;
		public int                  m_DropKomeType;

		public int					m_SideFirst;
		/// <summary>
		/// After load, any "&lt;br&gt;" from the CSV cell has been turned into a newline.
		/// </summary>
		public string               m_Description;

		/// <summary>
		/// After load, these three arrays are parallel and always 25 long; index j describes the
		/// same party slot in each.
		/// </summary>
		public int[]                m_Party;
		public int[]                m_AILevel;
		public eAIType[]            m_AIType;

		/// <summary>
		/// Copied straight from the Intelligence column, with no range applied.
		/// </summary>
		public int                  m_Intelligence;

		// 난이도에 따라 적군 팩터 적용.
		public int                  m_enemyFactorTypeID;
		public int                  m_playerFactorTypeID;

		/// <summary>
		/// True only when the CSV cell was exactly 1.
		/// </summary>
		public bool                 m_reinforce; // 적재보급사용여부

		public int                  m_setBGMnumber; // 플레이 할 BGM을 불러옴.
		public int                  m_playBGMnumber; // 지정한 번호의 BGM을 실행함.

		// 총대에 들어갈 유닛을 직접 지정해서 세팅 가능함.
		public cpu_building_unit.eID             m_playerHeadUnitID;
		public cpu_building_unit.eID             m_enemyHeadUnitID;

		/// <summary>
		/// The tower count and tower unit ID come from separate columns, so each side's count is
		/// stored independently of its unit ID.
		/// </summary>
		public int                  m_playerTowerNum;
		public cpu_building_unit.eID             m_playerTowerUnitID;

		public int                  m_enemyTowerNum;
		public cpu_building_unit.eID             m_enemyTowerUnitID;

		public cpu_building_unit.eID             m_foodUnitID;
	}

	/// <summary>
	/// The values are sparse, and groups are not always in ascending order (9198 and 9199 follow
	/// 9207). Lookups depend only on the integer value, so each member must match an IDEnumValue
	/// cell in the CSV to resolve to a row.
	/// </summary>
	public enum eID
	{
		eInvalid           = -1,
		CpuBattle_001      = 1,
		CpuBattle_002      = 2,
		CpuBattle_003      = 3,
		CpuBattle_004      = 4,
		CpuBattle_005      = 5,
		CpuBattle_006      = 6,
		CpuBattle_007      = 7,
		CpuBattle_009      = 9,
		CpuBattle_012      = 12,
		CpuBattle_014      = 14,
		CpuBattle_021      = 21,
		CpuBattle_023      = 23,
		CpuBattle_024      = 24,
		CpuBattle_030      = 30,
		CpuBattle_031      = 31,
		CpuBattle_039      = 39,
		CpuBattle_042      = 42,
		CpuBattle_045      = 45,
		CpuBattle_046      = 46,
		CpuBattle_047      = 47,
		CpuBattle_054      = 54,
		CpuBattle_056      = 56,
		CpuBattle_057      = 57,
		CpuBattle_058      = 58,
		CpuBattle_059      = 59,
		CpuBattle_062      = 62,
		CpuBattle_063      = 63,
		CpuBattle_066      = 66,
		CpuBattle_068      = 68,
		CpuBattle_100      = 100,
		CpuBattle_101      = 101,
		CpuBattle_102      = 102,
		CpuBattle_103      = 103,
		CpuBattle_104      = 104,
		CpuBattle_105      = 105,
		CpuBattle_106      = 106,
		CpuBattle_107      = 107,
		CpuBattle_108      = 108,
		CpuBattle_110      = 110,
		CpuBattle_111      = 111,
		CpuBattle_112      = 112,
		CpuBattle_114      = 114,
		CpuBattle_115      = 115,
		CpuBattle_116      = 116,
		CpuBattle_117      = 117,
		CpuBattle_118      = 118,
		CpuBattle_119      = 119,
		CpuBattle_120      = 120,
		CpuBattle_121      = 121,
		CpuBattle_122      = 122,
		CpuBattle_123      = 123,
		CpuBattle_300      = 300,
		CpuBattle_301      = 301,
		CpuBattle_302      = 302,
		CpuBattle_303      = 303,
		CpuBattle_304      = 304,
		CpuBattle_305      = 305,
		CpuBattle_306      = 306,
		CpuBattle_307      = 307,
		CpuBattle_308      = 308,
		CpuBattle_309      = 309,
		CpuBattle_310      = 310,
		CpuBattle_311      = 311,
		CpuBattle_312      = 312,
		CpuBattle_313      = 313,
		CpuBattle_400      = 400,
		CpuBattle_401      = 401,
		CpuBattle_402      = 402,
		CpuBattle_403      = 403,
		CpuBattle_404      = 404,
		CpuBattle_405      = 405,
		CpuBattle_406      = 406,
		CpuBattle_407      = 407,
		CpuBattle_408      = 408,
		CpuBattle_409      = 409,
		CpuBattle_410      = 410,
		CpuBattle_411      = 411,
		CpuBattle_412      = 412,
		CpuBattle_413      = 413,
		CpuBattle_500      = 500,
		CpuBattle_501      = 501,
		CpuBattle_502      = 502,
		CpuBattle_503      = 503,
		CpuBattle_504      = 504,
		CpuBattle_505      = 505,
		CpuBattle_507      = 507,
		CpuBattle_508      = 508,
		CpuBattle_509      = 509,
		CpuBattle_510      = 510,
		CpuBattle_511      = 511,

		CpuBattle999       = 999,

		// 구출전
		CpuBattle1000      = 1000,

		// 건틀렛 난이도 로5
		CpuBattle2000      = 2000,
		CpuBattle2001      = 2001,
		CpuBattle2002      = 2002,
		CpuBattle2003      = 2003,
		CpuBattle2004      = 2004,
		CpuBattle2005      = 2005,
		CpuBattle2006      = 2006,
		CpuBattle2007      = 2007,
		CpuBattle2008      = 2008,
		CpuBattle2009      = 2009,
		CpuBattle2010      = 2010,
		CpuBattle2011      = 2011,
		CpuBattle2012      = 2012,
		CpuBattle2013      = 2013,
		CpuBattle2014      = 2014,
		CpuBattle2015      = 2015,
		CpuBattle2016      = 2016,
		CpuBattle2017      = 2017,
		CpuBattle2018      = 2018,
		CpuBattle2019      = 2019,
		CpuBattle2020      = 2020,
		CpuBattle2021      = 2021,

		// 건틀렛 난이도 그랜드로5
		CpuBattle2100      = 2100,
		CpuBattle2101      = 2101,
		CpuBattle2102      = 2102,
		CpuBattle2103      = 2103,

		// 건틀렛 난이도 슈퍼로5
		CpuBattle2200      = 2200,
		CpuBattle2201      = 2201,
		CpuBattle2202      = 2202,
		CpuBattle2203      = 2203,
		CpuBattle2204      = 2204,
		CpuBattle2250      = 2250,
		CpuBattle2251      = 2251,
		CpuBattle2252      = 2252,
		CpuBattle2253      = 2253,
		CpuBattle2254      = 2254,

		// 건틀렛 난이도 그랜드로5
		CpuBattle2300      = 2300,
		CpuBattle2301      = 2301,
		CpuBattle2302      = 2302,
		CpuBattle2303      = 2303,
		CpuBattle2350      = 2350,
		CpuBattle2351      = 2351,
		CpuBattle2352      = 2352,
		CpuBattle2353      = 2353,

		// 건틀렛 난이도 슈퍼로5
		CpuBattle2400      = 2400,
		CpuBattle2401      = 2401,
		CpuBattle2402      = 2402,
		CpuBattle2403      = 2403,
		CpuBattle2450      = 2450,
		CpuBattle2451      = 2451,
		CpuBattle2452      = 2452,
		CpuBattle2453      = 2453,

		// 건틀렛 난이도 그랜드로5
		CpuBattle2500      = 2500,
		CpuBattle2501      = 2501,
		CpuBattle2502      = 2502,
		CpuBattle2503      = 2503,
		CpuBattle2504      = 2504,
		CpuBattle2550      = 2550,
		CpuBattle2551      = 2551,
		CpuBattle2552      = 2552,
		CpuBattle2553      = 2553,

		// 건틀렛 난이도 슈퍼로5
		CpuBattle2600      = 2600,
		CpuBattle2601      = 2601,
		CpuBattle2602      = 2602,
		CpuBattle2603      = 2603,
		CpuBattle2604      = 2604,
		CpuBattle2650      = 2650,
		CpuBattle2651      = 2651,
		CpuBattle2652      = 2652,
		CpuBattle2653      = 2653,
		CpuBattle2654      = 2654,

		// 건틀렛 난이도 감독관로5
		CpuBattle2700      = 2700,
		CpuBattle2701      = 2701,
		CpuBattle2702      = 2702,
		CpuBattle2703      = 2703,
		CpuBattle2704      = 2704,

		// 모달 강종으로 대체될 예정
		CpuBattle9000      = 9000,

		// 반격던전. 이름 Nemesis_W로 설정해둠.
		CpuBattle9001      = 9001,
		CpuBattle9002      = 9002,
		CpuBattle9003      = 9003,
		CpuBattle9004      = 9004,

		// 버그도르 (테스트용)
		CpuBattle9010      = 9010,

		// 일반 미션 (CS 보상으로 사용)
		CpuBattle9020      = 9020,

			// 이용약관 (튜토리얼)
			CpuBattle9030      = 9030,
			CpuBattle9031      = 9031,
			CpuBattle9032      = 9032,
			CpuBattle9033      = 9033,
			CpuBattle9034      = 9034,
			CpuBattle9035      = 9035,
			CpuBattle9036      = 9036,
			CpuBattle9037      = 9037,

			// 이용약관 (SP Tutorial)
			CpuBattle9040      = 9040,
			CpuBattle9041      = 9041,
			CpuBattle9042      = 9042,
			CpuBattle9043      = 9043,

			// 이용약관 (Arena)
			CpuBattle9050      = 9050,
			CpuBattle9051      = 9051,
			CpuBattle9052      = 9052,
			CpuBattle9053      = 9053,

			// 이용약관 (Beginners)
			CpuBattle9060      = 9060,
			CpuBattle9061      = 9061,
			CpuBattle9062      = 9062,
			CpuBattle9063      = 9063,

			// 이용약관 (Tutorial3)
			CpuBattle9070      = 9070,
			CpuBattle9071      = 9071,
			CpuBattle9072      = 9072,
			CpuBattle9073      = 9073,

			// 튜토리얼 시나리오 일반전
			CpuBattle9080      = 9080,
			CpuBattle9081      = 9081,
			CpuBattle9082      = 9082,
			CpuBattle9083      = 9083,
			CpuBattle9084      = 9084,
			CpuBattle9085      = 9085,

			// SP 튜토리얼 시나리오 컷신 전투
			CpuBattle9090      = 9090,
			CpuBattle9091      = 9091,
			CpuBattle9092      = 9092,
			CpuBattle9093      = 9093,
			CpuBattle9094      = 9094,
			CpuBattle9095      = 9095,

			// 아이템 강화 버튼 컷신용
			CpuBattle9100      = 9100,
			CpuBattle9101      = 9101,
			CpuBattle9102      = 9102,
			CpuBattle9103      = 9103,

			// Critical# 컷신용
			CpuBattle9110      = 9110,
			CpuBattle9111      = 9111,
			CpuBattle9112      = 9112,
			CpuBattle9113      = 9113,
			CpuBattle9114      = 9114,

			// 비긴즈 튜토리얼 컷싱 전투
			CpuBattle9120      = 9120,
			CpuBattle9121      = 9121,
			CpuBattle9122      = 9122,
			CpuBattle9123      = 9123,
			CpuBattle9124      = 9124,
			CpuBattle9125      = 9125,
			CpuBattle9126      = 9126,
			CpuBattle9127      = 9127,

			// 이용악관용 부가적 전투
			CpuBattle9130      = 9130,
			CpuBattle9131      = 9131,
			CpuBattle9132      = 9132,
			CpuBattle9133      = 9133,
			CpuBattle9134      = 9134,
			CpuBattle9135      = 9135,
			CpuBattle9136      = 9136,
			CpuBattle9137      = 9137,

			// 오리진 시나리오 테스트2
			CpuBattle9140      = 9140,
			CpuBattle9141      = 9141,
			CpuBattle9142      = 9142,
			CpuBattle9143      = 9143,
			CpuBattle9144      = 9144,
			CpuBattle9145      = 9145,
			CpuBattle9146      = 9146,
			CpuBattle9147      = 9147,

			// 오리진 시나리오 2-1
			CpuBattle9150      = 9150,
			CpuBattle9151      = 9151,
			CpuBattle9152      = 9152,
			CpuBattle9153      = 9153,
			CpuBattle9154      = 9154,
			CpuBattle9155      = 9155,
			CpuBattle9156      = 9156,
			CpuBattle9157      = 9157,

			// 오리진 시나리오 2-2
			CpuBattle9160      = 9160,
			CpuBattle9161      = 9161,
			CpuBattle9162      = 9162,
			CpuBattle9163      = 9163,

			// 오리진 시나리오 2-3
			CpuBattle9170      = 9170,
			CpuBattle9171      = 9171,
			CpuBattle9172      = 9172,
			CpuBattle9173      = 9173,
			CpuBattle9174      = 9174,
			CpuBattle9175      = 9175,
			CpuBattle9176      = 9176,
			CpuBattle9177      = 9177,
			CpuBattle9179      = 9179,

			// 오리진 시나리오 3-1
			CpuBattle9180      = 9180,
			CpuBattle9181      = 9181,
			CpuBattle9182      = 9182,
			CpuBattle9183      = 9183,
			CpuBattle9184      = 9184,
			CpuBattle9185      = 9185,
			CpuBattle9186      = 9186,
			CpuBattle9187      = 9187,
			CpuBattle9188      = 9188,

			// 오리진 시나리오 3-2
			CpuBattle9190      = 9190,
			CpuBattle9191      = 9191,
			CpuBattle9192      = 9192,
			CpuBattle9193      = 9193,
			CpuBattle9194      = 9194,
			CpuBattle9195      = 9195,
			CpuBattle9196      = 9196,
			CpuBattle9197      = 9197,

			// 오리진 시나리오 3-3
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

			// 오리진 시나리오 4-3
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

			// 오리진 시나리오 5-3
			CpuBattle9220 = 9220,
			CpuBattle9221 = 9221,
			CpuBattle9222 = 9222,
			CpuBattle9223 = 9223,
			CpuBattle9224 = 9224,
			CpuBattle9225 = 9225,
			CpuBattle9226 = 9226,
			CpuBattle9227 = 9227,

			// 오리진 시나리오 6-3
			CpuBattle9230 = 9230,
			CpuBattle9231 = 9231,
			CpuBattle9232 = 9232,
			CpuBattle9233 = 9233,
			CpuBattle9234 = 9234,
			CpuBattle9235 = 9235,

			// 오리진 시나리오 7-3
			CpuBattle9240 = 9240,
			CpuBattle9241 = 9241,
			CpuBattle9242 = 9242,

			// 오리진 시나리오 8-3
			CpuBattle9250 = 9250,
			CpuBattle9251 = 9251,
			CpuBattle9252 = 9252,

			// 오리진 시나리오 9-3
			CpuBattle9260 = 9260,
			CpuBattle9261 = 9261,
			CpuBattle9262 = 9262,

			// 오리진 시나리오 10-3
			CpuBattle9270 = 9270,
			CpuBattle9271 = 9271,
			CpuBattle9272 = 9272,

			// 오리진 시나리오 11-3
			CpuBattle9280 = 9280,
			CpuBattle9281 = 9281,
			CpuBattle9282 = 9282,

			// 오리진 시나리오 12-3
			CpuBattle9290 = 9290,

			// 오리진 시나리오 13
			CpuBattle9300 = 9300,
			CpuBattle9301 = 9301,
			CpuBattle9302 = 9302,

			// 오리진 시나리오 14
			CpuBattle9310 = 9310,
			CpuBattle9311 = 9311,
			CpuBattle9312 = 9312,
			
			// 은하 시나리오 1-1
			CpuBattle9410 = 9410,
			CpuBattle9411 = 9411,
			CpuBattle9412 = 9412,

			// 은하 시나리오 2-3
			CpuBattle9513 = 9513,
			CpuBattle9514 = 9514,
			CpuBattle9515 = 9515,
			CpuBattle9516 = 9516,

			// 통신대회
			CpuBattle9900      = 9900,
			CpuBattle9901      = 9901,
			CpuBattle9902      = 9902,
			CpuBattle9903      = 9903,
			CpuBattle9904      = 9904,
			CpuBattle9905      = 9905,
			CpuBattle9906      = 9906,
			CpuBattle9907      = 9907,
			CpuBattle9908      = 9908,
			CpuBattle9909      = 9909,
			CpuBattle9910      = 9910,
			CpuBattle9911      = 9911,
			CpuBattle9912      = 9912,
			CpuBattle9913      = 9913,
			CpuBattle9914      = 9914,
			CpuBattle9915      = 9915,
			CpuBattle9916      = 9916,
			CpuBattle9917      = 9917,
			CpuBattle9918      = 9918,
			CpuBattle9919      = 9919,
			CpuBattle9920      = 9920,
			CpuBattle9921      = 9921,
			CpuBattle9922      = 9922,
			CpuBattle9923      = 9923,
			CpuBattle9924      = 9924,
			CpuBattle9925      = 9925,
			CpuBattle9926      = 9926,
			CpuBattle9927      = 9927,
			CpuBattle9928      = 9928,
			CpuBattle9929      = 9929,
			CpuBattle9930      = 9930,
			CpuBattle9931      = 9931,
			CpuBattle9932      = 9932,
			CpuBattle9933      = 9933,
			CpuBattle9934      = 9934,
			CpuBattle9935      = 9935,


		CpuBattle1001 = 1001,
		CpuBattle1002 = 1002,
		eMax 		= 1003 ,
	}

	/// <summary>
	/// The column indexes are implicit and sequential from 0. Inserting, removing or reordering a
	/// member shifts every later index and breaks the j * 3 arithmetic used for the party triples.
	/// Intelligence ends up at 102 and FoodUnitID at 111.
	/// </summary>
	private enum eColumn
	{
		IDEnum           = 0,
		/// <summary>
		/// The numeric ID used as the dictionary key; IDEnum, the column before it, serves only to
		/// spot empty rows.
		/// </summary>
		IDEnumValue,
		Name,
		MapID,
		InitPosID,
		ConstPos,
		Type,
		Rule,
		Environment,
		Turn,
		Debug,
		UnitMax,
		LvMin,
		LvMax,
		CostMax,
		Zeni,
		Kome,
		Ryo,
		Exp,
		CardID,
		RewardFactor,
		DropFactor,
		DropCardType,
		DropZeniType,
		DropKomeType,
		SideFirst,
		Description,
		/// <summary>
		/// Party1 is index 27. Each further triple starts 3 columns later, up to Party25 at 99.
		/// </summary>
		Party1,
		AILevel1,
		AIType1,
		Party2,
		AILevel2,
		AIType2,
		Party3,
		AILevel3,
		AIType3,
		Party4,
		AILevel4,
		AIType4,
		Party5,
		AILevel5,
		AIType5,
		Party6,
		AILevel6,
		AIType6,
		Party7,
		AILevel7,
		AIType7,
		Party8,
		AILevel8,
		AIType8,
		Party9,
		AILevel9,
		AIType9,
		Party10,
		AILevel10,
		AIType10,
		Party11,
		AILevel11,
		AIType11,
		Party12,
		AILevel12,
		AIType12,
		Party13,
		AILevel13,
		AIType13,
		Party14,
		AILevel14,
		AIType14,
		Party15,
		AILevel15,
		AIType15,
		Party16,
		AILevel16,
		AIType16,
		Party17,
		AILevel17,
		AIType17,
		Party18,
		AILevel18,
		AIType18,
		Party19,
		AILevel19,
		AIType19,
		Party20,
		AILevel20,
		AIType20,
		Party21,
		AILevel21,
		AIType21,
		Party22,
		AILevel22,
		AIType22,
		Party23,
		AILevel23,
		AIType23,
		Party24,
		AILevel24,
		AIType24,
		Party25,
		AILevel25,
		AIType25,
		/// <summary>
		/// This must directly follow AIType25 (index 101), because the party loop computes its last
		/// column as AIType1 + 24 * 3.
		/// </summary>
		Intelligence,
		EnemyfactorTypeID,
		PlayerfactorTypeID,
		reinforce,
		setBGM,
		playBGM,
		PlayerHeadUnitID,
		EnemyHeadUnitID,
		PlayerTowerUnitNum,
		PlayerTowerUnitID,
		EnemyTowerUnitNum,
		EnemyTowerUnitID,
		FoodUnitID,
	}

	/// <summary>
	/// Filled by a direct cast from CSV integers, so a value other than -1 to 2 produces an
	/// undeclared eAIType.
	/// </summary>
	public enum eAIType
	{
		/// <summary>
		/// A cell of -1 maps here.
		/// </summary>
		None   = -1,
		Advance = 0,
		Patrol  = 1,
		NoMove  = 2,
	}

	public enum eFirstMove
	{
		Random = 0,
		East   = 1,
		West   = 2,
		Player = 3,
		Enemy  = 4
	}

	public enum eType
	{
		Match_Normal     = 1,
		Match_Special    = 2,
		CPU_Normal       = 3,
		CPU_Special      = 4,
		CPU_Tutorial     = 5,
	}
}
