using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 戦闘マップのデータ（地形・初期配置・チップのパラメータ）
/// </summary>
/// <remarks>
/// Init takes two buffers.
/// mapData: width byte, height byte, one byte per cell (x runs fastest, then y), then three trailing
/// bytes that are not read (see BattleMainManager.CreateMap). A cell holds a BattleMapObject.eID.
/// The initial position IDs (eInitialPosEast1.., eInitialPosWest1..) mark where units start and
/// stand on plain ground; the tower areas eTowerArea1 (east) and eTowerArea2 (west) mark where
/// towers may stand.
/// objectParam: the "BattleMapObjectParam" asset, UTF-8 text, one line per chip ID:
/// "chipId,height,cost for job 0,cost for job 1,...". Empty lines and lines starting with '#' are
/// skipped. A cost of 0 or less means the job cannot enter the chip. Chips with no line have
/// height 0 and cannot be entered.
/// </remarks>
public class BattleMapData
{
	private static BattleMapData s_instance;

	public static BattleMapData instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new BattleMapData();
			}
			return s_instance;
		}
	}

	public int mapWidth { get; private set; }
	public int mapHeight { get; private set; }

	/// <summary>
	/// 地形ID [x, y]
	/// </summary>
	public int[,] mapData { get; private set; }

	public List<Vector2> initPosEast { get; private set; }
	public List<Vector2> initPosWest { get; private set; }
	public List<Vector2> initPosEastHead { get; private set; }
	public List<Vector2> initPosWestHead { get; private set; }
	public List<GridableObject.eDirection> initDirEastHead { get; private set; }
	public List<GridableObject.eDirection> initDirWestHead { get; private set; }
	public List<Vector2> initPosEastTower { get; private set; }
	public List<Vector2> initPosWestTower { get; private set; }

	private int[,] m_influenceData;
	private Dictionary<int, float> m_chipHeight = new Dictionary<int, float>();
	private Dictionary<int, int[]> m_chipCost = new Dictionary<int, int[]>();

	private BattleMapData()
	{
		mapData = new int[0, 0];
		m_influenceData = new int[0, 0];
		initPosEast = new List<Vector2>();
		initPosWest = new List<Vector2>();
		initPosEastHead = new List<Vector2>();
		initPosWestHead = new List<Vector2>();
		initDirEastHead = new List<GridableObject.eDirection>();
		initDirWestHead = new List<GridableObject.eDirection>();
		initPosEastTower = new List<Vector2>();
		initPosWestTower = new List<Vector2>();
	}

	public void Init(byte[] objectParam, byte[] map)
	{
		LoadObjectParam(objectParam);

		mapWidth = map[0];
		mapHeight = map[1];
		mapData = new int[mapWidth, mapHeight];
		m_influenceData = new int[mapWidth, mapHeight];

		SortedDictionary<int, Vector2> east = new SortedDictionary<int, Vector2>();
		SortedDictionary<int, Vector2> west = new SortedDictionary<int, Vector2>();
		initPosEastTower.Clear();
		initPosWestTower.Clear();

		for (int y = 0; y < mapHeight; y++)
		{
			for (int x = 0; x < mapWidth; x++)
			{
				int val = map[2 + y * mapWidth + x];
				Vector2 pos = new Vector2(x, y);

				if (val >= (int)BattleMapObject.eID.eInitialPosEast1 && val <= (int)BattleMapObject.eID.eInitialPosEast30)
				{
					east[val] = pos;
					m_influenceData[x, y] = (int)BattleMapObject.eID.eAreaRed;
					val = (int)BattleMapObject.eID.ePlain1;
				}
				else if (val >= (int)BattleMapObject.eID.eInitialPosWest1 && val <= (int)BattleMapObject.eID.eInitialPosWest30)
				{
					west[val] = pos;
					m_influenceData[x, y] = (int)BattleMapObject.eID.eAreaWhite;
					val = (int)BattleMapObject.eID.ePlain1;
				}
				else if (val == (int)BattleMapObject.eID.eTowerArea1)
				{
					initPosEastTower.Add(pos);
					m_influenceData[x, y] = (int)BattleMapObject.eID.eAreaRed;
				}
				else if (val == (int)BattleMapObject.eID.eTowerArea2)
				{
					initPosWestTower.Add(pos);
					m_influenceData[x, y] = (int)BattleMapObject.eID.eAreaWhite;
				}
				mapData[x, y] = val;
			}
		}

		initPosEast = new List<Vector2>(east.Values);
		initPosWest = new List<Vector2>(west.Values);

		// 大将は各陣営の初期配置のどこかから、陣営の向き（東は左上、西は右下）で始める
		initPosEastHead = new List<Vector2>(initPosEast);
		initPosWestHead = new List<Vector2>(initPosWest);
		initDirEastHead = new List<GridableObject.eDirection>();
		initDirWestHead = new List<GridableObject.eDirection>();
		foreach (Vector2 p in initPosEastHead)
		{
			initDirEastHead.Add(GridableObject.eDirection.eLT);
		}
		foreach (Vector2 p in initPosWestHead)
		{
			initDirWestHead.Add(GridableObject.eDirection.eRB);
		}
	}

	private void LoadObjectParam(byte[] objectParam)
	{
		m_chipHeight.Clear();
		m_chipCost.Clear();

		string text = Encoding.UTF8.GetString(objectParam);
		foreach (string rawLine in text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] cols = line.Split(',');
			int id = int.Parse(cols[0].Trim());
			m_chipHeight[id] = cols.Length > 1 ? float.Parse(cols[1].Trim(), System.Globalization.CultureInfo.InvariantCulture) : 0f;
			int[] costs = new int[Math.Max(0, cols.Length - 2)];
			for (int i = 0; i < costs.Length; i++)
			{
				costs[i] = int.Parse(cols[i + 2].Trim());
			}
			m_chipCost[id] = costs;
		}
	}

	public int getMapData(int x, int y)
	{
		if (x < 0 || x >= mapWidth || y < 0 || y >= mapHeight)
		{
			return (int)BattleMapObject.eID.eEmpty;
		}
		return mapData[x, y];
	}

	public float getMapDataHeight(int x, int y)
	{
		float height;
		if (m_chipHeight.TryGetValue(getMapData(x, y), out height))
		{
			return height;
		}
		return 0f;
	}

	/// <summary>
	/// 勢力範囲：eAreaRed（東の初期配置・砦）、eAreaWhite（西）、eNone（その他）
	/// </summary>
	public int getInfluenceData(int x, int y)
	{
		if (x < 0 || x >= mapWidth || y < 0 || y >= mapHeight)
		{
			return (int)BattleMapObject.eID.eNone;
		}
		return m_influenceData[x, y];
	}

	/// <summary>
	/// 兵種がチップに入るコスト。0以下は進入不可。表にない兵種は先頭の兵種のコストを使う
	/// </summary>
	public int GetChipCost(int jobType, int chipID)
	{
		int[] costs;
		if (!m_chipCost.TryGetValue(chipID, out costs) || costs.Length == 0)
		{
			return 0;
		}
		if (jobType < 0 || jobType >= costs.Length)
		{
			jobType = 0;
		}
		return costs[jobType];
	}
}
