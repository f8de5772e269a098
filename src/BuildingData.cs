using UnityEngine;
using System;
using System.IO;

public struct BuildingDataStructure 
{
	/// <summary>
	/// Save files store times as whole seconds from this base as an int32.
	/// </summary>
	internal static readonly DateTime		STANDARD_TIME = new DateTime(2014, 1, 1, 0, 0, 0);	// 時間保存の基準日付

	/// <summary>
	/// データ種別
	/// </summary>
	public enum eData
	{
		eBuildingID = 0,
		eGridX,								// ブロック番地X
		eGridY,								// ブロック番地Y
		eDirection,
		eChipState,
		eState,								// 状態
		eBuildEndTime,						// 建築終了時間
		eNextProductTime,					// 次のアイテム作成時間
		eMax
	}

	// BuildingParamの主キーとして用いる（各データ保存のため、固定領域をなるべく使用するように　9桁用いてみる）
	public BuildingParam.eID		buildingID;
	public float					gridX;				// ブロック番地X
	public float					gridY;				// ブロック番地Y
	public int						direction;
	public int						chipState;
	public int						state;					// 状態
	public DateTime					buildEndTime;			// 建築終了時間
	public DateTime					nextProductTime;		// 次のアイテム作成時間
}	// public struct BuildingDataStructure

/// <summary>
/// Wraps one building's saved record, and caches buildingID / 1000 for spec lookups.
/// </summary>
public class BuildingData
{	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BuildingData ()
	{
		// Default struct, so buildingSpecID stays 0 until buildingID is assigned.
		m_dataRaw = new BuildingDataStructure();
	}	// public BuildingData ()
	
	/// <summary>
	/// コンストラクタ(引数付き)
	/// </summary>
	/// <param name='rawdata'>Rawdata.</param>
	public BuildingData (BuildingDataStructure rawdata)
	{
		m_dataRaw		= rawdata;
		// Goes through the setter so m_BuildingSpecID is derived. Assigning only m_dataRaw would
		// leave it at 0.
		buildingID		= rawdata.buildingID;
	}	// public BuildingData (BuildingDataStructure rawdata)
		

	/// <summary>
	/// 生データ取得
	/// </summary>
	/// <returns>生データ</returns>
	public BuildingDataStructure GetDataRaw()
	{
		return m_dataRaw;
	}	// public BuildingDataStructure GetDataRaw()
		
	/// <summary>
	/// 生データ取得
	/// </summary>
	public BuildingParam.eID buildingID
	{
		set{
			// Integer division drops the last three digits, for example 2401003 gives 2401.
			int	i		= (int)value/1000;
			m_BuildingSpecID	= i;

			m_dataRaw.buildingID	= value;
		}
		get{
			return m_dataRaw.buildingID;
		}
	}	// public BuildingParam.eID buildingID {set, get}
	public int buildingSpecID
	{
		get{
			return m_BuildingSpecID;
		}
	}	// public int buildingSpecID {get}

	/// <summary>
	/// データプロパティ管理
	/// </summary>
	public float gridX{
		set{
			m_dataRaw.gridX = value;
		}
		get{
			return m_dataRaw.gridX;
		}
	}	// public float gridX {set, get}

	/// <summary>
	/// データプロパティ管理
	/// </summary>
	public float gridY{
		set{
			m_dataRaw.gridY = value;
		}
		get{
			return m_dataRaw.gridY;
		}
	}	// public float	gridY {set, get}

	/// <summary>
	/// データプロパティ管理
	/// </summary>
	public int direction{
		set{
			m_dataRaw.direction = value;
		}
		get{
			return m_dataRaw.direction;
		}
	}	// public int direction {set, get}

	/// <summary>
	/// データプロパティ管理
	/// </summary>
	public int chipState{
		set{
			m_dataRaw.chipState = value;
		}
		get{
			return m_dataRaw.chipState;
		}
	}	// public int chipState {set, get}

	/// <summary>
	/// データプロパティ管理
	/// </summary>
	public int state{
		set{
			m_dataRaw.state = value;
		}
		get{
			return m_dataRaw.state;
		}
	}	// public int state {set, get}

	/// <summary>
	/// データプロパティ管理
	/// </summary>
	public DateTime buildEndTime{
		set{
			m_dataRaw.buildEndTime = value;
		}
		get{
			return m_dataRaw.buildEndTime;
		}
	}	// public DateTime buildEndTime {set, get}

	/// <summary>
	/// データプロパティ管理
	/// </summary>
	public DateTime NextProductTime{
		set{
			m_dataRaw.nextProductTime = value;
		}
		get{
			return m_dataRaw.nextProductTime;
		}
	}	// public DateTime NextProductTime {set, get}

	/// <summary>
	/// データ作成
	/// </summary>
	/// <param name='id'>ID.</param>
	public void		Make( BuildingParam.eID id )
	{
		buildingID	= id;
	}	// public void Make( BuildingParam.eID id )

	/// <summary>
	/// レベルアップ
	/// </summary>
	public void		LevelUp()
	{
		if (IsLevelUpEnable())
		{
			// Level is the ID's last digits: the next level is ID + 1, and it exists only if
			// BuildingParam has that row.
			buildingID = buildingID + 1;
		}
	}	// public void LevelUp()

	/// <summary>
	/// レベルアップチェック
	/// </summary>
	/// <returns></returns>
	public bool		IsLevelUpEnable()
	{
		return (BuildingParam.Get((BuildingParam.eID)((int)buildingID + 1)) != null);
	}	// public bool IsLevelUpEnable()

