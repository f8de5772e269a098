/*
 * Keeps one BattleObject per map cell in a jagged array indexed [x][y], sized by Setup. Add files
 * an object under its own grid position, Get reads a cell with a bounds check, and Delete destroys
 * every object and drops the array. Each frame, Update calls proc on cells in WaitSkillEffect or
 * WaitDelay. Grid size and chip scale are static, so the latest Setup or SetScale sets them for
 * every instance. IsWaterChip answers from BattleMapData rather than from the array.
 * BattleMapObject.eID lists the tile IDs, where several names share one value.
 */
using UnityEngine;

/// <summary>
/// 戦闘マップチップマネージャー
/// </summary>
public class BattleMapChipManager : MonoBehaviour
{
	// 建物の下のチップ (BattleBuildingObject.UpdateMapChip がテクスチャ名 "BattleMapChip_0000NN" に使う)
	// The values are BattleMapObject.eID chips: a cell taken by a building shows the tower chip,
	// a freed cell plain ground.
	public enum eMapChip
	{
		Usable = BattleMapObject.eID.ePlain1,
		UnUsable = BattleMapObject.eID.eTower1,
	}

	// 配列
	BattleObject[][] m_ObjectArray;

	// マップサイズ
	public static int gridX { get; private set; }
	/// <summary>
	/// Set only by Setup, with a private setter. Get and IsWaterChip use it as the exclusive upper
	/// bound.
	/// </summary>
	public static int gridY { get; private set; }

	// チップスケール
	public static float chipScale { get; private set; }

	/// <summary>
	/// 個別マップチップ生成
	/// </summary>
	public void Setup(int x, int y, float mapScale, float scale)
	{
		gridX = x;
		gridY = y;

		// The chip scale is scale divided by mapScale. For example, mapScale 2 and scale 1 give
		// 0.5.
		chipScale = (1f / mapScale) * scale;

		// The outer index is x (gridX columns) and each inner array holds gridY cells. Cells start
		// null until Add fills them.
		m_ObjectArray = new BattleObject[gridX][];
		for(int i = 0; i < m_ObjectArray.Length; i++)
		{
			m_ObjectArray[i] = new BattleObject[gridY];
		}
	}


	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		// 要素 0 じゃない時＝初期化済み時のみ
		if( m_ObjectArray  == null ) return;

