/*
 * Holds a static table of city skill rows read from CSV text and turns the first politics skill of
 * a city's lord into rice, money and build-time multipliers. Loading parses each row into groups
 * keyed by ID divided by 1000. Get then picks a row in a group by its level number, and
 * GetByIntelligence picks one by intelligence threshold. The Calc methods resolve the lord card,
 * select the row its intelligence reaches, and return that row's value only when both the skill
 * kind and the building class match; every other case yields 1. The shared table is null until a
 * Load overload has run, so lookups and calculations must come after it.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	@brief 都市スキルパラメーター
 */
public class CitySkillParam
{
	/// <summary>
	/// Column indices into each CSV row, in the order LoadParam reads them. The first column is
	/// only tested for emptiness, and the second holds the numeric ID.
	/// </summary>
	public enum eColumn
	{
		e_CitySkillEnum = 0,
		e_CitySkillEnumValue,
		e_Type,
		e_Name,
		e_Lv,
		e_LvIntelligence,
		e_SkillPoint,
		e_Coefficient,
		e_ReduceTime,
		e_Target,
		e_Kind,
		e_KindParam,
		e_Explanation,
	};

	/// <summary>
	/// Each value is a group number times 1000 plus a one-based level within that group. For
	/// example, eCitySkill_00026_004 = 26004 is group 26, level 4. The Calc methods treat every ID
	/// from 10001001 upward, the 10000 and 20000 series, as giving no bonus.
	/// </summary>
	public enum eID
	{
		eInvalid = -1,
		eCitySkill_00001_001 = 1001, eCitySkill_00001_002 = 1002, eCitySkill_00001_003 = 1003,
		eCitySkill_00002_001 = 2001, eCitySkill_00002_002 = 2002, eCitySkill_00002_003 = 2003,
		eCitySkill_00003_001 = 3001, eCitySkill_00003_002 = 3002, eCitySkill_00003_003 = 3003,
		eCitySkill_00004_001 = 4001, eCitySkill_00004_002 = 4002, eCitySkill_00004_003 = 4003,
		eCitySkill_00005_001 = 5001, eCitySkill_00005_002 = 5002, eCitySkill_00005_003 = 5003,
		eCitySkill_00006_001 = 6001, eCitySkill_00006_002 = 6002, eCitySkill_00006_003 = 6003,
		eCitySkill_00007_001 = 7001, eCitySkill_00007_002 = 7002, eCitySkill_00007_003 = 7003,
		eCitySkill_00008_001 = 8001, eCitySkill_00008_002 = 8002, eCitySkill_00008_003 = 8003,
		eCitySkill_00009_001 = 9001, eCitySkill_00009_002 = 9002, eCitySkill_00009_003 = 9003,
		eCitySkill_00010_001 = 10001, eCitySkill_00010_002 = 10002, eCitySkill_00010_003 = 10003,
		eCitySkill_00011_001 = 11001, eCitySkill_00011_002 = 11002, eCitySkill_00011_003 = 11003,
		eCitySkill_00012_001 = 12001, eCitySkill_00012_002 = 12002,
		eCitySkill_00013_001 = 13001, eCitySkill_00013_002 = 13002,
		eCitySkill_00014_001 = 14001, eCitySkill_00014_002 = 14002,
		eCitySkill_00015_001 = 15001, eCitySkill_00015_002 = 15002,
		eCitySkill_00016_001 = 16001, eCitySkill_00016_002 = 16002,
		eCitySkill_00017_001 = 17001, eCitySkill_00017_002 = 17002,
		eCitySkill_00018_001 = 18001, eCitySkill_00018_002 = 18002,
		eCitySkill_00019_001 = 19001, eCitySkill_00019_002 = 19002,
		eCitySkill_00020_001 = 20001, eCitySkill_00020_002 = 20002,
		eCitySkill_00021_001 = 21001, eCitySkill_00021_002 = 21002,
		eCitySkill_00022_001 = 22001, eCitySkill_00022_002 = 22002,
		eCitySkill_00023_001 = 23001, eCitySkill_00023_002 = 23002,
		eCitySkill_00024_001 = 24001, eCitySkill_00024_002 = 24002,
		eCitySkill_00025_001 = 25001, eCitySkill_00025_002 = 25002,
		eCitySkill_00026_001 = 26001, eCitySkill_00026_002 = 26002, eCitySkill_00026_003 = 26003, eCitySkill_00026_004 = 26004,
		eCitySkill_00027_001 = 27001, eCitySkill_00027_002 = 27002, eCitySkill_00027_003 = 27003,
		eCitySkill_00028_001 = 28001, eCitySkill_00028_002 = 28002, eCitySkill_00028_003 = 28003,
		eCitySkill_00029_001 = 29001, eCitySkill_00029_002 = 29002, eCitySkill_00029_003 = 29003,
		eCitySkill_00030_001 = 30001, eCitySkill_00030_002 = 30002, eCitySkill_00030_003 = 30003,
		eCitySkill_00031_001 = 31001, eCitySkill_00031_002 = 31002, eCitySkill_00031_003 = 31003,
		eCitySkill_00032_001 = 32001, eCitySkill_00032_002 = 32002, eCitySkill_00032_003 = 32003,
		eCitySkill_00033_001 = 33001, eCitySkill_00033_002 = 33002,
		eCitySkill_00034_001 = 34001, eCitySkill_00034_002 = 34002, eCitySkill_00034_003 = 34003,
		eCitySkill_00035_001 = 35001, eCitySkill_00035_002 = 35002, eCitySkill_00035_003 = 35003,
		eCitySkill_00036_001 = 36001, eCitySkill_00036_002 = 36002, eCitySkill_00036_003 = 36003,
		eCitySkill_00037_001 = 37001, eCitySkill_00037_002 = 37002, eCitySkill_00037_003 = 37003,
		eCitySkill_00038_001 = 38001, eCitySkill_00038_002 = 38002, eCitySkill_00038_003 = 38003,
		eCitySkill_00039_001 = 39001, eCitySkill_00039_002 = 39002, eCitySkill_00039_003 = 39003,
		eCitySkill_00040_001 = 40001, eCitySkill_00040_002 = 40002, eCitySkill_00040_003 = 40003,
		eCitySkill_00041_001 = 41001, eCitySkill_00041_002 = 41002, eCitySkill_00041_003 = 41003,
		eCitySkill_00042_001 = 42001, eCitySkill_00042_002 = 42002, eCitySkill_00042_003 = 42003,
		eCitySkill_00043_001 = 43001, eCitySkill_00043_002 = 43002, eCitySkill_00043_003 = 43003, eCitySkill_00043_004 = 43004,
		eCitySkill_00044_001 = 44001, eCitySkill_00044_002 = 44002,
		eCitySkill_01001_001 = 1001001, eCitySkill_01001_002 = 1001002, eCitySkill_01001_003 = 1001003,
		eCitySkill_01002_001 = 1002001, eCitySkill_01002_002 = 1002002, eCitySkill_01002_003 = 1002003,
		eCitySkill_01003_001 = 1003001,
		eCitySkill_01004_001 = 1004001, eCitySkill_01004_002 = 1004002,
		eCitySkill_10001_001 = 10001001, eCitySkill_10001_002 = 10001002, eCitySkill_10001_003 = 10001003,
		eCitySkill_10002_001 = 10002001, eCitySkill_10002_002 = 10002002, eCitySkill_10002_003 = 10002003,
		eCitySkill_10003_001 = 10003001, eCitySkill_10003_002 = 10003002, eCitySkill_10003_003 = 10003003,
		eCitySkill_10004_001 = 10004001,
		eCitySkill_10005_001 = 10005001, eCitySkill_10005_002 = 10005002, eCitySkill_10005_003 = 10005003,
		eCitySkill_10006_001 = 10006001, eCitySkill_10006_002 = 10006002, eCitySkill_10006_003 = 10006003,
		eCitySkill_10007_001 = 10007001, eCitySkill_10007_002 = 10007002, eCitySkill_10007_003 = 10007003,
		eCitySkill_10008_001 = 10008001, eCitySkill_10008_002 = 10008002, eCitySkill_10008_003 = 10008003,
		eCitySkill_10009_001 = 10009001, eCitySkill_10009_002 = 10009002, eCitySkill_10009_003 = 10009003,
		eCitySkill_10010_001 = 10010001, eCitySkill_10010_002 = 10010002, eCitySkill_10010_003 = 10010003,
		eCitySkill_10011_001 = 10011001, eCitySkill_10011_002 = 10011002, eCitySkill_10011_003 = 10011003,
		eCitySkill_10012_001 = 10012001, eCitySkill_10012_002 = 10012002, eCitySkill_10012_003 = 10012003,
		eCitySkill_10013_001 = 10013001, eCitySkill_10013_002 = 10013002, eCitySkill_10013_003 = 10013003,eCitySkill_10013_004 = 10013004,
		eCitySkill_10014_001 = 10014001, eCitySkill_10014_002 = 10014002, eCitySkill_10014_003 = 10014003,
		eCitySkill_10015_001 = 10015001,
		eCitySkill_10016_001 = 10016001, eCitySkill_10016_002 = 10016002, eCitySkill_10016_003 = 10016003,
		eCitySkill_10017_001 = 10017001, eCitySkill_10017_002 = 10017002, eCitySkill_10017_003 = 10017003,
		eCitySkill_10018_001 = 10018001, eCitySkill_10018_002 = 10018002, eCitySkill_10018_003 = 10018003,
		eCitySkill_10019_001 = 10019001, eCitySkill_10019_002 = 10019002, eCitySkill_10019_003 = 10019003,
		eCitySkill_10020_001 = 10020001,
		eCitySkill_10021_001 = 10021001, eCitySkill_10021_002 = 10021002, eCitySkill_10021_003 = 10021003,
		eCitySkill_10022_001 = 10022001,
		eCitySkill_10023_001 = 10023001,
		eCitySkill_10024_001 = 10024001,
		eCitySkill_10025_001 = 10025001, eCitySkill_10025_002 = 10025002, eCitySkill_10025_003 = 10025003,
		eCitySkill_10026_001 = 10026001,eCitySkill_10026_002 = 10026002,eCitySkill_10026_003 = 10026003,
		eCitySkill_10027_001 = 10027001,eCitySkill_10027_002 = 10027002,eCitySkill_10027_003 = 10027003,
		eCitySkill_10028_001 = 10028001,eCitySkill_10028_002 = 10028002,eCitySkill_10028_003 = 10028003,
		eCitySkill_10029_001 = 10029001,eCitySkill_10029_002 = 10029002,eCitySkill_10029_003 = 10029003,
		eCitySkill_10030_001 = 10030001,eCitySkill_10030_002 = 10030002,eCitySkill_10030_003 = 10030003,
		eCitySkill_10031_001 = 10031001,eCitySkill_10031_002 = 10031002,eCitySkill_10031_003 = 10031003,
		eCitySkill_10032_001 = 10032001,eCitySkill_10032_002 = 10032002,
		eCitySkill_10033_001 = 10033001,eCitySkill_10033_002 = 10033002,
		eCitySkill_10034_001 = 10034001,eCitySkill_10034_002 = 10034002,eCitySkill_10034_003 = 10034003,
		eCitySkill_10035_001 = 10035001,eCitySkill_10035_002 = 10035002,eCitySkill_10035_003 = 10035003,
		eCitySkill_10036_001 = 10036001,eCitySkill_10036_002 = 10036002,eCitySkill_10036_003 = 10036003,
		eCitySkill_20001_001 = 20001001,
		eCitySkill_20002_001 = 20002001,
		eCitySkill_20003_001 = 20003001,
		eCitySkill_20004_001 = 20004001,
		eCitySkill_20005_001 = 20005001,
		eCitySkill_20006_001 = 20006001,
		eCitySkill_20007_001 = 20007001,
		eCitySkill_20008_001 = 20008001,
		/// <summary>
		/// One above the highest ID listed.
		/// </summary>
		eMax = 20008002,
	};

