/*
 * Builds a static table of CSV records (folder, file name, version and load kind) and serves them
 * by integer id. Either Load overload gets a UnicodeCSVReader over the text and passes it to
 * LoadParam, which replaces the shared dictionary with a new one holding one Element per id. Get
 * casts an eID to int and looks it up, and GetKeys exposes the ids present, so Load must run
 * before either of them. A row is reached through Get by name only when its id column equals some
 * eID member's numeric value.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// All state is static, so there is one table per process and every Load call swaps it for every
/// caller at once.
/// </summary>
public class ABVersionParam
{

	/// <summary>
	/// One parsed CSV row. Get hands back the stored instance itself, so writing to these public
	/// fields changes what every later Get for that id returns until the next Load.
	/// </summary>
	public class Element
	{
		public string m_FolderName;	 		//フォルダ名
		public string m_FileName;			//ファイル名
		public int m_Version;	     		//バージョン
		/// <summary>
		/// Read from the last column with getInt and kept without any range check, so whatever
		/// integer the row holds is what callers see.
		/// </summary>
		public int m_FirstLoadKind;	 		//初回DL種別
	}

	/// <summary>
	/// Zero-based column positions in each CSV row: e_Enum is 0 and the rest follow as 1 through 5,
	/// so reordering or inserting members shifts which column every field is read from.
	/// </summary>
	public enum eColumn
	{
		e_Enum  = 0,	// 列挙型
		e_EnumValue,	// 列挙値(id)
		eFolderName,	// フォルダ名
		eFileName,		// ファイル名
		eVersion,		// バージョン
		eFirstLoadFlg	// 初回DL種別
	}

	/// <summary>
	/// Stays null until the first Load, so Get and GetKeys throw a NullReferenceException if called
	/// earlier; each Load assigns a new instance rather than clearing this one.
	/// </summary>
	private static Dictionary<int, Element> m_DB;
	/// <summary>
	/// Evaluated once when the type is initialized; with ABInfo.DATABASE_NAME it becomes
	/// "xlsDB/ABVersionParam".
	/// </summary>
	private static readonly string m_DBFile = ABInfo.DATABASE_NAME + "/" + "ABVersionParam";

	// Mastarまとめたファイル
	public static void Load(TextAsset text)
	{
		// Mater読み込み
		UnicodeCSVReader reader = new UnicodeCSVReader(text);

		// All row parsing happens in LoadParam, so both overloads produce the same table for the
		// same parsed rows.
		LoadParam(reader);

		reader = null;
	}

	public static void Load(string text)
	{
		// The constructor is given no text; textparse supplies it, so that call must come before
		// LoadParam reads any row.
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse(text);

		LoadParam(reader);
		reader = null;
	}

	/// <summary>
	/// Rebuilds the table from scratch, so entries from an earlier Load vanish when the new text
	/// lacks them. Rows are read top to bottom; each kept row's id comes from column 1 and the
	/// other four fields come from columns 2 to 5.
	/// </summary>
	private static void LoadParam(UnicodeCSVReader reader)
	{
		// データベースを作成する
		m_DB = new Dictionary<int, Element>();

		// 列挙値
		int rowSize = reader.getRowSize();
		// No row is skipped by position, row 0 included; only the first-column test below filters
		// rows.
		for(int i=0 ; i<rowSize ; i++)
		{
			// A row is dropped only when its first column equals string.Empty; its id column is
			// not read at all in that case.
			if(reader.get(i, (int)eColumn.e_Enum) == string.Empty) continue;

			// This integer, not the name in column 0, is the key; it is never checked against eID,
			// so ids without a matching member are stored but only reachable by casting or through
			// GetKeys.
			int id = reader.getInt(i, (int)eColumn.e_EnumValue);

			// 要素作成
			Element param = new Element();

			param.m_FolderName		= reader.get(i, (int)eColumn.eFolderName);
			param.m_FileName		= reader.get(i, (int)eColumn.eFileName);
			// Besides the id, these are the only numeric fields; the three columns read with
			// getInt are 1, 4 and 5.
			param.m_Version			= reader.getInt(i, (int)eColumn.eVersion);
			param.m_FirstLoadKind	= reader.getInt(i, (int)eColumn.eFirstLoadFlg);
			
			// The indexer overwrites instead of throwing, so a repeated id keeps the last row: two
			// rows with id 10 leave only the second, and Get(eID.eABVersion_Building11_01) returns
			// it because that member is 10.
			m_DB[id] = param;
		}
	}

	/// <summary>
	/// Casts the enum to its integer value and looks that up in the table built by the latest Load.
	/// </summary>
	public static Element Get(eID id)
	{
		Element data;
		// TryGetValue lets a missing id pass without throwing; only an unloaded table, with m_DB
		// still null, throws here.
		bool bGet = m_DB.TryGetValue((int)id, out data);
		// A miss, such as eInvalid (-1) when no row carries -1, gives null, so callers must check
		// the result before reading its fields.
		if(bGet == false)
		{
			data = null;
		}
		return data;
	}


	/// <summary>
	/// Returns a live key view of the current dictionary, not a copy; a later Load installs a new
	/// dictionary, so a view taken earlier keeps listing the old ids.
	/// </summary>
	public static Dictionary<int, Element>.KeyCollection GetKeys()
	{
		return m_DB.Keys;
	}
#region Enums
	/// <summary>
	/// ABVersion番号
	/// </summary>
	public enum eID
	{

		/// <summary>
		/// Negative, so it only matches a CSV row whose id column is -1.
		/// </summary>
		eInvalid = -1,	// 無効

		/// <summary>
		/// Values here are 0 through 8; the next two members are set explicitly to 10 and 15, so 9
		/// and 11 to 14 have no name.
		/// </summary>
		eABVersion_Building11 = 0,
		eABVersion_Building12,
		eABVersion_Building22,
		eABVersion_Building33,
		eABVersion_Building44,
		eABVersion_nightBuilding11,
		eABVersion_nightBuilding22,
		eABVersion_nightBuilding33,
		eABVersion_nightBuilding44,
		/// <summary>
		/// Fixed at 10, as nightBuilding11_01 is fixed at 15, so neither moves if members are
		/// inserted above them.
		/// </summary>
		eABVersion_Building11_01 = 10,
		eABVersion_nightBuilding11_01 = 15,


		/// <summary>
		/// CommanderIcon stands alone at 10000; each block after it starts at an explicit base and
		/// counts up by one.
		/// </summary>
		eABVersion_CommanderIcon = 10000,
		eABVersion_CommanderBG000 = 11000,
		eABVersion_CommanderBG001,
		eABVersion_CommanderBG002,
		eABVersion_CommanderBG003,
		eABVersion_CommanderBG004,
		eABVersion_CommanderBG005,
		/// <summary>
		/// LimitBG000 through LimitBG005 take 12000 to 12005; the same six-value pattern holds for
		/// the BG block at 11000 and the Frame block at 13000.
		/// </summary>
		eABVersion_CommanderLimitBG000 = 12000,
		eABVersion_CommanderLimitBG001,
		eABVersion_CommanderLimitBG002,
		eABVersion_CommanderLimitBG003,
		eABVersion_CommanderLimitBG004,
		eABVersion_CommanderLimitBG005,
		eABVersion_CommanderFrame000 = 13000,
		eABVersion_CommanderFrame001,
		eABVersion_CommanderFrame002,
		eABVersion_CommanderFrame003,
		eABVersion_CommanderFrame004,
		eABVersion_CommanderFrame005,

		/// <summary>
		/// From here each member is one more than the previous one, whatever the digits in its name
		/// say: Commander_00001_003 is 20001, and the run ends at 20433 with Commander_21011_003.
		/// Inserting or removing a member in this run renumbers every later one up to the next
		/// explicit value, which silently breaks the match with the id column already in the CSV.
		/// </summary>
		eABVersion_Commander_00001_000 = 20000,
		eABVersion_Commander_00001_003,
		eABVersion_Commander_00001_004,
		eABVersion_Commander_00001_005,
		eABVersion_Commander_00002_001,
		eABVersion_Commander_00002_002,
		eABVersion_Commander_00002_004,
		eABVersion_Commander_00003_001,
		eABVersion_Commander_00003_002,
		eABVersion_Commander_00003_004,
		eABVersion_Commander_00003_005,
		eABVersion_Commander_00004_002,
		eABVersion_Commander_00004_003,
		eABVersion_Commander_00004_004,
		eABVersion_Commander_00004_005,
		eABVersion_Commander_00005_001,
		eABVersion_Commander_00005_002,
		eABVersion_Commander_00005_004,
		eABVersion_Commander_00006_000,
		eABVersion_Commander_00006_003,
		eABVersion_Commander_00006_004,
		eABVersion_Commander_00006_005,
		eABVersion_Commander_00007_001,
		eABVersion_Commander_00007_002,
		eABVersion_Commander_00007_004,
		eABVersion_Commander_00007_005,
		eABVersion_Commander_00008_001,
		eABVersion_Commander_00008_002,
		eABVersion_Commander_00008_004,
		eABVersion_Commander_00009_000,
		eABVersion_Commander_00009_002,
		eABVersion_Commander_00009_003,
		eABVersion_Commander_00009_004,
		eABVersion_Commander_00009_005,
		eABVersion_Commander_00010_001,
		eABVersion_Commander_00010_002,
		eABVersion_Commander_00011_001,
		eABVersion_Commander_00011_002,
		eABVersion_Commander_00011_003,
		eABVersion_Commander_00011_004,
		eABVersion_Commander_00012_001,
		eABVersion_Commander_00012_002,
		eABVersion_Commander_00012_003,
		eABVersion_Commander_00012_004,
		eABVersion_Commander_00012_005,
		eABVersion_Commander_00013_002,
		eABVersion_Commander_00013_003,
		eABVersion_Commander_00013_004,
		eABVersion_Commander_00013_005,
		eABVersion_Commander_00014_000,
		eABVersion_Commander_00014_001,
		eABVersion_Commander_00014_003,
		eABVersion_Commander_00015_000,
		eABVersion_Commander_00015_002,
		eABVersion_Commander_00015_003,
		eABVersion_Commander_00015_004,
		eABVersion_Commander_00015_005,
		eABVersion_Commander_00016_002,
		eABVersion_Commander_00016_003,
		eABVersion_Commander_00016_004,
		eABVersion_Commander_00017_002,
		eABVersion_Commander_00017_003,
		eABVersion_Commander_00017_004,
		eABVersion_Commander_00018_002,
		eABVersion_Commander_00018_003,
		eABVersion_Commander_00018_004,
		eABVersion_Commander_00019_001,
		eABVersion_Commander_00019_002,
		eABVersion_Commander_00019_003,
		eABVersion_Commander_00021_003,
		eABVersion_Commander_00021_004,
		eABVersion_Commander_00021_005,
		eABVersion_Commander_00022_001,
		eABVersion_Commander_00022_002,
		eABVersion_Commander_00022_004,
		eABVersion_Commander_00023_000,
		eABVersion_Commander_00023_002,
		eABVersion_Commander_00023_003,
		eABVersion_Commander_00023_004,
		eABVersion_Commander_00023_005,
		eABVersion_Commander_00024_000,
		eABVersion_Commander_00024_003,
		eABVersion_Commander_00025_001,
		eABVersion_Commander_00025_002,
		eABVersion_Commander_00025_003,
		eABVersion_Commander_00025_004,
		eABVersion_Commander_00027_001,
		eABVersion_Commander_00027_002,
		eABVersion_Commander_00027_003,
		eABVersion_Commander_00027_004,
		eABVersion_Commander_00028_002,
		eABVersion_Commander_00028_003,
		eABVersion_Commander_00028_004,
		eABVersion_Commander_00028_005,
		eABVersion_Commander_00029_002,
		eABVersion_Commander_00029_003,
		eABVersion_Commander_00029_004,
		eABVersion_Commander_00029_005,
		eABVersion_Commander_00031_001,
		eABVersion_Commander_00031_002,
		eABVersion_Commander_00031_003,
		eABVersion_Commander_00031_004,
		eABVersion_Commander_00032_002,
		eABVersion_Commander_00032_003,
		eABVersion_Commander_00032_004,
		eABVersion_Commander_00032_005,
		eABVersion_Commander_00033_002,
		eABVersion_Commander_00033_003,
		eABVersion_Commander_00033_004,
		eABVersion_Commander_00034_002,
		eABVersion_Commander_00034_003,
		eABVersion_Commander_00034_004,
		eABVersion_Commander_00035_003,
		eABVersion_Commander_00035_004,
		eABVersion_Commander_00035_005,
		eABVersion_Commander_00037_001,
		eABVersion_Commander_00037_003,
		eABVersion_Commander_00038_002,
		eABVersion_Commander_00038_003,
		eABVersion_Commander_00038_004,
		eABVersion_Commander_00038_005,
		eABVersion_Commander_00039_002,
		eABVersion_Commander_00039_003,
		eABVersion_Commander_00039_004,
		eABVersion_Commander_00039_005,
		eABVersion_Commander_00040_003,
		eABVersion_Commander_00040_004,
		eABVersion_Commander_00040_005,
		eABVersion_Commander_00044_001,
		eABVersion_Commander_00045_002,
		eABVersion_Commander_00045_003,
		eABVersion_Commander_00045_004,
		eABVersion_Commander_00045_005,
		eABVersion_Commander_00046_003,
		eABVersion_Commander_00046_004,
		eABVersion_Commander_00047_003,
		eABVersion_Commander_00047_004,
		eABVersion_Commander_00048_003,
		eABVersion_Commander_00048_004,
		eABVersion_Commander_00049_003,
		eABVersion_Commander_00049_004,
		eABVersion_Commander_00050_002,
		eABVersion_Commander_00050_003,
		eABVersion_Commander_00050_004,
		eABVersion_Commander_00050_005,
		eABVersion_Commander_00051_001,
		eABVersion_Commander_00051_002,
		eABVersion_Commander_00051_003,
		eABVersion_Commander_00051_004,
		eABVersion_Commander_00051_005,
		eABVersion_Commander_00052_001,
		eABVersion_Commander_00052_002,
		eABVersion_Commander_00053_000,
		eABVersion_Commander_00053_001,
		eABVersion_Commander_00054_000,
		eABVersion_Commander_00054_003,
		eABVersion_Commander_00054_004,
		eABVersion_Commander_00054_005,
		eABVersion_Commander_00055_001,
		eABVersion_Commander_00055_002,
		eABVersion_Commander_00055_003,
		eABVersion_Commander_00055_004,
		eABVersion_Commander_00057_001,
		eABVersion_Commander_00057_002,
		eABVersion_Commander_00057_003,
		eABVersion_Commander_00057_004,
		eABVersion_Commander_00058_000,
		eABVersion_Commander_00058_001,
		eABVersion_Commander_00058_004,
		eABVersion_Commander_00059_001,
		eABVersion_Commander_00059_003,
		eABVersion_Commander_00060_002,
		eABVersion_Commander_00060_003,
		eABVersion_Commander_00060_004,
		eABVersion_Commander_00061_001,
		eABVersion_Commander_00061_002,
		eABVersion_Commander_00061_004,
		eABVersion_Commander_00062_002,
		eABVersion_Commander_00062_003,
		eABVersion_Commander_00062_004,
		eABVersion_Commander_00062_005,
		eABVersion_Commander_00064_002,
		eABVersion_Commander_00064_003,
		eABVersion_Commander_00064_004,
		eABVersion_Commander_00065_002,
		eABVersion_Commander_00065_003,
		eABVersion_Commander_00065_004,
		eABVersion_Commander_00065_005,
		eABVersion_Commander_00066_000,
		eABVersion_Commander_00067_001,
		eABVersion_Commander_00068_002,
		eABVersion_Commander_00068_003,
		eABVersion_Commander_00068_004,
		eABVersion_Commander_00069_002,
		eABVersion_Commander_00069_003,
		eABVersion_Commander_00069_004,
		eABVersion_Commander_00069_005,
		eABVersion_Commander_00070_000,
		eABVersion_Commander_00070_001,
		eABVersion_Commander_00070_002,
		eABVersion_Commander_00071_000,
		eABVersion_Commander_00071_001,
		eABVersion_Commander_00071_002,
		eABVersion_Commander_00072_000,
		eABVersion_Commander_00072_001,
		eABVersion_Commander_00072_002,
		eABVersion_Commander_00073_000,
		eABVersion_Commander_00073_001,
		eABVersion_Commander_00073_002,
		eABVersion_Commander_00074_000,
		eABVersion_Commander_00075_000,
		eABVersion_Commander_00075_003,
		eABVersion_Commander_00076_000,
		eABVersion_Commander_00076_003,
		eABVersion_Commander_00076_004,
		eABVersion_Commander_00077_000,
		eABVersion_Commander_00077_003,
		eABVersion_Commander_00078_000,
		eABVersion_Commander_00078_004,
		eABVersion_Commander_00078_005,
		eABVersion_Commander_00100_005,
		eABVersion_Commander_00101_005,
		eABVersion_Commander_00102_005,
		eABVersion_Commander_01000_001,
		eABVersion_Commander_01000_002,
		eABVersion_Commander_01000_003,
		eABVersion_Commander_01001_002,
		eABVersion_Commander_01002_003,
		eABVersion_Commander_10000_002,
		eABVersion_Commander_10001_002,
		eABVersion_Commander_10001_003,
		eABVersion_Commander_10002_002,
		eABVersion_Commander_10002_003,
		eABVersion_Commander_10003_002,
		eABVersion_Commander_10003_003,
		eABVersion_Commander_10004_002,
		eABVersion_Commander_10004_003,
		eABVersion_Commander_10005_002,
		eABVersion_Commander_10005_003,
		eABVersion_Commander_10006_002,
		eABVersion_Commander_10007_002,
		eABVersion_Commander_10007_003,
		eABVersion_Commander_10008_002,
		eABVersion_Commander_10008_003,
		eABVersion_Commander_10009_000,
		eABVersion_Commander_10009_001,
		eABVersion_Commander_10009_002,
		eABVersion_Commander_10010_000,
		eABVersion_Commander_10010_001,
		eABVersion_Commander_10010_002,
		eABVersion_Commander_20000_004,
		eABVersion_Commander_20001_004,
		eABVersion_Commander_20002_003,
		eABVersion_Commander_20003_003,
		eABVersion_Commander_20004_002,
		eABVersion_Commander_20004_003,
		eABVersion_Commander_20005_002,
		eABVersion_Commander_20005_003,
		eABVersion_Commander_20006_003,
		eABVersion_Commander_20006_004,
		eABVersion_Commander_20007_003,
		eABVersion_Commander_20007_004,
		eABVersion_Commander_20008_002,
		eABVersion_Commander_20009_002,
		eABVersion_Commander_20009_003,
		eABVersion_Commander_20010_004,
		eABVersion_Commander_20010_005,
		eABVersion_Commander_20011_002,
		eABVersion_Commander_20012_002,
		eABVersion_Commander_20013_003,
		eABVersion_Commander_20014_003,
		eABVersion_Commander_20014_004,
		eABVersion_Commander_20015_002,
		eABVersion_Commander_20015_003,
		eABVersion_Commander_20016_002,
		eABVersion_Commander_20017_003,
		eABVersion_Commander_20018_002,
		eABVersion_Commander_20018_003,
		eABVersion_Commander_20019_002,
		eABVersion_Commander_20019_003,
		eABVersion_Commander_20020_004,
		eABVersion_Commander_20020_005,
		eABVersion_Commander_20021_003,
		eABVersion_Commander_20021_004,
		eABVersion_Commander_20022_003,
		eABVersion_Commander_20022_004,
		eABVersion_Commander_20023_004,
		eABVersion_Commander_20024_003,
		eABVersion_Commander_20024_004,
		eABVersion_Commander_20025_002,
		eABVersion_Commander_20025_003,
		eABVersion_Commander_20026_003,
		eABVersion_Commander_20027_004,
		eABVersion_Commander_20028_004,
		eABVersion_Commander_20029_004,
		eABVersion_Commander_20030_004,
		eABVersion_Commander_20031_002,
		eABVersion_Commander_20032_002,
		eABVersion_Commander_20032_003,
		eABVersion_Commander_20033_003,
		eABVersion_Commander_20034_002,
		eABVersion_Commander_20034_003,
		eABVersion_Commander_20035_003,
		eABVersion_Commander_20035_004,
		eABVersion_Commander_20036_004,
		eABVersion_Commander_20037_004,
		eABVersion_Commander_20038_004,
		eABVersion_Commander_20039_003,
		eABVersion_Commander_20040_002,
		eABVersion_Commander_20040_004,
		eABVersion_Commander_20041_003,
		eABVersion_Commander_20042_004,
		eABVersion_Commander_20043_003,
		eABVersion_Commander_20044_003,
		eABVersion_Commander_20045_004,
		eABVersion_Commander_20046_004,
		eABVersion_Commander_20046_005,
		eABVersion_Commander_20047_003,
		eABVersion_Commander_20047_004,
		eABVersion_Commander_20048_004,
		eABVersion_Commander_20048_005,
		eABVersion_Commander_20049_003,
		eABVersion_Commander_20050_002,
		eABVersion_Commander_20050_003,
		eABVersion_Commander_20051_004,
		eABVersion_Commander_20052_003,
		eABVersion_Commander_20053_003,
		eABVersion_Commander_20053_004,
		eABVersion_Commander_20054_002,
		eABVersion_Commander_20055_003,
		eABVersion_Commander_20055_004,
		eABVersion_Commander_20056_004,
		eABVersion_Commander_20057_003,
		eABVersion_Commander_20058_003,
		eABVersion_Commander_20059_004,
		eABVersion_Commander_20060_004,
		eABVersion_Commander_20061_004,
		eABVersion_Commander_20062_003,
		eABVersion_Commander_20062_004,
		eABVersion_Commander_20063_003,
		eABVersion_Commander_20064_004,
		eABVersion_Commander_20065_003,
		eABVersion_Commander_20066_003,
		eABVersion_Commander_20066_004,
		eABVersion_Commander_20067_004,
		eABVersion_Commander_20068_003,
		eABVersion_Commander_20069_003,
		eABVersion_Commander_20070_004,
		eABVersion_Commander_20071_003,
		eABVersion_Commander_20072_003,
		eABVersion_Commander_20073_004,
		eABVersion_Commander_20074_004,
		eABVersion_Commander_20075_003,
		eABVersion_Commander_20076_003,
		eABVersion_Commander_20077_003,
		eABVersion_Commander_20078_003,
		eABVersion_Commander_20079_004,
		eABVersion_Commander_20080_004,
		eABVersion_Commander_20081_003,
		eABVersion_Commander_20081_004,
		eABVersion_Commander_20082_004,
		eABVersion_Commander_20083_004,
		eABVersion_Commander_20084_003,
		eABVersion_Commander_20085_003,
		eABVersion_Commander_20086_003,
		eABVersion_Commander_20087_004,
		eABVersion_Commander_20088_003,
		eABVersion_Commander_20089_003,
		eABVersion_Commander_20090_002,
		eABVersion_Commander_20091_003,
		eABVersion_Commander_20091_004,
		eABVersion_Commander_20092_003,
		eABVersion_Commander_20093_003,
		eABVersion_Commander_20094_003,
		eABVersion_Commander_20095_004,
		eABVersion_Commander_20096_003,
		eABVersion_Commander_20097_004,
		eABVersion_Commander_20098_003,
		eABVersion_Commander_20099_003,
		eABVersion_Commander_20100_002,
		eABVersion_Commander_20101_002,
		eABVersion_Commander_20102_003,
		eABVersion_Commander_20103_005,
		eABVersion_Commander_20104_005,
		eABVersion_Commander_20105_004,
		eABVersion_Commander_20106_005,
		eABVersion_Commander_20107_003,
		eABVersion_Commander_20108_002,
		eABVersion_Commander_20109_003,
		eABVersion_Commander_20110_003,
		eABVersion_Commander_20111_005,
		eABVersion_Commander_20112_003,
		eABVersion_Commander_20113_004,
		eABVersion_Commander_20114_003,
		eABVersion_Commander_20115_003,
		eABVersion_Commander_20116_003,
		eABVersion_Commander_20117_004,
		eABVersion_Commander_20118_004,
		eABVersion_Commander_20119_003,
		eABVersion_Commander_20120_003,
		eABVersion_Commander_20121_003,
		eABVersion_Commander_20122_003,
		eABVersion_Commander_20123_004,
		eABVersion_Commander_20124_004,
		eABVersion_Commander_20125_005,
		eABVersion_Commander_20126_003,
		eABVersion_Commander_20127_003,
		eABVersion_Commander_20128_003,
		eABVersion_Commander_20129_004,
		eABVersion_Commander_20129_005,
		eABVersion_Commander_20130_004,
		eABVersion_Commander_20131_003,
		eABVersion_Commander_20132_004,
		eABVersion_Commander_20133_004,
		eABVersion_Commander_20134_004,
		eABVersion_Commander_20135_004,
		eABVersion_Commander_20136_004,
		eABVersion_Commander_20138_003,
		eABVersion_Commander_20139_003,
		eABVersion_Commander_21000_003,
		eABVersion_Commander_21001_004,
		eABVersion_Commander_21002_003,
		eABVersion_Commander_21003_003,
		eABVersion_Commander_21004_004,
		eABVersion_Commander_21005_003,
		eABVersion_Commander_21005_004,
		eABVersion_Commander_21006_003,
		eABVersion_Commander_21007_004,
		eABVersion_Commander_21008_003,
		eABVersion_Commander_21008_004,
		eABVersion_Commander_21009_003,
		eABVersion_Commander_21010_004,
		eABVersion_Commander_21010_005,
		eABVersion_Commander_21011_003,

		/// <summary>
		/// Twelve consecutive values, 100000 for this member through 100011 for eABVersion_BG008.
		/// </summary>
		eABVersion_BG00000_001 = 100000,
		eABVersion_BG00000_002,
		eABVersion_BG00000_003,
		eABVersion_BG00000_004,
		eABVersion_BG00001_001,
		eABVersion_BG00001_002,
		eABVersion_BG00001_003,
		eABVersion_BG00001_004,
		eABVersion_BG00002_001,
		eABVersion_BG006,
		eABVersion_BG007,
		eABVersion_BG008,


		/// <summary>
		/// Each later group begins at its own multiple of 100000, so appending to one group leaves
		/// every other group's values unchanged.
		/// </summary>
		eABVersion_SPItem000 = 200000,

		/// <summary>
		/// The Effect and BEffect groups each hold four values: 300000 to 300003 and 400000 to
		/// 400003.
		/// </summary>
		eABVersion_Effect00001_001 = 300000,
		eABVersion_Effect00002_001,
		eABVersion_Effect00003_001,
		eABVersion_Effect00004_001,

		eABVersion_BEffect00001_001 = 400000,
		eABVersion_BEffect00002_001,
		eABVersion_BEffect00003_001,
		eABVersion_BEffect00004_001,

		/// <summary>
		/// MapData and EventChara are single explicit values, 500000 and 600000.
		/// </summary>
		eABVersion_MapData_001 = 500000,
		eABVersion_EventChara_001 = 600000,

		/// <summary>
		/// BattleChara, BattleMap and BattleSkillIcon take 700000, 700001 and 700002.
		/// </summary>
		eABVersion_BattleChara = 700000,
		eABVersion_BattleMap,
		eABVersion_BattleSkillIcon,

		/// <summary>
		/// The BGM run covers 800000 to 800006, ending with BGM_Battle03.
		/// </summary>
		eABVersion_BGM_TownDay = 800000,
		eABVersion_BGM_TownNight,
		eABVersion_BGM_TownDayTest,
		eABVersion_BGM_Battle,

		eABVersion_BGM_Battle02,
		eABVersion_BGM_Event01,
		eABVersion_BGM_Battle03,


		/// <summary>
		/// Follows BGM_Battle03, so it equals 800007; it is not a count of members and does not
		/// bound the other groups.
		/// </summary>
		eMax,
	}
#endregion
}
