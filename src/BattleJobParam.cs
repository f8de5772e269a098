/*
 * Loads per-job battle parameters from CSV text into a static dictionary and serves lookups by job
 * and variant. Both Load overloads build a UnicodeCSVReader and hand it to LoadParam, which
 * replaces the whole dictionary and fills one Element per row by reading fixed column positions
 * given by eColumn. Get and GetKeys read that shared dictionary, so a Load must run first; before
 * that m_DB is null and both throw a NullReferenceException. GetBuildingJobType maps building unit
 * types to job types and does not touch the loaded data.
 */
using System.Collections.Generic;
using UnityEngine;


// バトルジョブのパラメーター
public class BattleJobParam
{
	/// <summary>
	/// Each member's value is the zero-based column index passed to the reader, so the order must
	/// match the CSV's column order; inserting or moving a member shifts every later read. String,
	/// EnumValue and Enum take columns 0 to 2 and are never read.
	/// </summary>
	enum eColumn
	{
		String,
		EnumValue,
		Enum,
		DefMovement,
		NormalAttackRagen,
		AttackRagenInTower,
		RecoveryInTower,
		AttackBonusInTower,
		BuildingSpan,
		NormalCorrect,
		AbnormalCorrect,
		AmplitudeLow,
		AmplitudeHigh,
		ToLancer,
		ToCavalry,
		ToArcher,
		ToGunner,
		ToNinja,
		ToGunCavalry,
		ToHead,
		ToTower,
		ToFoodHouse,
		ShortestDistance,
		ShortDistance,
		NormalDistance,
		LongDistance,
		LongestDistance,
		OnPlain,
		OnRoad,
		OnPaddy,
		OnHill,
		OnRiver,
		LvS,
		LvA,
		LvB,
		LvC,
		LvD,
		LvE,
		AtkLowerLimit,
		FactorTypeID,		// カードレアリティ
		ScoutArea,			// 索敵範囲
		MaxRange,			// 射程最大値
		MaxMove,			// 移動量最大値
		MaxAttackRate,		// 攻撃略補正最大値
		MaxDefenceRate,      // 防御略補正最大値

	};



	/// <summary>
	/// The first nine members take values 0 to 8 and the nine _w0 members take 9 to 17, so eMax is
	/// 18; the block of nine matches the stride Get uses for variants.
	/// </summary>
	public enum eID
	{
		eInvalid = -1,
		Archer,
		Lancer,
		Cavalry,
		Gunner,
		Ninja,
		GunCavalry,
		Head,
		Tower,
		FoodHouse,

		Archer_w0,
		Lancer_w0,
		Cavalry_w0,
		Gunner_w0,
		Ninja_w0,
		GunCavalry_w0,
		Head_w0,
		Tower_w0,
		FoodHouse_w0,

		eMax,
	}

	/// <summary>
	/// Holds one parsed CSV row. Int fields are filled with getInt and float fields with getFloat
	/// in LoadParam, so changing a field's type means changing the matching reader call too.
	/// </summary>
	public class Element
	{
		public int m_defMovement;
		public int m_normalAttackRange;
		public int m_attackRangeInTower;
		public float m_recoveryInTower;
		public float m_attackBonusInTower;
		public int m_buildingSpan;
		public float m_normalCorrect;
		public float m_abnormalCorrect;
		public float m_amplitudeLow;
		public float m_amplitudeHigh;
		public float m_toLancer;
		public float m_toCavalry;
		public float m_toArcher;
		public float m_toGunner;
		public float m_toNinja;
		public float m_toGunCavalry;
		public float m_toHead;
		public float m_toTower;
		public float m_toFoodHouse;
		public float m_shortestDistance;
		public float m_shortDistance;
		public float m_normalDistance;
		public float m_longDistance;
		public float m_longestDistance;
		public float m_onPlain;
		public float m_onRoad;
		public float m_onPaddy;
		public float m_onHill;
		public float m_onRiver;
		public float m_lvS;
		public float m_lvA;
		public float m_lvB;
		public float m_lvC;
		public float m_lvD;
		public float m_lvE;
		public float m_atkLowerLimit;
		public int m_factorTypeID;
		public int m_ScoutArea;		// 索敵範囲
		public int m_MaxRange;		// 射程最大値
		public int m_MaxMove;		// 移動量最大値
		public float m_MaxAtkRate;	// 攻撃略補正最大値
		public float m_MaxDefRate;  // 防御略補正最大値
	};