	/// <summary>
	/// Read from the CSV as an integer, so these numbers must match the table's kind column. Rice
	/// uses Meal or ComAndMeal, money uses Commerce or ComAndMeal, and build time uses ReduceTime.
	/// </summary>
	public enum eKind
	{
		e_Commerce = 0,
		e_Meal,
		e_ComAndMeal,
		e_ReduceTime,
		e_Castle,
		e_Search,
		e_Battle,
	};

	/// <summary>
	/// One parsed row. Rows of a group are kept in CSV order and must run by level with rising
	/// m_LvIntelligence: Get indexes by level position, and GetByIntelligence stops at the first
	/// higher threshold.
	/// </summary>
	public class Element
	{
		public int		m_Type;
		public string	m_Name;
		public int		m_Lv;
		/// <summary>
		/// Minimum lord intelligence at which GetByIntelligence can select this row.
		/// </summary>
		public int		m_LvIntelligence;
		public float	m_SkillPoint;
		/// <summary>
		/// Multiplier returned by the rice and money calculations when the kind and target match.
		/// </summary>
		public float	m_Coefficient;
		/// <summary>
		/// Value returned by CalcReduceTimeCoefficient when the kind and target match.
		/// </summary>
		public float	m_ReduceTime;
		/// <summary>
		/// eNone makes the row apply to every building class; any other value limits it to
		/// buildings of that class.
		/// </summary>
		public BuildingParam.eBuildingClass	m_Target;
		public eKind	m_Kind;
		public int		m_KindParam;
		public string	m_Explanation;
	};
	