		if( m_ObjectArray.Length > 0 )
		{
			for( int i = 0; i < m_ObjectArray.Length; i++ )
			{
				for( int a = 0; a < m_ObjectArray[i].Length; a++ )
				{
					// Only these two states are driven from here; objects in other states are left
					// alone.
					if(m_ObjectArray[i][a].State == BattleObject.eState.WaitSkillEffect
					|| m_ObjectArray[i][a].State == BattleObject.eState.WaitDelay)
					{
						m_ObjectArray[i][a].proc();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 追加.
	/// </summary>
	public void Add(BattleObject obj)
	{
		// Parenting to this manager's transform means Delete's Destroy calls remove objects that
		// are children of it.
		obj.transform.parent = transform;

		Vector2 gridPos = obj.GetGridPos();

		// The grid position must lie inside the grid, as there is no bounds check here. The cast
		// truncates toward zero, so (2.7, 1.2) goes to [2][1]. An object already in that cell is
		// overwritten in the array but not destroyed.
		m_ObjectArray[(int)gridPos.x][(int)gridPos.y] = obj;
	}

	/// <summary>
	/// 取得.
	/// </summary>
	public BattleObject Get( int x, int y ) 
	{ 
		// Out-of-range coordinates on either axis return null instead of throwing.
		if( 0>x || gridX <= x ) 
			return null;

		if( 0>y || gridY <= y ) 
			return null;

		return m_ObjectArray[x][y]; 
	}
	public BattleObject Get(Vector2 pos) 
	{ 
		// Bounds are checked after truncation, so x = -0.5 becomes 0 and is accepted.
		if( 0>(int)pos.x || gridX <= (int)pos.x )
			return null;

		if( 0>(int)pos.y || gridY <= (int)pos.y ) 
			return null;

		return m_ObjectArray[(int)pos.x][(int)pos.y]; 
	}

	// 水チップか
	public bool IsWaterChip(int x, int y)
	{
		// A cell off the map counts as not water.
		if( 0 > x || gridX <= x ||  0 > y || gridY <= y )
		{
			return false;
		}

		bool ret = false;
		int val = BattleMapData.instance.getMapData( x, y );
		switch( (BattleMapObject.eID)val )
		{
		// River IDs 1 through 18 count as water.
		case BattleMapObject.eID.eRiver1: 
		case BattleMapObject.eID.eRiver2: 
		case BattleMapObject.eID.eRiver3: 
		case BattleMapObject.eID.eRiver4: 
		case BattleMapObject.eID.eRiver5: 
		case BattleMapObject.eID.eRiver6: 
		case BattleMapObject.eID.eRiver7: 
		case BattleMapObject.eID.eRiver8: 
		case BattleMapObject.eID.eRiver9: 
		case BattleMapObject.eID.eRiver10: 
		case BattleMapObject.eID.eRiver11: 
		case BattleMapObject.eID.eRiver12: 
		case BattleMapObject.eID.eRiver13: 
		case BattleMapObject.eID.eRiver14: 
		case BattleMapObject.eID.eRiver15: 
		case BattleMapObject.eID.eRiver16: 
		case BattleMapObject.eID.eRiver17: 
		case BattleMapObject.eID.eRiver18: 
			ret = true;
			break;
		default:	
			break;
		}

		return ret;
	}
	
	/// <summary>
	/// 削除
	/// </summary>
	/// <remarks>
	/// Y初期化処理で使う
	/// </remarks>
	public void Delete()
	{
		// Calling it again does nothing once the array is null. Setup must run again before Add or
		// Get can be used.
		if( m_ObjectArray == null )
			return;
		
		foreach (BattleObject[] objs in m_ObjectArray) 
		{
			foreach (BattleObject obj in objs) 
			{
				Destroy( obj.gameObject );
			}
		}
		// Clearing the array makes Update return early from the next frame on.
		m_ObjectArray = null;
	}
	
	public void SetScale(float mapScale, float scale)
	{
		// chipScale is updated before any object is resized. Each object is then given a 128 by
		// 128 sprite size.
		chipScale = (1f / mapScale) * scale;
		foreach (BattleObject[] objs in m_ObjectArray) 
		{
			foreach (BattleObject obj in objs) 
			{
				obj.SetSpriteSize(new Vector2(128, 128));
			}
		}
	}
}

/// <summary>
/// マップチップ
/// </summary>
public class BattleMapObject
{
	/// <summary>
	/// IDリスト
	/// </summary>
	public enum eID
	{
		/// <summary>
		/// Names share values (0 is eNone and ePlain1; 1 is eAreaRed, ePlain2 and eTower1), so code
		/// comparing values cannot tell the aliases apart.
		/// </summary>
		eNone = 0,
		ePlain1 = 0,
		eAreaRed = 1,
		ePlain2 = 1,
		eTower1 = 1,
		eAreaWhite = 2,
		ePlain3 = 2,
		eTower2 = 2,
		ePlain4 = 3,
		eTower3 = 3,
		ePlain5 = 4,
		eForest1 = 5,

		eRiver1 = 6,
		eRiver2 = 7,
		eRiver3 = 8,
		eRiver4 = 9,
		eRiver5 = 10,
		eRiver6 = 11,
		eRiver7 = 12,
		eRiver8 = 13,
		eRiver9 = 14,
		eRiver10 = 15,
		eRiver11 = 16,
		eRiver12 = 17,
		eRiver13 = 18,
		eRiver14 = 19,
		eRiver15 = 20,
		eRiver16 = 21,
		eRiver17 = 22,
		eRiver18 = 23,

		eBridge1 = 24,
		eBridge2 = 25,
		eBridge3 = 26,
		eBridge4 = 27,
		eBridge5 = 28,
		eBridge6 = 29,

		eTowerArea1 = 30,
		eTowerArea2 = 31,
		ePlain6 = 32,
		ePlain7 = 33,

		eMountain1 = 34,
		eMountain2 = 35,
		eMountain3 = 36,

		eUndefined1 = 37,
		eUndefined2 = 38,
		eUndefined3 = 39,
		eUndefined4 = 40,
		eUndefined5 = 41,
		eUndefined6 = 42,
		eUndefined7 = 43,
		eUndefined8 = 44,
		eUndefined9 = 45,
		eUndefined10 = 46,
		eUndefined11 = 47,
		eUndefined12 = 48,
		eUndefined13 = 49,
		eUndefined14 = 50,

		/// <summary>
		/// East start cells are 51 to 80 and west start cells are 101 to 130.
		/// </summary>
		eInitialPosEast1 = 51,
		eInitialPosEast2 = 52,
		eInitialPosEast3 = 53,
		eInitialPosEast4 = 54,
		eInitialPosEast5 = 55,
		eInitialPosEast6 = 56,
		eInitialPosEast7 = 57,
		eInitialPosEast8 = 58,
		eInitialPosEast9 = 59,
		eInitialPosEast10 = 60,
		eInitialPosEast11 = 61,
		eInitialPosEast12 = 62,
		eInitialPosEast13 = 63,
		eInitialPosEast14 = 64,
		eInitialPosEast15 = 65,
		eInitialPosEast16 = 66,
		eInitialPosEast17 = 67,
		eInitialPosEast18 = 68,
		eInitialPosEast19 = 69,
		eInitialPosEast20 = 70,
		eInitialPosEast21 = 71,
		eInitialPosEast22 = 72,
		eInitialPosEast23 = 73,
		eInitialPosEast24 = 74,
		eInitialPosEast25 = 75,
		eInitialPosEast26 = 76,
		eInitialPosEast27 = 77,
		eInitialPosEast28 = 78,
		eInitialPosEast29 = 79,
		eInitialPosEast30 = 80,

		eInitialPosWest1 = 101,
		eInitialPosWest2 = 102,
		eInitialPosWest3 = 103,
		eInitialPosWest4 = 104,
		eInitialPosWest5 = 105,
		eInitialPosWest6 = 106,
		eInitialPosWest7 = 107,
		eInitialPosWest8 = 108,
		eInitialPosWest9 = 109,
		eInitialPosWest10 = 110,
		eInitialPosWest11 = 111,
		eInitialPosWest12 = 112,
		eInitialPosWest13 = 113,
		eInitialPosWest14 = 114,
		eInitialPosWest15 = 115,
		eInitialPosWest16 = 116,
		eInitialPosWest17 = 117,
		eInitialPosWest18 = 118,
		eInitialPosWest19 = 119,
		eInitialPosWest20 = 120,
		eInitialPosWest21 = 121,
		eInitialPosWest22 = 122,
		eInitialPosWest23 = 123,
		eInitialPosWest24 = 124,
		eInitialPosWest25 = 125,
		eInitialPosWest26 = 126,
		eInitialPosWest27 = 127,
		eInitialPosWest28 = 128,
		eInitialPosWest29 = 129,
		eInitialPosWest30 = 130,

		/// <summary>
		/// Sits outside both start-position ranges, at 255.
		/// </summary>
		eEmpty = 255,

		eMax = 65,
	};
}
