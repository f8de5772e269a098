/*
 * Holds the speciality table loaded from CSV text: each row becomes an Element keyed by the
 * integer in its second column and is stored in one static dictionary. Load must run before Get,
 * GetKeys, GetIDListByBuildingID or GetDictionary, because the dictionary is null until then. Each
 * Load builds a fresh dictionary, so reloading discards earlier rows instead of merging.
 * LocationSaveManager reads the rice and commerce values of owned entries through Get.
 */
using System.Collections.Generic;          // Dictionaryクラスを使用するために必須
using UnityEngine;
////////////////////////////////////////////////////////////////
//特産品パラメータ
////////////////////////////////////////////////////////////////
public class SpecialityParam
{
	/// <summary>
	/// データベースのキー値
	/// xlsより取得(enumもxlsから取得)
	/// </summary>
	public enum eColumn
	{
		/// <summary>
		/// Column order of the speciality CSV.
		/// </summary>
		e_Enum,
		/// <summary>
		/// Column 1 holds the dictionary key; column 0 is only checked for emptiness to decide
		/// whether a row is skipped.
		/// </summary>
		e_EnumValue,
		e_Name,								//名前
		e_Item,								// 種類
		e_Rice,								// 米パワー
		e_Commerce,							// 商売パワー
		e_Product,							// 売価
		e_BuildingID,						// 建物
		e_TextureID,						// 特産画像
		e_Explain,							// 特産説明

		/// <summary>
		/// e_URL is column index 10, the last column read for each row.
		/// </summary>
		e_URL,								// 地図リンク情報
	}

	/// <summary>
	/// Values 0 to 6 line up with SpecialityUtil.SPECIALITYITEM_NAME, so casting an item to int
	/// indexes its display name; e_Sea (2) gives 海.
	/// </summary>
	public enum eSpecialityItem
	{
		e_Farm = 0,							//畑
		e_Meat,								//肉
		e_Sea,								//海産
		e_Paddy,							//田んぼ
		e_Tree,								//木
		e_Meal,								//食事
		e_River,							//川
	}

	/// <summary>
	/// Keys run from 1 to 307 with no name for 0, 73 or 155, and eInvalid is -1. A cast int is not
	/// checked against these names, and Get returns null for any key the loaded table lacks.
	/// </summary>
	public enum eID
	{
		eInvalid		= -1,