	/// <summary>
	/// Maps group (ID / 1000) to its rows in CSV order. It is rebuilt from scratch on each load.
	/// </summary>
	private static Dictionary<int, List<Element>> m_DB = null;			// メインデータベース.
	/// <summary>
	/// Every loaded ID in row order. It includes repeats if the CSV lists an ID twice.
	/// </summary>
	private static List<eID> m_DBKeyList = null;

	private static readonly string m_DBFile	= "xlsDB/CitySkillParam";
	/// <summary>
	/// The two overloads differ only in how the reader gets the text. Both end in LoadParam, which
	/// replaces any previous table.
	/// </summary>
	public static void Load( TextAsset text )
	{
		UnicodeCSVReader reader = new UnicodeCSVReader( text );
		LoadParam( reader );
		reader = null;
	}
	public static void Load( string text )
	{
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse( text );
		LoadParam( reader );
		reader = null;
	}
	private static void LoadParam( UnicodeCSVReader reader )
	{
		// New containers are built rather than old ones cleared, so a reload drops all earlier
		// rows and any key list handed out before keeps the old contents.
		m_DB = new Dictionary<int, List<Element>>();
		m_DBKeyList = new List<eID>();

		int Row = reader.getRowSize();
		for( int i = 0; i < Row; i ++ )
		{
			// Rows with an empty first column are skipped. They enter neither the key list nor any
			// group.
			if( reader.get( i, (int)eColumn.e_CitySkillEnum ) == string.Empty )
				continue;
		
			int id = reader.getInt( i, (int)eColumn.e_CitySkillEnumValue );
			m_DBKeyList.Add( ( eID )id );
			Element data = new Element();
			data.m_Type 			= reader.getInt( i, (int)eColumn.e_Type );
			data.m_Name 			= reader.get( i, (int)eColumn.e_Name );
			data.m_Lv 				= reader.getInt( i, (int)eColumn.e_Lv );
			data.m_LvIntelligence 	= reader.getInt( i, (int)eColumn.e_LvIntelligence );
			data.m_SkillPoint 		= reader.getFloat( i, (int)eColumn.e_SkillPoint );
			data.m_Coefficient 		= reader.getFloat( i, (int)eColumn.e_Coefficient );
			data.m_ReduceTime 		= reader.getFloat( i, ( int )eColumn.e_ReduceTime );
			data.m_Target 			= (BuildingParam.eBuildingClass)reader.getInt( i, (int)eColumn.e_Target );
			data.m_Kind 			= (eKind)reader.getInt( i, (int)eColumn.e_Kind );
			data.m_KindParam 			= reader.getInt( i, ( int )eColumn.e_KindParam );
			data.m_Explanation 		= reader.get( i, (int)eColumn.e_Explanation );

			// Grouping key: ID 26003 gives 26, and 10013004 gives 10013. Rows are appended, so a
			// row's position comes from CSV order, not from the level part of its ID.
			int key = id / 1000;
			if( !m_DB.ContainsKey( key ) )
			{
				m_DB[ key ] = new List<Element>();
			}
			m_DB[ key ].Add( data );
			// Runs after the element is stored. Because the list holds the same object, the stored
			// row still gets the line breaks.
			data.m_Explanation = data.m_Explanation.Replace( "<br>", "\n" );
		}
	}