	/// <summary>
	/// Keyed by zero-based CSV row index. Each Load assigns a new dictionary here, so data from an
	/// earlier load is dropped rather than merged.
	/// </summary>
	private static Dictionary<int, Element> m_DB;


	// DB.
	private static readonly string m_DBFile = "xlsDB/BattleJobParam";
	/// <summary>
	/// Parses a Unity TextAsset through the reader's constructor, then fills the table.
	/// </summary>
	public static void Load(TextAsset text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader(text);
		LoadParam(reader);
		reader = null;
	}
	/// <summary>
	/// Parses raw CSV text with textparse before filling the table, for callers that have the text
	/// as a string rather than a TextAsset.
	/// </summary>
	public static void Load(string text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse(text);
		LoadParam(reader);
		reader = null;
	}
	/// <summary>
	/// Row i is stored under key i, so the keys run from 0 to rowsize - 1. With zero rows the
	/// dictionary is empty and Get returns null for every request.
	/// </summary>
	private static void LoadParam(UnicodeCSVReader reader)
	{
		m_DB = new Dictionary<int, Element>();
		int rowsize = reader.getRowSize();//CSVの行数
		for(int i = 0 ; i < rowsize ; i++){
			Element elem = new Element();

			elem.m_defMovement = reader.getInt(i,(int)eColumn.DefMovement );
			elem.m_normalAttackRange = reader.getInt(i, (int)eColumn.NormalAttackRagen);
			elem.m_attackRangeInTower = reader.getInt(i, (int)eColumn.AttackRagenInTower);
			elem.m_recoveryInTower = reader.getFloat(i, (int)eColumn.RecoveryInTower);
			elem.m_attackBonusInTower = reader.getFloat(i, (int)eColumn.AttackBonusInTower);
			elem.m_buildingSpan = reader.getInt(i, (int)eColumn.BuildingSpan);
			elem.m_normalCorrect = reader.getFloat(i, (int)eColumn.NormalCorrect);
			elem.m_abnormalCorrect = reader.getFloat(i, (int)eColumn.AbnormalCorrect);
			elem.m_amplitudeLow = reader.getFloat(i, (int)eColumn.AmplitudeLow);
			elem.m_amplitudeHigh = reader.getFloat(i, (int)eColumn.AmplitudeHigh);
			elem.m_toLancer = reader.getFloat(i, (int)eColumn.ToLancer);
			elem.m_toCavalry = reader.getFloat(i, (int)eColumn.ToCavalry);
			elem.m_toArcher = reader.getFloat(i, (int)eColumn.ToArcher);
			elem.m_toGunner = reader.getFloat(i, (int)eColumn.ToGunner);
			elem.m_toNinja = reader.getFloat(i, (int)eColumn.ToNinja);
			elem.m_toGunCavalry = reader.getFloat(i, (int)eColumn.ToGunCavalry);
			elem.m_toHead = reader.getFloat(i, (int)eColumn.ToHead);
			elem.m_toTower = reader.getFloat(i, (int)eColumn.ToTower);
			elem.m_toFoodHouse = reader.getFloat(i, (int)eColumn.ToFoodHouse);
			elem.m_shortestDistance = reader.getFloat(i, (int)eColumn.ShortestDistance);
			elem.m_shortDistance = reader.getFloat(i, (int)eColumn.ShortDistance);
			elem.m_normalDistance = reader.getFloat(i, (int)eColumn.NormalDistance);
			elem.m_longDistance = reader.getFloat(i, (int)eColumn.LongDistance);
			elem.m_longestDistance = reader.getFloat(i, (int)eColumn.LongestDistance);
			elem.m_onPlain = reader.getFloat(i, (int)eColumn.OnPlain);
			elem.m_onRoad = reader.getFloat(i, (int)eColumn.OnRoad);
			elem.m_onPaddy = reader.getFloat(i, (int)eColumn.OnPaddy);
			elem.m_onHill = reader.getFloat(i, (int)eColumn.OnHill);
			elem.m_onRiver = reader.getFloat(i, (int)eColumn.OnRiver);
			elem.m_lvS = reader.getFloat(i, (int)eColumn.LvS);
			elem.m_lvA = reader.getFloat(i, (int)eColumn.LvA);
			elem.m_lvB = reader.getFloat(i, (int)eColumn.LvB);
			elem.m_lvC = reader.getFloat(i, (int)eColumn.LvC);
			elem.m_lvD = reader.getFloat(i, (int)eColumn.LvD);
			elem.m_lvE = reader.getFloat(i, (int)eColumn.LvE);
			elem.m_atkLowerLimit = reader.getFloat(i, (int)eColumn.AtkLowerLimit);
			elem.m_factorTypeID = reader.getInt(i, (int)eColumn.FactorTypeID);
			elem.m_ScoutArea = reader.getInt(i, (int)eColumn.ScoutArea);
			elem.m_MaxRange = reader.getInt(i, (int)eColumn.MaxRange);
			elem.m_MaxMove = reader.getInt(i, (int)eColumn.MaxMove);
			// The column is read as a float, so any fractional part in the CSV is kept.
			elem.m_MaxAtkRate = reader.getFloat(i, (int)eColumn.MaxAttackRate);
			elem.m_MaxDefRate = reader.getFloat(i, (int)eColumn.MaxDefenceRate);		
			// Keys are unique within one load because i only increases, so this indexer assignment
			// never overwrites an entry from the same file.
			m_DB[i] = elem;
		}
	}
	/// <summary>
	/// Returns null when no row has the computed key, so callers must check the result before
	/// reading fields.
	/// </summary>
	public static Element Get(CardParam.eJobType id, int factorTypeID)
	{
		Element elem = null;

		// Rows are keyed only by their CSV row index, so the key for a class and variant is
		// (int)id + 9 * factorTypeID. This matches a row only if the CSV is laid out in blocks of
		// nine rows (one per job) for each variant. For example, job value 2 with factorTypeID 1 reads row 11.
		// The variant column stored in each row is never used for the lookup.
		if (m_DB.TryGetValue((int)id + (9 * factorTypeID), out elem) == false)
		{
			// TryGetValue already leaves elem null on a miss; this keeps the null result explicit.
			elem = null;
		}

		return (elem);
	}

	/// <summary>
	/// Returns the key view of the current dictionary. A later Load assigns a new dictionary, so a
	/// collection fetched earlier still refers to the old data.
	/// </summary>
	public static Dictionary<int, Element>.KeyCollection GetKeys()
	{
		return (m_DB.Keys);
	}


	// ユニットタイプから建物のジョブタイプを取得
	public static CardParam.eJobType GetBuildingJobType(BattleUnit.eUnitType unitType)
	{
		CardParam.eJobType jobType = CardParam.eJobType.eInvalid;

		// Unit types other than these three cases have no default branch and keep the eInvalid
		// result.
		switch (unitType)
		{
			case BattleUnit.eUnitType.Headquarters:
				{
					jobType = CardParam.eJobType.eHead;
					break;
				}
			case BattleUnit.eUnitType.Tower:
				{
					jobType = CardParam.eJobType.eTower;
					break;
				}
			case BattleUnit.eUnitType.FoodStorehouse:
				{
					jobType = CardParam.eJobType.eFoodStorehouse;
					break;
				}
		}
		return (jobType);

	}
}