		/// <summary>
		/// Numbering starts at 1, so 0 never names a speciality.
		/// </summary>
		eSpeciality_0001		= 1,
		eSpeciality_0002		= 2,
		eSpeciality_0003		= 3,
		eSpeciality_0004		= 4,
		eSpeciality_0005		= 5,
		eSpeciality_0006		= 6,
		eSpeciality_0007		= 7,
		eSpeciality_0008		= 8,
		eSpeciality_0009		= 9,
		eSpeciality_0010		= 10,
		eSpeciality_0011		= 11,
		eSpeciality_0012		= 12,
		eSpeciality_0013		= 13,
		eSpeciality_0014		= 14,
		eSpeciality_0015		= 15,
		eSpeciality_0016		= 16,
		eSpeciality_0017		= 17,
		eSpeciality_0018		= 18,
		eSpeciality_0019		= 19,
		eSpeciality_0020		= 20,
		eSpeciality_0021		= 21,
		eSpeciality_0022		= 22,
		eSpeciality_0023		= 23,
		eSpeciality_0024		= 24,
		eSpeciality_0025		= 25,
		eSpeciality_0026		= 26,
		eSpeciality_0027		= 27,
		eSpeciality_0028		= 28,
		eSpeciality_0029		= 29,
		eSpeciality_0030		= 30,
		eSpeciality_0031		= 31,
		eSpeciality_0032		= 32,
		eSpeciality_0033		= 33,
		eSpeciality_0034		= 34,
		eSpeciality_0035		= 35,
		eSpeciality_0036		= 36,
		eSpeciality_0037		= 37,
		eSpeciality_0038		= 38,
		eSpeciality_0039		= 39,
		eSpeciality_0040		= 40,
		eSpeciality_0041		= 41,
		eSpeciality_0042		= 42,
		eSpeciality_0043		= 43,
		eSpeciality_0044		= 44,
		eSpeciality_0045		= 45,
		eSpeciality_0046		= 46,
		eSpeciality_0047		= 47,
		eSpeciality_0048		= 48,
		eSpeciality_0049		= 49,
		eSpeciality_0050		= 50,
		eSpeciality_0051		= 51,
		eSpeciality_0052		= 52,
		eSpeciality_0053		= 53,
		eSpeciality_0054		= 54,
		eSpeciality_0055		= 55,
		eSpeciality_0056		= 56,
		eSpeciality_0057		= 57,
		eSpeciality_0058		= 58,
		eSpeciality_0059		= 59,
		eSpeciality_0060		= 60,
		eSpeciality_0061		= 61,
		eSpeciality_0062		= 62,
		eSpeciality_0063		= 63,
		eSpeciality_0064		= 64,
		eSpeciality_0065		= 65,
		eSpeciality_0066		= 66,
		eSpeciality_0067		= 67,
		eSpeciality_0068		= 68,
		eSpeciality_0069		= 69,
		eSpeciality_0070		= 70,
		eSpeciality_0071		= 71,
		eSpeciality_0072		= 72,
		/// <summary>
		/// No name for 73; the sequence jumps from 72 to 74.
		/// </summary>
		eSpeciality_0074		= 74,
		eSpeciality_0075		= 75,
		eSpeciality_0076		= 76,
		eSpeciality_0077		= 77,
		eSpeciality_0078		= 78,
		eSpeciality_0079		= 79,
		eSpeciality_0080		= 80,
		eSpeciality_0081		= 81,
		eSpeciality_0082		= 82,
		eSpeciality_0083		= 83,
		eSpeciality_0084		= 84,
		eSpeciality_0085		= 85,
		eSpeciality_0086		= 86,
		eSpeciality_0087		= 87,
		eSpeciality_0088		= 88,
		eSpeciality_0089		= 89,
		eSpeciality_0090		= 90,
		eSpeciality_0091		= 91,
		eSpeciality_0092		= 92,
		eSpeciality_0093		= 93,
		eSpeciality_0094		= 94,
		eSpeciality_0095		= 95,
		eSpeciality_0096		= 96,
		eSpeciality_0097		= 97,
		eSpeciality_0098		= 98,
		eSpeciality_0099		= 99,
		eSpeciality_0100		= 100,
		eSpeciality_0101		= 101,
		eSpeciality_0102		= 102,
		eSpeciality_0103		= 103,
		eSpeciality_0104		= 104,
		eSpeciality_0105		= 105,
		eSpeciality_0106		= 106,
		eSpeciality_0107		= 107,
		eSpeciality_0108		= 108,
		eSpeciality_0109		= 109,
		eSpeciality_0110		= 110,
		eSpeciality_0111		= 111,
		eSpeciality_0112		= 112,
		eSpeciality_0113		= 113,
		eSpeciality_0114		= 114,
		eSpeciality_0115		= 115,
		eSpeciality_0116		= 116,
		eSpeciality_0117		= 117,
		eSpeciality_0118		= 118,
		eSpeciality_0119		= 119,
		eSpeciality_0120		= 120,
		eSpeciality_0121		= 121,
		eSpeciality_0122		= 122,
		eSpeciality_0123		= 123,
		eSpeciality_0124		= 124,
		eSpeciality_0125		= 125,
		eSpeciality_0126		= 126,
		eSpeciality_0127		= 127,
		eSpeciality_0128		= 128,
		eSpeciality_0129		= 129,
		eSpeciality_0130		= 130,
		eSpeciality_0131		= 131,
		eSpeciality_0132		= 132,
		eSpeciality_0133		= 133,
		eSpeciality_0134		= 134,
		eSpeciality_0135		= 135,
		eSpeciality_0136		= 136,
		eSpeciality_0137		= 137,
		eSpeciality_0138		= 138,
		eSpeciality_0139		= 139,
		eSpeciality_0140		= 140,
		eSpeciality_0141		= 141,
		eSpeciality_0142		= 142,
		eSpeciality_0143		= 143,
		eSpeciality_0144		= 144,
		eSpeciality_0145		= 145,
		eSpeciality_0146		= 146,
		eSpeciality_0147		= 147,
		eSpeciality_0148		= 148,
		eSpeciality_0149		= 149,
		eSpeciality_0150		= 150,
		eSpeciality_0151		= 151,
		eSpeciality_0152		= 152,
		eSpeciality_0153		= 153,
		eSpeciality_0154		= 154,
		/// <summary>
		/// No name for 155; the sequence jumps from 154 to 156.
		/// </summary>
		eSpeciality_0156		= 156,
		eSpeciality_0157		= 157,
		eSpeciality_0158		= 158,
		eSpeciality_0159		= 159,
		eSpeciality_0160		= 160,
		eSpeciality_0161		= 161,
		eSpeciality_0162		= 162,
		eSpeciality_0163		= 163,
		eSpeciality_0164		= 164,
		eSpeciality_0165		= 165,
		eSpeciality_0166		= 166,
		eSpeciality_0167		= 167,
		eSpeciality_0168		= 168,
		eSpeciality_0169		= 169,
		eSpeciality_0170		= 170,
		eSpeciality_0171		= 171,
		eSpeciality_0172		= 172,
		eSpeciality_0173		= 173,
		eSpeciality_0174		= 174,
		eSpeciality_0175		= 175,
		eSpeciality_0176		= 176,
		eSpeciality_0177		= 177,
		eSpeciality_0178		= 178,
		eSpeciality_0179		= 179,
		eSpeciality_0180		= 180,
		eSpeciality_0181		= 181,
		eSpeciality_0182		= 182,
		eSpeciality_0183		= 183,
		eSpeciality_0184		= 184,
		eSpeciality_0185		= 185,
		eSpeciality_0186		= 186,
		eSpeciality_0187		= 187,
		eSpeciality_0188		= 188,
		eSpeciality_0189		= 189,
		eSpeciality_0190		= 190,
		eSpeciality_0191		= 191,
		eSpeciality_0192		= 192,
		eSpeciality_0193		= 193,
		eSpeciality_0194		= 194,
		eSpeciality_0195		= 195,
		eSpeciality_0196		= 196,
		eSpeciality_0197		= 197,
		eSpeciality_0198		= 198,
		eSpeciality_0199		= 199,
		eSpeciality_0200		= 200,
		eSpeciality_0201		= 201,
		eSpeciality_0202		= 202,
		eSpeciality_0203		= 203,
		eSpeciality_0204		= 204,
		eSpeciality_0205		= 205,
		eSpeciality_0206		= 206,
		eSpeciality_0207		= 207,
		eSpeciality_0208		= 208,
		eSpeciality_0209		= 209,
		eSpeciality_0210		= 210,
		eSpeciality_0211		= 211,
		eSpeciality_0212		= 212,
		eSpeciality_0213		= 213,
		eSpeciality_0214		= 214,
		eSpeciality_0215		= 215,
		eSpeciality_0216		= 216,
		eSpeciality_0217		= 217,
		eSpeciality_0218		= 218,
		eSpeciality_0219		= 219,
		eSpeciality_0220		= 220,
		eSpeciality_0221		= 221,
		eSpeciality_0222		= 222,
		eSpeciality_0223		= 223,
		eSpeciality_0224		= 224,
		eSpeciality_0225		= 225,
		eSpeciality_0226		= 226,
		eSpeciality_0227		= 227,
		eSpeciality_0228		= 228,
		eSpeciality_0229		= 229,
		eSpeciality_0230		= 230,
		eSpeciality_0231		= 231,
		eSpeciality_0232		= 232,
		eSpeciality_0233		= 233,
		eSpeciality_0234		= 234,
		eSpeciality_0235		= 235,
		eSpeciality_0236		= 236,
		eSpeciality_0237		= 237,
		eSpeciality_0238		= 238,
		eSpeciality_0239		= 239,
		eSpeciality_0240		= 240,
		eSpeciality_0241		= 241,
		eSpeciality_0242		= 242,
		eSpeciality_0243		= 243,
		eSpeciality_0244		= 244,
		eSpeciality_0245		= 245,
		eSpeciality_0246		= 246,
		eSpeciality_0247		= 247,
		eSpeciality_0248		= 248,
		eSpeciality_0249		= 249,
		eSpeciality_0250		= 250,
		eSpeciality_0251		= 251,
		eSpeciality_0252		= 252,
		eSpeciality_0253		= 253,
		eSpeciality_0254		= 254,
		eSpeciality_0255		= 255,
		eSpeciality_0256		= 256,
		eSpeciality_0257		= 257,
		eSpeciality_0258		= 258,
		eSpeciality_0259		= 259,
		eSpeciality_0260		= 260,
		eSpeciality_0261		= 261,
		eSpeciality_0262		= 262,
		eSpeciality_0263		= 263,
		eSpeciality_0264		= 264,
		eSpeciality_0265		= 265,
		eSpeciality_0266		= 266,
		eSpeciality_0267		= 267,
		eSpeciality_0268		= 268,
		eSpeciality_0269		= 269,
		eSpeciality_0270		= 270,
		eSpeciality_0271		= 271,
		eSpeciality_0272		= 272,
		eSpeciality_0273		= 273,
		eSpeciality_0274		= 274,
		eSpeciality_0275		= 275,
		eSpeciality_0276		= 276,
		eSpeciality_0277		= 277,
		eSpeciality_0278		= 278,
		eSpeciality_0279		= 279,
		eSpeciality_0280		= 280,
		eSpeciality_0281		= 281,
		eSpeciality_0282		= 282,
		eSpeciality_0283		= 283,
		eSpeciality_0284		= 284,
		eSpeciality_0285		= 285,
		eSpeciality_0286		= 286,
		eSpeciality_0287		= 287,
		eSpeciality_0288		= 288,
		eSpeciality_0289		= 289,
		eSpeciality_0290		= 290,
		eSpeciality_0291		= 291,
		eSpeciality_0292		= 292,
		eSpeciality_0293		= 293,
		eSpeciality_0294		= 294,
		eSpeciality_0295		= 295,
		eSpeciality_0296		= 296,
		eSpeciality_0297		= 297,
		eSpeciality_0298		= 298,
		eSpeciality_0299		= 299,
		eSpeciality_0300		= 300,
		eSpeciality_0301		= 301,
		eSpeciality_0302		= 302,
		eSpeciality_0303		= 303,
		eSpeciality_0304		= 304,
		eSpeciality_0305		= 305,
		eSpeciality_0306		= 306,
		eSpeciality_0307		= 307,