	/// <summary>
	/// 指定の都市スキルパラメーターを取得.
	/// </summary>
	public static Element Get( eID id )
	{
		if( id == eID.eInvalid )
		{
			return null;
		}
		// Level lookup: ID 1002 gives key 1 and index 1, the second row of group 1. If the group
		// has fewer rows than the level asks for, the method returns null rather than failing.
		int key = ( int )id / 1000;
		if( m_DB.ContainsKey( key ) )
		{
			// lvによって範囲外のidになるので、ここでidを調整する.
			int index = ( int )id % 1000 - 1;
			if( m_DB[ key ].Count > index )
			{
				return m_DB[ key ][ index ];
			}
		}
		return null;
	}
	
	/// <summary>
	/// 指定の都市スキルパラメーターを知力から取得.
	/// </summary>
	public static Element GetByIntelligence( eID id, int intelligence )
	{
		if( id == eID.eInvalid )
		{
			return null;
		}
		// Stays null when even the first row's threshold is above the given intelligence.
		Element result = null;
		int key = ( int )id / 1000;
		if( !m_DB.ContainsKey( key ) )
		{
			return null;
		}
		List<Element> group = m_DB[ key ];
		// Keeps the last row whose threshold is met and stops at the first that exceeds it. For
		// example, thresholds 0, 50 and 80 with intelligence 60 return the second row. Only the
		// group part of id matters; its level part is ignored.
		foreach( Element elem in group )
		{
			if( elem.m_LvIntelligence > intelligence )
			{
				break;
			}
			result = elem;
		}
		return result;
	}

