/*
 * Tracks the building being handled and the grid positions registered for it. Each registered
 * entry keeps the building, its grid position and, when it came from a drag, its starting local
 * and sprite positions. A square bool grid mirrors the footprints of the registered buildings.
 * AddRegistGrid marks cells, ClearRegistGrid empties both the list and the grid, and
 * UpdateFilledArray rebuilds the grid from the list. IsPuttable tests a footprint against that
 * grid and its bounds, and the destroy queries sum over dragged entries only. Setup must run
 * first, because the grid is null until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingObjectList
{
    private bool[][] m_GridFilledArray;

    private List<BuildingObject> m_BuildingObjectList = new List<BuildingObject>();

    public struct RegistBuilding
    {
        public BuildingObject m_BuildingObject;
        public Vector2 m_vGridPos;
        public bool m_bDrag;

        public Vector3 m_vBeginBuildingPos;
        public Vector2 m_vBeginSpriteScreenPos;
    }

    private List<RegistBuilding> m_RegistGridList = new List<RegistBuilding>();

    public void Setup( int gridNum )
    {
        m_GridFilledArray = new bool[gridNum][];
        for (int i = 0; i < gridNum; i++)
        {
            m_GridFilledArray[i] = new bool[gridNum];
            for (int j = 0; j < m_GridFilledArray[i].Length; j++)
            {
                m_GridFilledArray[i][j] = false;
            }
        }
    }

    public List<BuildingObject> GetBuildingObjectList()
    {
        return m_BuildingObjectList;
    }

    public List<RegistBuilding> GetRegisterGridList()
    {
        return m_RegistGridList;
    }

    public bool IsBuildingListEmpty()
    {
        return (0 == m_BuildingObjectList.Count);
    }

    public void AddBuildingList( BuildingObject obj )
    {
        bool isEmpty = true;
        // Debug check that the list is empty before adding, so it is expected to hold at most one
        // building, which GetBuildingObject reads at index 0.
        CommonDebug.Assert(IsBuildingListEmpty() == isEmpty); // リストの中が空でないのにAddしようとしてるのはおかしい.
        
        m_BuildingObjectList.Add(obj);
    }

    public void ClearBuildingList()
    {
        m_BuildingObjectList.Clear();
    }

    public BuildingObject GetBuildingObject()
    {
        // Precondition: a building has been added; on an empty list, index 0 throws.
        return m_BuildingObjectList[0];
    }

    public void AddRegistGrid(BuildingObject obj, Vector2 vGrid, bool bDrag)
    {
        RegistBuilding newRegist = new RegistBuilding();
        newRegist.m_BuildingObject = obj;
        newRegist.m_vGridPos = vGrid;
        newRegist.m_bDrag = bDrag;

        if ( bDrag )
        {
            newRegist.m_vBeginBuildingPos = obj.transform.localPosition;
            newRegist.m_vBeginSpriteScreenPos = obj.GetSpritePos();
        }
        else
        {
            newRegist.m_vBeginBuildingPos = Vector3.zero;
            newRegist.m_vBeginSpriteScreenPos = Vector2.zero;
        }

        m_RegistGridList.Add(newRegist);
        // Cells are marked from the building's own current grid position and footprint, not from
        // vGrid.
        addGridFilledArray(obj);
    }
    
    public bool IsRegistGrid( Vector2 vGridPos )
    {
        foreach ( RegistBuilding regist in m_RegistGridList )
        {
            if ( regist.m_vGridPos == vGridPos )
            {
                return true;
            }
        }
        return false;
    }

    public void ClearRegistGrid()
    {
        m_RegistGridList.Clear();
        clearClearGridFilledArray();
    }

    public void ResetTweenColor()
    {
        foreach(BuildingObject obj in m_BuildingObjectList)
        {
            obj.ResetSelectTween();
        }

        foreach (RegistBuilding regist in m_RegistGridList)
        {
            regist.m_BuildingObject.ResetSelectTween();
        }
    }

    private void clearClearGridFilledArray()
    {
        for (int i = 0; i < m_GridFilledArray.Length; i++)
        {
            for (int j = 0; j < m_GridFilledArray[i].Length; j++)
            {
                m_GridFilledArray[i][j] = false;
            }
        }
    }

    private void addGridFilledArray(BuildingObject buildingObj)
    {
        Vector2 pos = buildingObj.GetGridPos();
        Vector2 size = buildingObj.GetSize();
        // The eLT and eLB branch swaps size.x and size.y, so the footprint follows the rotation.
        if (buildingObj.GetDirection() == GridableObject.eDirection.eLT
            || buildingObj.GetDirection() == GridableObject.eDirection.eLB)
        {
            float temp = size.x;
            size.x = size.y;
            size.y = temp;
        }

        // Cells are marked from pos up to pos+size-1 on each axis. For example, a 2x3 building at
        // (4,1) facing eLT becomes 3x2 and fills x 4..6, y 1..2. No bounds check is made here, so
        // callers must keep the footprint inside the grid.
        for (int i = (int)pos.x; i < (int)pos.x + (int)size.x; i++)
        {
            for (int j = (int)pos.y; j < (int)pos.y + (int)size.y; j++)
            {
                m_GridFilledArray[i][j] = true;
            }
        }
    }

    public void UpdateFilledArray()
    {
        // Rebuilds from scratch, so cells left by buildings that moved are cleared before the
        // current footprints are marked again.
        clearClearGridFilledArray();
        foreach( RegistBuilding regist in m_RegistGridList)
        {
            addGridFilledArray(regist.m_BuildingObject);
        }
    }

    public bool[][] GetGridFilledArray()
    {
        return m_GridFilledArray;
    }

    // もともとおかれているやつではなくて、追加のグリッドにおけるか判定
    public bool IsPuttable(BuildingObject buildingObject)
    {
        return IsPuttable( buildingObject.GetGridPos(), buildingObject.GetSize(), buildingObject.GetDirection() );
    }

    /// <summary>
    /// Only cells marked by registered buildings count as occupied here. A footprint fails if any
    /// cell lies outside the gridNum x gridNum square or is already marked; for example, a 2x2 at
    /// (gridNum-1, 0) fails on x = gridNum.
    /// </summary>
    public bool IsPuttable( Vector2 gridPos, Vector2 size, GridableObject.eDirection direction )
    {
        if (direction == GridableObject.eDirection.eLT
            || direction == GridableObject.eDirection.eLB)
        {
            float temp = size.x;
            size.x = size.y;
            size.y = temp;
        }

        for ( int i = (int)gridPos.x; i < (int)gridPos.x + (int)size.x; i++)
        {
            for (int j = (int)gridPos.y; j < (int)gridPos.y + (int)size.y; j++)
            {
                // 画面外か調べる.
                if (i < 0 || i >= m_GridFilledArray.Length) { return false; }
                if (j < 0 || j >= m_GridFilledArray[i].Length) { return false; }
                // すでに存在するなら 0
                if (m_GridFilledArray[i][j]) { return false; }
            }
        }
        return true;
    }

    public Vector2 GetLastGridPos()
    {
        // With nothing registered, falls back to the handled building's own grid position, which
        // needs the building list to be non-empty.
        if ( m_RegistGridList.Count == 0 )
        {
            return GetBuildingObject().GetGridPos();
        }
        return m_RegistGridList[m_RegistGridList.Count - 1].m_vGridPos;
    }

    public bool IsFitBuilding()
    {
        Vector2 e = GetBuildingObject().GetGridPos();
        return IsFitBuilding(e);
    }

    /// <summary>
    /// Exact-position match, as in IsRegistGrid: true only when some registered entry has exactly
    /// this grid position.
    /// </summary>
    public bool IsFitBuilding( Vector2 gridPos )
    {
        foreach ( RegistBuilding regist in m_RegistGridList)
        {
            if ( regist.m_vGridPos == gridPos )
            {
                return true;
            }
        }
        return false;
    }

    /// GridManagerが計算の中でもとめていた、右下の建物を探す
    /// @note  保持しているものをRectとみて、中で一番右下の座標をもとめている
    public RegistBuilding GetRBBuilding()
    {
        // Requires at least one registered entry; that first entry is returned when no dragged
        // entry qualifies.
        RegistBuilding ret = m_RegistGridList[0]; // いなかったとき0ではだめ
        Vector2 v = Vector2.zero;
        foreach( RegistBuilding e in m_RegistGridList )
        {
            if ( e.m_bDrag )
            {
                // Only dragged entries compete, and one replaces the pick only when both its x and
                // y are at least the current best, starting from (0,0). For example, (2,1) then
                // (3,4) are picked, but (5,0) after (3,4) is skipped.
                if ( e.m_BuildingObject.GetGridPos().x >= v.x )
                {
                    if ( e.m_BuildingObject.GetGridPos().y >= v.y )
                    {
                        ret = e;
                        v = e.m_BuildingObject.GetGridPos();
                    }
                }
            }
        }
        return ret;
    }
    public bool IsFindInvalidDestroyBuilding()
    {
        foreach ( RegistBuilding selected in m_RegistGridList)
        {
            if ( selected.m_bDrag )
            {
                BuildingParam.Element param = BuildingParam.Get( selected.m_BuildingObject.GetID() );
                // Any dragged building whose param forbids destruction makes this true, found in
                // list order.
                if ( param.m_bDestruct == false )
                {
                    return true;
                }
            }
        }
        return false;
    }

    public int GetDestroyCost()
    {
        int payment = 0;
        foreach ( RegistBuilding selected in m_RegistGridList )
        {
            if ( selected.m_bDrag )
            {
                BuildingParam.Element param = BuildingParam.Get( selected.m_BuildingObject.GetID() );
                // Sums the destroy cost of dragged entries whose param allows destruction;
                // non-destructible entries add nothing.
                if ( param.m_bDestruct )
                {
                    payment += param.m_DestroyCost;
                }
            }
        }
        return payment;
    }
}