		/// <summary>
		/// eMax is 308, one past the last key. It is not the count of named entries, which is 305
		/// because of the two gaps.
		/// </summary>
		eMax		,
	};

	/// <summary>
	/// Holds one CSV row with its fields converted; m_Item and m_BuildingID are cast from ints
	/// without a range check.
	/// </summary>
	public class Element
	{
		public string				m_Name;			// 名前
		public eSpecialityItem		m_Item;			// 地場産の種類
		/// <summary>
		/// LocationSaveManager.CalcGrossSpecialityKome sums this over owned specialities, and
		/// CalcGrossSpecialityRyo sums m_Commerce the same way.
		/// </summary>
		public int					m_Rice;			// 米パワー
		public int					m_Commerce;		// 商売パワー
		public int					m_Product;		// 売価
		public BuildingParam.eID	m_BuildingID;	// 建物ID
		/// <summary>
		/// Filled from the e_TextureID column as plain text.
		/// </summary>
		public string				m_TextureName;	// テクスチャ名
		public string				m_Explain;		// 説明
		public string				m_MapURL;		// 地図リンク情報
	}
	
	/// <summary>
	/// データベース
	/// </summary>
	private	static Dictionary<int,Element>	m_DB;
	
	static private readonly string			m_DBFile			= "xlsDB/SpecialityParam";