	/// <summary>
	/// データベースから全キーリストを返す.
	/// </summary>
	public static List<eID> GetIDList()
	{
		// Returns the stored list itself, so a caller that changes it changes the table's key
		// list.
		return m_DBKeyList;
	}

	/// <summary>
	/// 米生産量の補正値を計算.
	/// </summary>
	public static float CalcKomeCoefficient( BuildingData buildingData )
	{
		// Uses the player's selected town ID as the castle ID.
		return CalcKomeCoefficient( buildingData, UserDataManager.Instance.GetPlayerDataManager().selectedTownID );
	}
	public static float CalcKomeCoefficient( BuildingData buildingData, int castleID)
	{
		// Finds the castle's lord through its manage ID. A null card result makes the final
		// overload return 1.
		int lordManageID = UserDataManager.Instance.GetCastleDataManager(castleID).loadManageID;
		CardData lordData = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(lordManageID);
		return CalcKomeCoefficient(buildingData, lordData);
	}
	public static float CalcKomeCoefficient( BuildingData buildingData, CardData lordData )
	{
		// A result of 1 leaves rice production unchanged.
		if( lordData == null )
			return 1;

		// Only the card's first politics skill is consulted.
		CitySkillParam.eID id = CardParam.Get( lordData.cardID ).m_PoliticsSkill1;
		// 平常時の武将(名前がついていない)は補正値なし.
		if( id == eID.eInvalid || ( int )id >= ( int )( eID.eCitySkill_10001_001 ) )
			return 1;
        // The skill ID only chooses the group. The row comes from the lord's current intelligence,
        // so rising intelligence can move the lord to a higher row.
        Element elem = GetByIntelligence( id, lordData.inteligence );
		if( elem == null )
		{
			return 1;
		}
		// ComAndMeal rows count for rice as well as for money.
		if( elem.m_Kind != eKind.e_Meal && elem.m_Kind != eKind.e_ComAndMeal )
		{
			// 収穫強化以外ならかぶってるのでダメ.
			return 1;
		}
		// (建造物の種類が指定されていないか(建造物すべてから選択されているなら(なんもしない)),建造物の種類が一致しているなら)
		BuildingParam.Element paramObj = BuildingParam.Get( buildingData.buildingID );
		// Worked case: a row with target eNone and coefficient 1.2 returns 1.2 for any building.
		// With a specific class it returns 1.2 only for that class and 1 elsewhere.
		if ( elem.m_Target == BuildingParam.eBuildingClass.eNone || paramObj.m_Class == elem.m_Target )
		{
			return elem.m_Coefficient;
		}
		return 1;
	}

