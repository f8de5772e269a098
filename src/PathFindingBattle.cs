/*
 * Builds per-unit battle maps and runs the inherited AStar search over them. PrepareFinding fills
 * m_costData from map chip costs and sets cells of visible living other-corps units to -1. It then
 * builds m_movableArea, where 1 is passable, -1 is blocked and -2 is held by another unit, and
 * sets usableCost from job movement and status changes; it must run before Find. Find searches
 * from the unit's next grid position. When the end cell cannot be stood on, CheckClosestPos swaps
 * in the path to the nearest reachable node within usableCost.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathFindingBattle:AStar
{
    /// <summary>
    /// The unit whose job, corps, position and AI type drive every map built here.
    /// </summary>
    BattleUnit m_unit;
    protected int[,] m_movableArea = null;

    /// <summary>
    /// Sizes the base search grid to the battle map's two dimensions.
    /// </summary>
    public PathFindingBattle(BattleUnit unit)
        :base(BattleMapData.instance.mapData.GetLength(0), BattleMapData.instance.mapData.GetLength(1))
    {
        m_unit = unit;
    }

    /// <summary>
    /// Lets callers supply both maps directly instead of running PrepareFinding; a null movableArea
    /// makes every in-bounds cell count as movable.
    /// </summary>
    public void SetData(int[,] costData, int[,] movableArea)
    {
        SetData(costData);
        m_movableArea = movableArea;
    }

    //指定した座標にユニットが移動できるか
    public bool IsMovable(Vector2 pt)
    {
        // Out-of-range points are rejected before the array is indexed.
        if(pt.x < 0 || pt.x >= m_width || pt.y < 0 || pt.y >= m_height)
        {
            return false;
        }

        if(m_movableArea ==  null)
        {
            return true;
        }

        // Only positive flags count, so both -1 (blocked) and -2 (occupied) cells are rejected.
        if(m_movableArea[(int)pt.x, (int)pt.y] > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Passing true for AI skips the checks on whether other units are visible to this unit's
    /// corps, and the later ambush check.
    /// </summary>
    public void PrepareFinding(bool AI)
    {
        // Fresh arrays on each call, so nothing from an earlier preparation carries over.
        m_costData = new int[m_width, m_height];
        m_movableArea = new int[m_width, m_height];

        //コストマップの作成
        for(int x = 0; x < m_width; x++)
        {
            for(int y = 0; y < m_height; y++)
            {
                // Cost depends on this unit's job type and the chip at each cell; values of zero
                // or less are later treated as impassable.
                m_costData[x,y] = BattleMapData.instance.GetChipCost((int)m_unit.jobType, BattleMapData.instance.getMapData(x, y));
            }
        }

        //ほかのユニットの現在位置を障害物に
        GridableObject[] obstacles = BattleMainManager.Instance.GetGridManager().GetObjectArray();
        foreach(GridableObject obj in obstacles)
        {
            //同じ陣営のユニットは無視
            if(((BattleUnit)obj).corps == m_unit.corps)
            {
                // Same-corps units never become cost obstacles.
                continue;
            }
            
            if(!AI && !BattleMainManager.Instance.IsVisibleMap(((BattleUnit)obj).GetGridPos(), m_unit.corps))
            {
                continue;
            }
            
            //ユニットの死亡確認
            if(((BattleUnit)obj).isDeadTSafe)
            {
                continue;
            }

            // Whether or not this is an AI search, a unit unseen by the player's own corps is
            // never made an obstacle.
            if(!BattleMainManager.Instance.IsVisibleMap(((BattleUnit)obj).GetGridPos(), BattleMainManager.Instance.ownCorps))
            {
                continue;
            }

            //誰かいたら移動コストを0以下に
            for(int x = 0; x < ((BattleUnit)obj).GetSize().x; x++)
            {
                for(int y = 0; y < ((BattleUnit)obj).GetSize().y; y++)
                {
                    // Cells come from the unit's next grid position plus the offset; a 2×1 unit at
                    // (3,4) blocks (3,4) and (4,4).
                    Vector2 pos = ((BattleUnit)obj).GetNextGridPos();

                    if(pos.x < 0 || pos.y < 0)
                    {
                        // A negative position means the unit has no placement on the grid.
                        continue;
                    }
                    //移動不可マップ
                    m_costData[(int)pos.x+x,(int)pos.y+y] = -1;

                }
            }
        }

        int[][] tempMoveMap = m_unit.GetMovableArea(false,false);

        //フラグマップの作成
        for(int x = 0; x < m_width; x++)
        {
            for(int y = 0; y < m_height; y++)
            {
                // A chip cost of 2 gives 1, and the -1 set above for an enemy cell gives -1.
                m_movableArea[x,y] = ((m_costData[x,y] <= 0)?-1:1);

                //巡回AI
                if(m_unit.AIType == cpu_battle_list.eAIType.Patrol || (m_unit.AIType == cpu_battle_list.eAIType.NoMove && tempMoveMap != null && m_movableArea[x,y] == 1))
                {
                    // For Patrol, the unit's own movable range replaces the flag, even on cells
                    // the cost map blocked. For NoMove, it only turns passable cells outside that
                    // range into -1.
                    m_movableArea[x,y] = (tempMoveMap[x][y] >= 0 ? 1 : -1); 
                }
            }
        }

        //移動力の計算
        int factorTypeID = (m_unit.corps == BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.playerFactorTypeID : BattleEntryInfo.enemyFactorTypeID;
        // The factor type comes from the player side or the enemy side, depending on whether this
        // unit is in the player's corps.
        BattleJobParam.Element param = BattleJobParam.Get(m_unit.jobType, factorTypeID);

        int defMove = param.m_defMovement;

        // maxMove serves only as the upper cap for an adjusted movement value.
        int moveRankUp = m_unit.maxMove;

        // Only a nonzero mobility change adjusts and clamps the value; otherwise the job default
        // is used as is. For example, default 4, mobility +3.7 and maxMove 6 give 4 + 3 = 7, which
        // is capped to 6.
        if(m_unit.GetStatusChange() != null && m_unit.GetStatusChange().mobility != 0.0f)
        {
            defMove += (int)m_unit.GetStatusChange().mobility;
            
            if(defMove < BattleUtil.MOVE_RANGE_MIN)
            {
                defMove = BattleUtil.MOVE_RANGE_MIN;
            }

            if(defMove > moveRankUp)
            {
                defMove = moveRankUp;
            }
        }

        // CheckClosestPos uses this to skip fallback nodes that cost more than the unit can move.
        usableCost = defMove;
        
        //探索終了コスト(使用しない)
        findingLimitCost = 0;

        //ほかのユニットが存在する座標
        GridableObject[] units = BattleMainManager.Instance.GetGridManager().GetObjectArray();
        // This second pass marks other units' cells as -2 so they are refused as end points;
        // unlike the cost pass, it also covers same-corps units.
        foreach(GridableObject obj in units)
        {
            BattleUnit unit = obj as BattleUnit;
            Vector2 pos = unit.GetNextGridPos();

            for(int i = 0; i < unit.GetSize().x; i++)
            {
                for(int j = 0; j < unit.GetSize().y; j++)
                {
                    if(pos.x < 0 || pos.y < 0)
                    {
                        // Unplaced units are skipped.
                        continue;
                    }

                    //自分自身
                    if(unit.userID == m_unit.userID && unit.deckID == m_unit.deckID)
                    {
                        // A unit is identified by the pair of userID and deckID.
                        continue;
                    }

                    //ユニットの死亡確認
                    if(unit.isDeadTSafe)
                    {
                        continue;
                    }

                    int x = (int)pos.x + i;
                    int y = (int)pos.y + j;

                    // Cells already at -1 stay at -1, so -2 only replaces passable flags.
                    if(m_movableArea[x,y] < 0)
                    {
                        continue;
                    }

                    //見えていないユニットや伏兵は無視
                    if(!AI && (!BattleMainManager.Instance.IsVisibleMap(unit.GetGridPos(), m_unit.corps) || unit.GetStatusChange().ambush == 1))
                    {
                        // For non-AI searches, units hidden from this corps or set to ambush leave
                        // their cells as they are; AI searches mark those cells too.
                        continue;
                    }

                    //味方のタワー
                    if(unit.UnitType == BattleUnit.eUnitType.Tower && unit.corps == m_unit.corps)
                    {
                        // Towers of this unit's own corps are left open as end points.
                        continue;
                    }

                    m_movableArea[x,y] = -2;
                }
            }
        }
    }

    //探索してパスを作る
    public List<Vector2> Find(Vector2 endPos)
    {
        // The search always starts from the unit's next grid position, not its current one.
        base.Find(m_unit.GetNextGridPos(), endPos);

        //目標地点に行けない場合は、近い場所で行ける座標に
        CheckClosestPos();

        // This may be null when no path was built or no fallback node qualified.
        return m_path;
    }

    //もし目標地点が移動不可能な場合に最も近いリストから選択する
    protected void CheckClosestPos()
    {
        //そもそもパスつくれてない
        if(m_path == null)
        {
            return;
        }

        //目標地点を取得
        Vector2 lastPos = m_path[m_path.Count - 1];

        //行き着いた先が移動不可能なら、最も近いパスを持ってくる
        if(IsMovable(lastPos) == false)
        {
            //移動可否に関わらず合体
            List<ANode> closeList = m_openList;
            // m_openList itself is extended with the closed nodes, so every node the search
            // touched becomes a candidate.
            closeList.AddRange(m_closeList);

            //目標地点に近いかどうかで並び替え
            closeList.Sort(delegate(ANode a, ANode b) {
                // Sorting is by ascending heuristic distance to the unreachable end, so the
                // nearest nodes are tried first; distances 3 and 5 give -2, which puts the node at
                // 3 first.
                int costA = CalcHeuristicCost(a.pos, lastPos);
                int costB = CalcHeuristicCost(b.pos, lastPos);

                return costA - costB;

            });


            //目標地点に近い順にパスが使えるか確かめていく
            m_path = null;
            // m_path was cleared just before this loop, so if no node passes, the result is null.
            foreach(ANode node in closeList)
            {
                //目標地点が移動不可能
                if(!IsMovable(node.pos))
                {
                    continue;
                }

                // A usableCost of zero or less means no limit; with usableCost 5, a node reached
                // at G_cost 7 is skipped.
                if(usableCost > 0 && node.G_cost > usableCost)
                {
                    continue;
                }

                //パスを取得
                m_path = node.GetPath();
                // The first node that passes wins, since it is the nearest to the target by the
                // heuristic.
                break;
            }
        }
    }
}
