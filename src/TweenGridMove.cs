/*
 * Moves a transform along a path of grid points, one straight segment at a time, at a speed set
 * per grid cell. A SetGridPosArray overload first merges straight runs of the path, converts each
 * point to a local position, and sets the rate for the first segment. Play then resets the timers,
 * and each Update interpolates along the current segment. When a segment ends, Update moves to the
 * next one, recomputes the rate and calls the callback, and it stops at the last point.
 * SetGridPosArray must come before Play, because Play does not reset the segment index.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenGridMove : MonoBehaviour 
{
	/// <summary>
	/// Local positions to pass through: index 0 is the start and the last entry is where the move
	/// stops.
	/// </summary>
	private Vector3[] m_MovePosArray;

	private Vector3 m_PosBeforeMove = Vector3.zero;

	private Vector2 m_PosOffset =  Vector2.zero;

	/// <summary>
	/// Fraction of the current segment covered per second, which is grid size times cells per
	/// second divided by segment length.
	/// </summary>
	private float m_MoveRatePerSec = 1.0f;
	private float m_MoveTime;		// 移動時間
	/// <summary>
	/// Sum of the times of all finished segments; m_MoveTime counts only the current one.
	/// </summary>
	private float m_MoveTimeTotal;	// 移動時間の累積
	private bool  m_bPlaying;
	private float m_gridSize = 1.0f;
	private float m_moveSpeedPerGrid = 2.0f;

	/// <summary>
	/// Index of the point being approached, so the current segment runs from m_nextGridIdx-1 to
	/// m_nextGridIdx; it starts at 1.
	/// </summary>
	private int m_nextGridIdx;
	public int nextGridIdx { get { return m_nextGridIdx; } }

	public delegate void TurnCallback(int nextIdx);

	public bool IsPlaying(){  return m_bPlaying; }

	private TurnCallback m_callback = null;

	// Use this for initialization
	void Start () 
	{

	}

	/// <summary>
	/// Intersects two 2D lines, each given as a direction and a point, using slope and intercept.
	/// Example: v1=(1,1) through (0,0) and v2=(1,-1) through (2,0) give a1=1, b1=0, a2=-1, b2=2, so
	/// x=2/2=1 and y=1. Two vertical lines, or parallel lines with equal slope, return zero.
	/// </summary>
	private Vector2 CrossPos(Vector2 v1, Vector2 p1, Vector2 v2, Vector2 p2)
	{
		Vector2 result = Vector2.zero;

		if (v1.x == 0)
		{
			if (v2.x == 0)
			{
				return Vector2.zero;
			}
			else
			{
				// Only the first line is vertical, so the crossing is at its x, taken from p1.
				float a = v2.y / v2.x;
				float b = p2.y - (a * p2.x);
				result.x = p1.x;
				result.y = (a * result.x) + b;
			}
		}
		else
		{
			float a1 = v1.y / v1.x;
			float b1 = p1.y - (a1 * p1.x);
			if (v2.x == 0)
			{
				result.x = p2.x;
				result.y = (a1 * result.x) + b1;
			}
			else
			{
				float a2 = v2.y / v2.x;
				float b2 = p2.y - (a2 * p2.x);
				if (a1 != a2)
				{
					result.x = (b2 - b1) / (a1 - a2);
					result.y = (a1 * result.x) + b1;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Builds a path offset from the grid line. Each segment's direction picks a deploymentOffset
	/// entry; points are taken relative to the final grid point plus bgOffset, divided by
	/// bgScale.x, raised by terrain height and given a unit depth in z. At least two points must
	/// remain after merging, since indices 0 and 1 are read.
	/// </summary>
	public Vector3 SetGridPosArray( Vector2[] posArray, BattleGridManager gridManager, Vector2[] deploymentOffset, Transform offsetTrans, TurnCallback callback ) 
	{
		posArray = OptimizePosArray(posArray);

		m_callback = callback;
		m_nextGridIdx = 1;
			
		m_gridSize = gridManager.gridSize.x;
		
		m_MovePosArray = new Vector3[ posArray.Length ];

		Vector2 bgOffset = offsetTrans.localPosition;

		Vector2 bgScale = offsetTrans.localScale;

		float height1 = BattleMapData.instance.getMapDataHeight((int)(posArray[0].x), (int)(posArray[0].y));

		float height2 = BattleMapData.instance.getMapDataHeight((int)(posArray[1].x), (int)(posArray[1].y));

		Vector3 pos = gridManager.GridPosToBGPos(posArray[0]) / bgScale.x;

		Vector3 pos2 = gridManager.GridPosToBGPos(posArray[1]) / bgScale.x;

		Vector3 dir = pos2 - pos;

		GridableObject.eDirection tDir = GridManager.GetDirection(dir);

		int iDIr = (int)tDir;

		pos = bgOffset + gridManager.GridPosToBGPos(posArray[0] + deploymentOffset[(int)tDir]) / bgScale.x - gridManager.GridPosToBGPos(posArray[posArray.Length - 1]) / bgScale.x;

		pos2 = bgOffset + gridManager.GridPosToBGPos(posArray[1] + deploymentOffset[(int)tDir]) / bgScale.x - gridManager.GridPosToBGPos(posArray[posArray.Length - 1]) / bgScale.x;

		pos.y += height1;

		pos2.y += height2;

		dir = pos2 - pos;

		pos.z = gridManager.CalcUnitDepth(posArray[0]);

		pos2.z = gridManager.CalcUnitDepth(posArray[1]);
		pos.z += gridManager.CalcUnitOffsetDepth(deploymentOffset[(int)tDir]);
		pos2.z += gridManager.CalcUnitOffsetDepth(deploymentOffset[(int)tDir]);

		// Every stored point is lowered by 10 units on y.
		m_MovePosArray[0] = pos - new Vector3(0, 10.0f, 0);

		m_MovePosArray[1] = pos2 - new Vector3(0, 10.0f, 0);

		// Runs only for paths of three or more points; each pass offsets the next segment by its
		// own direction.
		for (int i = 1; (i < (m_MovePosArray.Length - 1)) && (2 < m_MovePosArray.Length); ++i)
		{
			Vector3 pos3 = gridManager.GridPosToBGPos(posArray[i]) / bgScale.x;

			Vector3 pos4 = gridManager.GridPosToBGPos(posArray[i + 1]) / bgScale.x;

			Vector3 dir2 = pos4 - pos3;

			GridableObject.eDirection tDir2 = GridManager.GetDirection(dir2);

			// 指定された座標の地形ブロック高さを取得する
			height1 = BattleMapData.instance.getMapDataHeight((int)(posArray[i].x), (int)(posArray[i].y));

			// 指定された座標の地形ブロック高さを取得する
			height2 = BattleMapData.instance.getMapDataHeight((int)(posArray[i+1].x), (int)(posArray[i+1].y));

			pos3 = gridManager.GridPosToBGPos(posArray[i] + deploymentOffset[(int)tDir2]) / bgScale.x + bgOffset - gridManager.GridPosToBGPos(posArray[posArray.Length-1]) / bgScale.x;

			pos4 = gridManager.GridPosToBGPos(posArray[i+1] + deploymentOffset[(int)tDir2]) / bgScale.x + bgOffset - gridManager.GridPosToBGPos(posArray[posArray.Length-1]) / bgScale.x;

			pos3.y += height1;

			pos4.y += height2;

			dir2 = pos4 - pos3;

			pos3.z = gridManager.CalcUnitDepth(posArray[i]);

			pos4.z = gridManager.CalcUnitDepth(posArray[i + 1]);
			pos3.z += gridManager.CalcUnitOffsetDepth(deploymentOffset[(int)tDir2]);
			pos4.z += gridManager.CalcUnitOffsetDepth(deploymentOffset[(int)tDir2]);

			// The corner is where the previous offset segment meets the next one, so the offset
			// path stays parallel through turns. Its z is zero because CrossPos returns a Vector2.
			m_MovePosArray[i] = CrossPos(dir, pos, dir2, pos3) - new Vector2(0, 10);

			m_MovePosArray[i + 1] = pos4 - new Vector3(0, 10.0f, 0);

			dir = dir2;

			pos = pos3;
		}

		// 移動速度を計算
		Vector3 posDif = m_MovePosArray[1]-m_MovePosArray[0];
		// Example: grid size 1, speed 2 and a segment of length 1 give a rate of 2, so the segment
		// takes 0.5 s; a segment of length 2 takes 1 s.
		m_MoveRatePerSec = 1.0f / (posDif.magnitude / (m_gridSize * m_moveSpeedPerGrid));

		return m_MovePosArray[0];
	}

	/// <summary>
	/// Plain variant: each point maps straight to its background position, with no offset, height
	/// or depth changes.
	/// </summary>
	public Vector3 SetGridPosArray(Vector2[] posArray, BattleGridManager gridManager, TurnCallback callback)
	{
		posArray = OptimizePosArray(posArray);

		m_callback = callback;
		m_nextGridIdx = 1;

		m_gridSize = gridManager.gridSize.x;

		m_MovePosArray = new Vector3[posArray.Length];

		for (int i = 0; i < m_MovePosArray.Length; ++i)
		{
			m_MovePosArray[i] = gridManager.GridPosToBGPos(posArray[i]);
		}

		// 移動速度を計算
		Vector3 posDif = m_MovePosArray[1] - m_MovePosArray[0];
		m_MoveRatePerSec = 1.0f / (posDif.magnitude / (m_gridSize * m_moveSpeedPerGrid));

		return m_MovePosArray[0];
	}

    /// <summary>
    /// Same as the plain variant, but it takes a GridManager, whose grid size is a single number
    /// rather than a vector.
    /// </summary>
    public Vector3 SetGridPosArray(Vector2[] posArray, GridManager gridManager, TurnCallback callback)
    {
        posArray = OptimizePosArray(posArray);

        m_callback = callback;
        m_nextGridIdx = 1;

        m_gridSize = gridManager.gridSize;

        m_MovePosArray = new Vector3[posArray.Length];

        for (int i = 0; i < m_MovePosArray.Length; ++i)
        {
            m_MovePosArray[i] = gridManager.GridPosToBGPos(posArray[i]);
        }

        // 移動速度を計算
        Vector3 posDif = m_MovePosArray[1] - m_MovePosArray[0];
        m_MoveRatePerSec = 1.0f / (posDif.magnitude / (m_gridSize * m_moveSpeedPerGrid));

        return m_MovePosArray[0];
    }

	/// <summary>
	/// Merges straight runs: a point that shares x, or shares y, with the previous two kept points
	/// replaces the last one. Example: (0,0),(0,1),(0,2),(1,2) becomes (0,0),(0,2),(1,2). The first
	/// two points are always kept.
	/// </summary>
	public static Vector2[] OptimizePosArray(Vector2[] posArray)
	{
		List<Vector2> list = new List<Vector2>();

		for (int i = 0; i < posArray.Length; ++i)
		{
			Vector2 pos = posArray[i];

			if (1 < i)
			{
				if (((pos.x == list[list.Count - 2].x) && (list[list.Count - 1].x == (list[list.Count - 2].x))) ||
					((pos.y == list[list.Count - 2].y) && (list[list.Count - 1].y == (list[list.Count - 2].y))))
				{
					list[list.Count - 1] = pos;
				}
				else
				{
					list.Add(pos);
				}
			}
			else
			{
				list.Add(pos);
			}
		}

		return list.ToArray();
	}

	public void  SetPosOffset( Vector2 offset )
	{
		m_PosOffset = offset;
	}

	public void SetMoveSpeedPerGrid( float val )
	{
		m_moveSpeedPerGrid = val;
	}
		
	/// <summary>
	/// Resets both timers but not m_nextGridIdx, so a path set earlier by SetGridPosArray is
	/// required.
	/// </summary>
	public void Play()
	{
		m_bPlaying = true;
		m_PosBeforeMove = transform.localPosition;
		m_MoveTime = 0.0f;
		m_MoveTimeTotal = 0.0f;
	}
	
	public void Stop()
	{
		m_bPlaying = false;
	}
	
	// Update is called once per frame
	void Update () 
	{		
		if( !m_bPlaying )
		{
			return;
		}
		
		// The ratio uses time gathered before this frame's delta is added at the end of Update.
		float ratio = m_MoveRatePerSec * m_MoveTime;
		
		if( ratio < 1 )
		{
			// Vector2.Lerp uses only x and y, so the position's z is zero during segments; the
			// final point sets the full Vector3.
			Vector3 targetPos = Vector2.Lerp(m_MovePosArray[m_nextGridIdx-1], m_MovePosArray[m_nextGridIdx], ratio );
			transform.localPosition = targetPos;
		}
		else
		{
			// On the frame a segment ends, the position is not updated; the next frame starts
			// interpolating the new segment.
			if( m_nextGridIdx < m_MovePosArray.Length-1 )
			{
				m_nextGridIdx++;

				// 移動速度を計算
				Vector3 posDif = m_MovePosArray[m_nextGridIdx]-m_MovePosArray[m_nextGridIdx-1];
				m_MoveRatePerSec = 1.0f / (posDif.magnitude / (m_gridSize * m_moveSpeedPerGrid));
				
				// Time beyond the end of the finished segment is dropped rather than carried into
				// the next one.
				m_MoveTimeTotal += m_MoveTime;
				m_MoveTime = 0;

				if (m_callback != null)
				{
					// The callback receives the index of the point now being approached, as that
					// segment begins.
					m_callback(m_nextGridIdx);
				}
			}
			else
			{
				Vector3 targetPos = m_MovePosArray[m_MovePosArray.Length-1];
				transform.localPosition = targetPos;
				// Stops after snapping exactly to the last point, including its z.
				m_bPlaying = false;
			}
		}

		if (BattleMainManager.Instance.pressFF)
		{
			// Each frame adds at most 1/30 s, so a long frame cannot skip segments; fast-forward
			// doubles that amount.
			m_MoveTime += Mathf.Min(0.0333333333f, Time.deltaTime) * 2.0f;
		}
		else
		{
			m_MoveTime += Mathf.Min(0.0333333333f, Time.deltaTime);
		}
	}
}