	/// <summary>
	/// お金生産量の補正値を計算.
	/// </summary>
	public static float CalcZeniCoefficient( BuildingData buildingData )
	{
		// Same castle resolution as the rice path, via the selected town ID.
		return CalcZeniCoefficient( buildingData, UserDataManager.Instance.GetPlayerDataManager().selectedTownID );
	}
	public static float CalcZeniCoefficient( BuildingData buildingData, int castleID )
	{
		int lordManageID = UserDataManager.Instance.GetCastleDataManager(castleID).loadManageID;
		CardData lordData = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(lordManageID);
		return CalcZeniCoefficient(buildingData, lordData);
	}
	public static float CalcZeniCoefficient( BuildingData buildingData, CardData lordData )
	{
		if( lordData == null )
			return 1;

		// Same filter as the rice path: invalid IDs and the 10000 and 20000 series give 1.
		CitySkillParam.eID id = CardParam.Get( lordData.cardID ).m_PoliticsSkill1;
		// 平常時の武将(名前がついていない)は補正値なし.
		if( id == eID.eInvalid || ( int )id >= ( int )( eID.eCitySkill_10001_001 ) )
			return 1;

        // Picks the row by intelligence exactly as the rice path does.
        Element elem = GetByIntelligence( id, lordData.inteligence );
		if( elem == null )
		{
			return 1;
		}
		// Commerce and ComAndMeal rows apply here; Meal rows give 1.
		if( elem.m_Kind != eKind.e_Commerce && elem.m_Kind != eKind.e_ComAndMeal)
		{
			// 商業強化以外ならかぶってるのでダメ.
			return 1;
		}
		// (建造物の種類が指定されていないか(建造物すべてから選択されているなら(なんもしない)),建造物の種類が一致しているなら)
		BuildingParam.Element paramObj = BuildingParam.Get( buildingData.buildingID );
		// Same target rule as rice: eNone matches every building, otherwise the building's class
		// must equal the row's target.
		if ( elem.m_Target == BuildingParam.eBuildingClass.eNone || paramObj.m_Class == elem.m_Target )
		{
			return elem.m_Coefficient;
		}
		return 1;
	}


	/// <summary>
	/// 施設建造時間の補正値を計算.
	/// </summary>
	public static float CalcReduceTimeCoefficient( BuildingData buildingData )
	{
		// Unlike the rice and money paths, this takes the selected city's lord directly and has no
		// castle-ID or card overload.
		CardData lordData = UserDataManager.Instance.GetCardManager().GetSelectedCityLordData();
		if( lordData == null )
			return 1;

		CitySkillParam.eID id = CardParam.Get( lordData.cardID ).m_PoliticsSkill1;
		// 平常時の武将(名前がついていない)は補正値なし.
		if( id == eID.eInvalid || ( int )id >= ( int )( eID.eCitySkill_10001_001 ) )
			return 1;

        Element elem = GetByIntelligence( id, lordData.inteligence );
		if( elem == null )
		{
			return 1;
		}
		// Only ReduceTime rows apply, and the result is their m_ReduceTime value, not
		// m_Coefficient.
		if( elem.m_Kind != eKind.e_ReduceTime )
		{
			// 建設時間短縮以外ならかぶってるのでダメ.
			return 1;
		}

		// (建造物の種類が指定されていないか(建造物すべてから選択されているなら(なんもしない)),建造物の種類が一致しているなら)
		BuildingParam.Element paramObj = BuildingParam.Get( buildingData.buildingID );
		// Same target rule as the production paths.
		if ( elem.m_Target == BuildingParam.eBuildingClass.eNone || paramObj.m_Class == elem.m_Target )
		{
			return elem.m_ReduceTime;
		}

		return 1;
	}

	/// <summary>
	/// 探索地の補正値か.
	/// </summary>
	public static bool IsSearchSkillParam( CitySkillParam.Element elem )
	{
		// Checks the kind alone; target, level and intelligence are not considered.
		return elem.m_Kind == CitySkillParam.eKind.e_Search;
	}
	
	/// <summary>
	/// 戦場地の補正値か.
	/// </summary>
	public static bool IsBattleSkillParam( CitySkillParam.Element elem )
	{
		// Checks the kind alone, like IsSearchSkillParam.
		return elem.m_Kind == CitySkillParam.eKind.e_Battle;
	}
};