	/// <summary>
	/// 座標指定
	/// </summary>
	/// <param name='pos'>Position.</param>
	public void		SetPos(Vector2 pos)
	{
		gridX = pos.x;
		gridY = pos.y;
	}	// public void		SetPos()

	/// <summary>
	/// 座標取得
	/// </summary>
	/// <returns></returns>
	public Vector2	GetPos()
	{
		return new Vector2(gridX, gridY);
	}	// public Vector2	GetPos()

	/// <summary>
	/// データ取得
	/// </summary>
	/// <returns></returns>
	public BuildingParam.eID GetID()
	{
		return buildingID;
	}	// public BuildingParam.eID GetID()

	/// <summary>
	/// 施設ゼニー生産数
	/// </summary>
	/// <returns></returns>
	public int CalcZeniProduct()
	{
		float coeff = CitySkillParam.CalcZeniCoefficient(this);
		return CalcZeniProduct(coeff);
	}	// public int CalcZeniProduct()
		
	/// <summary>
	/// 施設ゼニー生産数
	/// </summary>
	/// <returns></returns>
	public int CalcZeniProduct(float coeff)
	{
		BuildingParam.Element param = BuildingParam.Get(buildingID);

		// Subtracting 0.0001 before CeilToInt keeps an exact product from rounding up because of
		// float error. For example 100 * 1.1 = 110.00001 gives 110, not 111. A param missing for
		// this ID throws here.
		float ret = (float)param.m_Commerce * coeff - 0.0001f;

		return Mathf.CeilToInt(ret);
	}	// public int CalcZeniProduct(float coeff)

	// キャッスルオブジェクトからベースボーナス算出する
	public int CalcZeniProduct(int castleID)
	{
		float coeff = CitySkillParam.CalcZeniCoefficient(this, castleID);
		return CalcZeniProduct(coeff);
	}
		
	/// <summary>
	/// コメ生産数取得
	/// </summary>
	/// <returns></returns>
	public int CalcKomeProduct()
	{
		float coeff = CitySkillParam.CalcKomeCoefficient(this);
		return CalcKomeProduct(coeff);
	}	// public int CalcKomeProduct()
		
	/// <summary>
	/// コメ生産数取得
	/// </summary>
	/// <returns></returns>
	public int CalcKomeProduct(float coeff)
	{
		BuildingParam.Element param = BuildingParam.Get(buildingID);

		// Same rounding rule as the money yield.
		float ret = (float)param.m_Meal * coeff - 0.0001f;

		return Mathf.CeilToInt(ret);
	}	// public int CalcKomeProduct(float coeff)

	public int CalcKomeProduct(int castleID)
	{
		float coeff = CitySkillParam.CalcKomeCoefficient(this, castleID);
		return CalcKomeProduct(coeff);
	}

	//--------------------------------------------------------------------------
	// 以下はデータの入出力用
	//

	/// <summary>
	/// データ入力
	/// </summary>
	/// <param name='binaryReader'>Binary reader.</param>
	public void Import(System.IO.BinaryReader binaryReader)
	{
		m_dataRaw = new BuildingDataStructure();
		// Field order and widths must match Export exactly: int32 ID, five bytes, then two int32
		// second offsets.
		buildingID				= (BuildingParam.eID)binaryReader.ReadInt32();
		// The grid is stored as a byte, so positions are whole numbers from 0 to 255 after a round
		// trip.
		m_dataRaw.gridX			= binaryReader.ReadByte();
		m_dataRaw.gridY			= binaryReader.ReadByte();
		m_dataRaw.direction		= binaryReader.ReadByte();
		m_dataRaw.chipState		= binaryReader.ReadByte();
		m_dataRaw.state			= binaryReader.ReadByte();

		m_dataRaw.buildEndTime		= BuildingDataStructure.STANDARD_TIME.AddSeconds(binaryReader.ReadInt32());
		m_dataRaw.nextProductTime	= BuildingDataStructure.STANDARD_TIME.AddSeconds(binaryReader.ReadInt32());
	}	// public void Import(System.IO.BinaryReader binaryReader)

	/// <summary>
	/// データ出力
	/// </summary>
	public void Export(ref System.IO.BinaryWriter binaryWriter)
	{
		binaryWriter.Write((int)m_dataRaw.buildingID);
		// A cast to byte keeps only the low 8 bits in unchecked code, so values outside 0-255
		// wrap, and the fractional part is truncated.
		binaryWriter.Write((byte)m_dataRaw.gridX);
		binaryWriter.Write((byte)m_dataRaw.gridY);
		binaryWriter.Write((byte)m_dataRaw.direction);
		binaryWriter.Write((byte)m_dataRaw.chipState);
		binaryWriter.Write((byte)m_dataRaw.state);

		// Truncated to whole seconds. An int32 holds about 68 years on either side of the base
		// time.
		binaryWriter.Write((int)(m_dataRaw.buildEndTime		- BuildingDataStructure.STANDARD_TIME).TotalSeconds);
		binaryWriter.Write((int)(m_dataRaw.nextProductTime	- BuildingDataStructure.STANDARD_TIME).TotalSeconds);
	}	// public void Export(ref System.IO.BinaryWriter binaryWriter)

	// 生データ
	BuildingDataStructure		m_dataRaw;

	// 施設IDを1000で割った上位の桁（保存はせず、IDから算出）
	int							m_BuildingSpecID;

}	// public class BuildingData
