/*
 * Builds an in-memory table of CPU building unit stats from CSV-style text, keyed by the integer
 * in each row's second column. Either Load overload feeds a UnicodeCSVReader to LoadParam, which
 * rebuilds the static dictionary and the ordered id list. Get returns null for an unknown id, and
 * Get and GetIDList depend on Load having run first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// このクラスを継承する場合、各メンバをpublicで宣言すること。
/// </summary>
public class cpu_building_unit
{
	/// <summary>
	/// エンム定義
	/// </summary>
	public enum eID
	{
		eInvalid                      = -1,
		BuldingUnit_001 = 1,
		BuldingUnit_002 = 2,
		BuldingUnit_003 = 3,
		BuldingUnit_004 = 4,
		BuldingUnit_005 = 5,
		BuldingUnit_006 = 6,
		BuldingUnit_007 = 7,
		BuldingUnit_008 = 8,
		BuldingUnit_009 = 9,
		BuldingUnit_010 = 10,
		BuldingUnit_011 = 11,
		BuldingUnit_012 = 12,
		BuldingUnit_013 = 13,
		BuldingUnit_014 = 14,
		BuldingUnit_015 = 15,
		/// <summary>
		/// Implicitly one more than BuldingUnit_015, so 16.
		/// </summary>
		eMax                          //終端
	}

/// <summary>
/// The members get implicit values 0, 1 and 2 in declaration order, which the TypeID column must
/// use; for example, a cell of 1 loads as Tower.
/// </summary>
public enum BuildingType
{
	Headquarters,
	Tower,
	FoodStorehouse,
};

/// <summary>
/// Arrow is 0 and Gun is 1, matching the integer stored in the AttackType column.
/// </summary>
public enum AttackType
{
	Arrow,
	Gun,
};

	/// <summary>
	/// パラメータ
	/// </summary>
	public class Element
	{
		public string m_Name;
		public BuildingType m_typeID;
		public int m_Soldier;
		public int m_Attack;
		public int m_Defence;
		public int m_Intelligence;
		public int m_Range;
		public AttackType m_AttackType;
		public int m_ScoutArea;
		public BattleUtil.eGridScale m_GridScale;
	}
	
	/// <summary>
	/// カラム位置の指定
	/// </summary>
	private enum eColumn
	{
		IDEnum = 0,
		IDEnumValue = 1,
		Name = 2,
		TypeID = 3,
		Soldier = 4,
		Attack = 5,
		Defence = 6,
		Intelligence = 7,
		Range = 8,
		AttackType = 9,
		ScoutArea = 10,
		GridScale = 11
	}

	private static readonly string m_DBFile = "xlsDB/cpu_building_unit"; // DB名

	private static Dictionary<int, Element> m_DB;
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

	private static void LoadParam( UnicodeCSVReader reader )
	{
		m_DB    = new Dictionary<int, Element>();
		m_DBKeyList = new List<eID>();

		for (int index = reader.getRowSize(), i = 0; i < index; i++)
		{
			if (reader.get(i, 0) == string.Empty)        //A列が空の行は無視
			{
				continue;
			}

			int id = reader.getInt(i, 1);
			m_DBKeyList.Add( (eID)id );

			Element param = new Element();

			// Name is the only field read as text; all the others go through getInt.
			param.m_Name             = reader.get(i, (int)eColumn.Name);	
			// The enum cast does not validate the number, so a value such as 5 is stored even
			// though no BuildingType member has it.
			param.m_typeID                = (BuildingType)reader.getInt(i, (int)eColumn.TypeID);	
			param.m_Soldier          = reader.getInt(i, (int)eColumn.Soldier);	
			param.m_Attack       = reader.getInt(i, (int)eColumn.Attack);
			param.m_Defence        = reader.getInt(i, (int)eColumn.Defence);
			param.m_Intelligence       = reader.getInt(i, (int)eColumn.Intelligence);
			param.m_Range = reader.getInt(i, (int)eColumn.Range);
			param.m_AttackType      = (AttackType)reader.getInt(i, (int)eColumn.AttackType);
			param.m_ScoutArea = reader.getInt(i, (int)eColumn.ScoutArea);
			// The grid scale is cast straight from the cell integer to BattleUtil.eGridScale
			// without any range check.
			param.m_GridScale = (BattleUtil.eGridScale)reader.getInt(i, (int)eColumn.GridScale);
			// A repeated id overwrites the earlier row here but is listed twice in m_DBKeyList.
			m_DB[id] = param;
		}
	}

	/// <summary>
	/// 取得
	/// </summary>
	public static Element Get(eID id)
	{
		Element ret;
		// Throws NullReferenceException if called before any Load, since m_DB is still null then.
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
		return m_DBKeyList;
	}
}