	/// <summary>
	/// Both overloads wrap the text in a UnicodeCSVReader and hand it to LoadParam; they differ
	/// only in how the reader is built.
	/// </summary>
	static public void Load( TextAsset text )
	{
		UnicodeCSVReader reader = new UnicodeCSVReader( text );
		LoadParam( reader );
		reader = null;
	}
	static public void Load( string text )
	{
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse( text );
		LoadParam( reader );
		reader = null;
	}

	private static void LoadParam( UnicodeCSVReader reader )
	{
		// DB格納領域確保
		m_DB = new Dictionary<int,Element>();

		// The dictionary has just been replaced, so rows from any earlier Load are gone; a later
		// row with the same key overwrites an earlier one through the indexer.
		int	rowSize		=	reader.getRowSize();
		
		for( int i = 0; i < rowSize; i++ )
		{
			//Enumでスキップ
			if( reader.get( i, 0 ) == string.Empty )
			{
				continue;
			}

			// データベースのキー値を取得
			int			iEnumValue		=	reader.getInt( i, (int)eColumn.e_EnumValue );
			
			//地場産品
			Element		e	=	new Element();
			e.m_Name			=	reader.get( i, (int)eColumn.e_Name );
			e.m_Item			=	(eSpecialityItem)reader.getInt( i, (int)eColumn.e_Item );
			e.m_Rice			=	reader.getInt( i, (int)eColumn.e_Rice );
			e.m_Commerce		=	reader.getInt( i, (int)eColumn.e_Commerce );
			e.m_Product			=	reader.getInt( i, (int)eColumn.e_Product );
			// The building number links a speciality to BuildingParam, and GetIDListByBuildingID
			// searches on it.
			e.m_BuildingID		=	(BuildingParam.eID)reader.getInt( i, (int)eColumn.e_BuildingID );
			e.m_TextureName		=	reader.get( i, (int)eColumn.e_TextureID );
			e.m_Explain			=	reader.get( i, (int)eColumn.e_Explain );
			// Turns each <br> in the description into a newline, so a<br>b becomes a, a newline,
			// then b.
			e.m_Explain			=	e.m_Explain.Replace( "<br>", "\n" );

			e.m_MapURL			=	reader.get( i, (int)eColumn.e_URL );
	
			/////////////////////////
			// リストに登録
			/////////////////////////
			m_DB[ iEnumValue ] = e;
		}
	}
	
	static public Element Get( eID id )
	{
		Element		e;
		// Missing keys, including eInvalid and the gap values, give null rather than an exception.
		bool		r	=	m_DB.TryGetValue( (int)id, out e );
		if( r == false )
		{
			e = null;
		}
		return e;
	}

	//キーのid全取得
	public	static Dictionary<int,Element>.KeyCollection	GetKeys()
	{
		// Returns a live view of the current dictionary; after a reload, a view taken earlier
		// still reflects the old, replaced dictionary.
		return	m_DB.Keys;
	}

	//建物IDで取得
	static public List<eID>	GetIDListByBuildingID( BuildingParam.eID id )
	{
		// Scans the whole table, so results follow dictionary enumeration order; the list is empty
		// when no row uses that building.
		List<eID>	listRes		=	new List<eID>();

		foreach( KeyValuePair<int,Element> keyValue in m_DB )
		{
			if( id == keyValue.Value.m_BuildingID )
			{
				listRes.Add( (eID)keyValue.Key );
			}
		}
		
		return	listRes;
	}
	
	static public Dictionary<int,Element>	GetDictionary()
	{
		// Hands out the stored dictionary itself, not a copy, so any change a caller makes alters
		// the shared table.
		return	m_DB;
	}
}
