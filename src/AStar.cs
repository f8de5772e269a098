using UnityEngine;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// A*探索のノード
/// </summary>
public class ANode
{
	public Vector2 pos;
	public ANode parent;
	/// <summary>
	/// 開始地点からこのノードまでの移動コストの合計
	/// </summary>
	public int G_cost;
	/// <summary>
	/// 目標地点までの推定コスト
	/// </summary>
	public int H_cost;

	public int F_cost
	{
		get{ return G_cost + H_cost; }
	}

	public ANode(Vector2 pos, ANode parent, int gCost, int hCost)
	{
		this.pos = pos;
		this.parent = parent;
		G_cost = gCost;
		H_cost = hCost;
	}

	/// <summary>
	/// 開始地点からこのノードまでの経路（両端を含む）
	/// </summary>
	public List<Vector2> GetPath()
	{
		List<Vector2> path = new List<Vector2>();
		for(ANode node = this; node != null; node = node.parent)
		{
			path.Add(node.pos);
		}
		path.Reverse();
		return path;
	}
}

/// <summary>
/// グリッド上のA*探索（上下左右の4方向）
/// </summary>
/// <remarks>
/// m_costData[x,y] is the cost of entering the cell; 0 or less cannot be entered. The goal cell is
/// always entered (at cost 1 when blocked), so a path to a cell held by a unit still ends there;
/// callers such as PathFindingBattle then pick the nearest usable node from m_openList and
/// m_closeList. A findingLimitCost above 0 stops the search at nodes that cost more.
/// </remarks>
public class AStar : IPathFinding
{
	protected int m_width;
	protected int m_height;
	protected List<ANode> m_openList = new List<ANode>();
	protected List<ANode> m_closeList = new List<ANode>();

	private volatile bool m_abort;

	private static readonly Vector2[] s_neighbors = new Vector2[]
	{
		new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1),
	};

	public AStar(int width, int height)
	{
		m_width = width;
		m_height = height;
	}

	protected int CalcHeuristicCost(Vector2 a, Vector2 b)
	{
		return Mathf.Abs((int)a.x - (int)b.x) + Mathf.Abs((int)a.y - (int)b.y);
	}

	private bool IsInside(Vector2 p)
	{
		return p.x >= 0 && p.x < m_width && p.y >= 0 && p.y < m_height;
	}

	private static ANode FindNode(List<ANode> list, Vector2 pos)
	{
		foreach(ANode node in list)
		{
			if((int)node.pos.x == (int)pos.x && (int)node.pos.y == (int)pos.y)
			{
				return node;
			}
		}
		return null;
	}

	public override List<Vector2> Find(Vector2 start, Vector2 goal)
	{
		m_abort = false;
		m_path = null;
		m_openList = new List<ANode>();
		m_closeList = new List<ANode>();

		if(m_costData == null || !IsInside(start) || !IsInside(goal))
		{
			return m_path;
		}

		m_openList.Add(new ANode(start, null, 0, CalcHeuristicCost(start, goal)));

		while(m_openList.Count > 0)
		{
			if(m_abort)
			{
				return m_path;
			}

			// F値が最小のノードを取り出す（同値なら推定コストの小さい方）
			ANode current = m_openList[0];
			foreach(ANode node in m_openList)
			{
				if(node.F_cost < current.F_cost || (node.F_cost == current.F_cost && node.H_cost < current.H_cost))
				{
					current = node;
				}
			}
			m_openList.Remove(current);
			m_closeList.Add(current);

			if((int)current.pos.x == (int)goal.x && (int)current.pos.y == (int)goal.y)
			{
				m_path = current.GetPath();
				return m_path;
			}

			if(findingLimitCost > 0 && current.G_cost >= findingLimitCost)
			{
				continue;
			}

			foreach(Vector2 d in s_neighbors)
			{
				Vector2 next = current.pos + d;
				if(!IsInside(next) || FindNode(m_closeList, next) != null)
				{
					continue;
				}

				bool isGoal = (int)next.x == (int)goal.x && (int)next.y == (int)goal.y;
				int cost = m_costData[(int)next.x, (int)next.y];
				if(cost <= 0)
				{
					if(!isGoal)
					{
						continue;
					}
					cost = 1;
				}

				int g = current.G_cost + cost;
				ANode open = FindNode(m_openList, next);
				if(open == null)
				{
					m_openList.Add(new ANode(next, current, g, CalcHeuristicCost(next, goal)));
				}
				else if(g < open.G_cost)
				{
					open.G_cost = g;
					open.parent = current;
				}
			}

			if(sleepTime > 0 && finding)
			{
				Thread.Sleep(sleepTime);
			}
		}
		return m_path;
	}

	public override void FindAsync(Vector2 start, Vector2 goal)
	{
		finding = true;
		ThreadPool.QueueUserWorkItem(delegate {
			Find(start, goal);
			finding = false;
		});
	}

	public override void Abort()
	{
		m_abort = true;
	}
}
