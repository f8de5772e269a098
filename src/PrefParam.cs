using System.Collections.Generic;          // Dictionaryクラスを使用するために必須
using UnityEngine;


/// <summary>
/// Prefecture table loaded from CSV, keyed by the numeric value of eID.
/// </summary>
public class PrefParam
{
	/// <summary>
	/// データベースのキー値
	/// xlsより取得(enumもxlsから取得)
	/// </summary>
	public enum eColumn
	{
		/// <summary>
		/// Column order of the CSV rows; each value is the column index read by LoadParam.
		/// </summary>
		e_Enum,
		e_EnumValue,
		e_Name,								//名前
		e_Corps,
		e_MapX,								// 地図座標X
		e_MapY,								// 地図座標Y
		e_District,							// 所属地方
	}

	/// <summary>
	/// Order must match AreaUtil.PREF_NAME.
	/// </summary>
	public enum eID
	{
		eInvalid	= -1,

		ePref_Hokkaido	= 0,		//北海道
		ePref_Aomori ,				//青森
		ePref_Akita ,				//秋田
		ePref_Iwate ,				//岩手
		ePref_Yamagata ,			//山形
		ePref_Miyagi ,				//宮城
		ePref_Fukushima ,			//福島
		ePref_Ibaraki ,				//茨城
		ePref_Tochigi ,				//栃木
		ePref_Gumma ,				//群馬
		ePref_Chiba ,				//千葉
		ePref_Saitama ,				//埼玉
		ePref_Tokyo ,				//東京
		ePref_Kanagawa ,			//神奈川
		ePref_Yamanashi ,			//山梨
		ePref_Shizuoka ,			//静岡
		ePref_Nagano ,				//長野
		ePref_Gifu ,				//岐阜
		ePref_Aichi ,				//愛知
		ePref_Niigata ,				//新潟
		ePref_Toyama ,				//富山
		ePref_Ishikawa ,			//石川
		ePref_Fukui ,				//福井
		ePref_Mie ,					//三重
		ePref_Nara ,				//奈良
		ePref_Wakayama ,			//和歌山
		ePref_Shiga ,				//滋賀
		ePref_Kyoto ,				//京都
		ePref_Osaka ,				//大阪
		ePref_Hyogo ,				//兵庫
		ePref_Tottori ,				//鳥取
		ePref_Okayama ,				//岡山
		ePref_Shimane ,				//島根
		ePref_Hiroshima ,			//広島
		ePref_Yamaguchi ,			//山口
		ePref_Kagawa ,				//香川
		ePref_Tokushima ,			//徳島
		ePref_Ehime ,				//愛媛
		ePref_Kochi ,				//高知
		ePref_Fukuoka ,				//福岡
		ePref_Saga ,				//佐賀
		ePref_Nagasaki ,			//長崎
		ePref_Oita ,				//大分
		ePref_Kumamoto ,			//熊本
		ePref_Miyazaki ,			//宮崎
		ePref_Kagoshima ,			//鹿児島
		ePref_Okinawa ,				//沖縄


		eMax		,
	};

	public enum eCorps
	{
		e_Invalid		= -1,
		
		e_East			= 0,		//東都
		e_West,						//西軍
	}

	public class Element
	{
		public string		m_Name;			// 名前
		public Vector2		m_MapPos;		// 地図座標
		public AreaParam.eDistrict	m_District;		// 所属地方
	}

	/// <summary>
	/// データベース／キー
	/// </summary>
	private	static Dictionary<int,Element>	m_DB;

	static private readonly string		m_DBFile			= "xlsDB/PrefParam";

	/// <summary>
	/// Both Load overloads rebuild the table from scratch, replacing any earlier load.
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

		int	rowSize	=	reader.getRowSize();

		for( int i = 0; i < rowSize; i++ )
		{
			//Enumでスキップ
			if( reader.get( i, 0 ) == string.Empty )
			{
				continue;
			}

			// データベースのキー値を取得
			int			iEnumValue		=	reader.getInt( i, (int)eColumn.e_EnumValue );

			//都道府県
			Element		e	=	new Element();
			e.m_Name		=	reader.get( i, (int)eColumn.e_Name );

			Vector2		v2	=	new Vector2( 0.0f, 0.0f );
			v2.x			=	reader.getFloat( i, (int)eColumn.e_MapX );
			v2.y			=	reader.getFloat( i, (int)eColumn.e_MapY );
			e.m_MapPos		=	v2;
			e.m_District	=	(AreaParam.eDistrict)reader.getInt( i, (int)eColumn.e_District );

			/////////////////////////
			// リストに登録
			/////////////////////////
			m_DB[ iEnumValue ] = e;
		}
	}

	/// <summary>
	/// Returns null for IDs not in the table; calling before Load throws, since the table is still
	/// null.
	/// </summary>
	static public Element Get( eID id )
	{
		Element e;
		bool r = m_DB.TryGetValue( (int)id, out e );
		if( r == false )
		{
			e = null;
		}
		return e;
	}


	//地方で取り出す
	static public List<eID>	GetDistrictPref( AreaParam.eDistrict eDistrict, bool bOkinawa = false )
	{
		List<eID>	res	=	new List<eID>();

		//沖縄だけ
		if( bOkinawa )
		{
			res.Add( eID.ePref_Okinawa );
		}
		else
		{
			// Result order follows dictionary order, not the eID order.
			foreach( KeyValuePair<int,Element> keyValue in m_DB )
			{
				Element		e		=	keyValue.Value;

				//沖縄の場合は個別に取得するので飛ばす
				if( keyValue.Key == (int)eID.ePref_Okinawa )
				{
					continue;
				}
				else if( e.m_District == eDistrict )
				{
					res.Add( (eID)keyValue.Key );
				}
			}
		}

		return	res;
	}
}
