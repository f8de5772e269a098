/*
 * Owns the placed building objects of the castle view and a square occupancy grid kept in step
 * with their footprints. Each add or remove marks or clears cells and, unless told otherwise,
 * updates the selected castle's saved building list. Setup must run first to create the list and
 * grid. Buildings are rebuilt from save data a few per call, or all at once from an imported
 * binary for a visited or admin-tool castle. LateUpdate moves sprites between drawing panels when
 * their depth changes, and the range-select methods highlight, raise and move buildings inside a
 * grid rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingObjectManager : MonoBehaviour
{
    /// <summary>
    /// Records a save entry that failed to place, so that ClearRemoveList can later drop it from
    /// the saved list.
    /// </summary>
    private struct RemoveBuilding
    {
        public int index;
        public BuildingData buildingData;
    }

    /// <summary>
    /// Number of save entries CreateFromSaveData handles per call, so a large castle is built over
    /// several calls.
    /// </summary>
    private const int CREATE_NUM_PER_FRAME = 5;
    /// <summary>
    /// Added to a sprite depth when a building is range-selected, lifting it onto a higher drawing
    /// panel.
    /// </summary>
    public const int DRAG_PANEL_OFFSET = 7;

    /// <summary>
    /// Indexed [x][y]; a cell is true where a placed building's footprint covers it.
    /// </summary>
    private bool[][] m_GridFilledArray;
    
    private List<BuildingObject> m_ObjectList;

    private List<RemoveBuilding> m_RemoveList = new List<RemoveBuilding>();

    public UIPanel[] m_PanelDrawing;

    /// <summary>
    /// Index of the next save entry CreateFromSaveData resumes from; together with
    /// m_bEndCreateBuilding it tracks progress across calls.
    /// </summary>
    private int m_CurrentBuildIndex;
    private bool m_bEndCreateBuilding;

    private BuildingObject m_CastleObject;
    private BuildingObject m_NextCastleObject;

    public void SetCastleObject(BuildingObject castle) { m_CastleObject = castle; }
    public BuildingObject GetCastleObject() { return m_CastleObject; }

    public void SetNextCastleObject(BuildingObject castle) { m_NextCastleObject = castle; }
    public BuildingObject GetNextCastleObject() { return m_NextCastleObject; }


    public void Setup(int gridNum)
    {
        m_ObjectList = new List<BuildingObject>();

        m_GridFilledArray = new bool[gridNum][];
        for (int i = 0; i < gridNum; i++)
        {
            m_GridFilledArray[i] = new bool[gridNum];
            for (int j = 0; j < m_GridFilledArray[i].Length; j++)
            {
                m_GridFilledArray[i][j] = false;
            }
        }
        // 建物自体をまたがった時の描画設定を生成.
        BuildingObject.CreateConnectDictionary();

        // Resets build progress so the next CreateFromSaveData run starts again from entry 0.
        m_bEndCreateBuilding = false;
        m_CurrentBuildIndex = 0;
    }

    void LateUpdate()
    {
        if (CastleMainManager.Instance == null)
        {
            return;
        }
        

        foreach( BuildingObject buildingObject in m_ObjectList )
        {
            if (buildingObject.IsChangeDepth())
            {
                // The sprite depth is used as an index into m_PanelDrawing, so it must lie within
                // that array.
                int depth = buildingObject.GetSpriteDepth();
				UIPanel panel = buildingObject.m_Sprite.panel; // 移行前パネル取得
				// A sprite not yet attached to any panel is retried on a later frame, because its
				// change flag is not reset on this path.
				if ( panel == null )
				{
					continue;
				}
				// The widget is taken out of its old panel, added to the new one and reparented
				// under it; both panels are then refreshed so each rebuilds its draw list.
				panel.RemoveWidget( buildingObject.m_Sprite );
                m_PanelDrawing[depth].AddWidget(buildingObject.m_Sprite); // 移行先パネル設定
                buildingObject.m_Sprite.transform.parent = m_PanelDrawing[depth].transform;
				Vector3 pos = buildingObject.m_Sprite.transform.localPosition;
				// Local z is zeroed after reparenting, so the sprite lies on the new panel's
				// plane.
				pos.z = 0f;
				buildingObject.m_Sprite.transform.localPosition = pos;
                panel.Refresh();
                m_PanelDrawing[depth].Refresh();

                buildingObject.ResetChangeDepth();
            }
        }		
	}

    public void AddObject(BuildingObject buildingObj)
    {
        AddObject(buildingObj, true);
    }

    /// <summary>
    /// Returns false and changes nothing when the footprint is blocked or off-grid. A building
    /// already in the list still has its own cells marked, so IsPuttable counts them as occupied
    /// and re-adding it at the same spot returns false.
    /// </summary>
    public bool AddObject(BuildingObject buildingObj, bool bAddDataList )
    {
        if (IsPuttable(buildingObj))
        {
            // RemoveObject also clears the old cells and removes the building's data from the
            // saved list; the data is only added back when bAddDataList is true.
            if (m_ObjectList.Contains(buildingObj))
            {
                RemoveObject(buildingObj);
            }
            m_ObjectList.Add(buildingObj);
            ChangeGridFilledArray(buildingObj, true);
            if ( bAddDataList )
            {
                UserDataManager.Instance.GetSelectedCastleDataManager().AddBuilding(buildingObj.GetBuildingData());
            }
            return true;
        }
        return false;
    }

    public void RemoveObject(BuildingObject buildingObj)
    {
        // Cells are cleared at the building's current position and size, so this must run before
        // the building moves, or its old cells stay marked.
        m_ObjectList.Remove(buildingObj);
        ChangeGridFilledArray(buildingObj, false);

        UserDataManager.Instance.GetSelectedCastleDataManager().RemoveBuilding(buildingObj.GetBuildingData());
    }

    public void ChangeGridFilledArray(BuildingObject buildingObj, bool bPut)
    {
        Vector2 pos = buildingObj.GetGridPos();
        Vector2 size = buildingObj.GetSize();
        if (buildingObj.GetDirection() == GridableObject.eDirection.eLT
            || buildingObj.GetDirection() == GridableObject.eDirection.eLB)
        {
            float temp = size.x;
            size.x = size.y;
            size.y = temp;
        }

        // Left-facing directions swap width and height; for example, a 1x3 facing eLB fills 3
        // cells along x and 1 along y.
        ChangeGridFilledArray(pos, size, bPut);
    }

    public void ChangeGridFilledArray(Vector2 gridPos, Vector2 size, bool bPut)
    {
        // Cells are overwritten with bPut without regard to other buildings, and there is no
        // bounds check, so the footprint must lie inside the grid.
        for (int i = (int)gridPos.x; i < (int)gridPos.x + (int)size.x; i++)
        {
            for (int j = (int)gridPos.y; j < (int)gridPos.y + (int)size.y; j++)
            {
                m_GridFilledArray[i][j] = bPut;
            }
        }
    }

    public BuildingObject GetObjectByGridPos(Vector2 gridPos)
    {
        // Out-of-range positions return null before the grid is indexed; the y bound uses the
        // outer length because the grid is square.
        if ( gridPos.x < 0 || gridPos.y < 0 )
        {
            return null;
        }
        if (gridPos.x >= m_GridFilledArray.Length
            || gridPos.y >= m_GridFilledArray.Length )
        {
            return null;
        }

        // あるかどうかみる.
        if (m_GridFilledArray[(int)gridPos.x][(int)gridPos.y])
        {
            foreach (BuildingObject buildingObject in m_ObjectList)
            {
                // これが<もしくは>、とかだったら閾値超えしてしまっていても呼んでしまうのでテンションがあがったり、タップで起動できない時がある。
                Vector2 pos = buildingObject.GetGridPos();
                // The end cell is inclusive: a 2x2 building at (3,3) covers cells up to (4,4).
                // Left-facing buildings fill their cells with the size swapped.
                Vector2 size = buildingObject.GetSize();
                if (buildingObject.GetDirection() == GridableObject.eDirection.eLT
                    || buildingObject.GetDirection() == GridableObject.eDirection.eLB)
                {
                    size = new Vector2(size.y, size.x);
                }
                Vector2 endPos = pos + size - Vector2.one;
                if (pos.x <= gridPos.x && pos.y <= gridPos.y
                    && endPos.x >= gridPos.x && endPos.y >= gridPos.y
                    )
                {
                    return buildingObject;
                }
            }
        }

        return null;
    }

    public BuildingObject[] GetObjectArray()
    {
        return m_ObjectList.ToArray();
    }

    public bool IsExistObject(BuildingObject buildingObj)
    {
        return m_ObjectList.Contains(buildingObj);
    }

    public bool IsPuttable(GridableObject gridableObj)
    {
        return IsPuttable(gridableObj.GetGridPos(), gridableObj.GetSize(), gridableObj.GetDirection());
    }

    /// <summary>
    /// Any cell outside the square, or already occupied, rejects the footprint. A zero or negative
    /// size loops over nothing and returns true.
    /// </summary>
    public bool IsPuttable( Vector2 gridPos, Vector2 size, GridableObject.eDirection direction ) // gridPos : 右上基点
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
                if (i < 0 || i >= m_GridFilledArray.Length)
                {
                    return false;
                }
                if (j < 0 || j >= m_GridFilledArray[i].Length)
                {
                    return false;
                }
                if (m_GridFilledArray[i][j])
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The passed array is indexed with this grid's bounds, so it must be at least as large. The
    /// check fails on the first cell that is set in both arrays.
    /// </summary>
    public bool IsPuttableRangeSelection(bool[][] bGridFilledArray)
    {
        int i, j;
        for( i=0;i< m_GridFilledArray.Length;i++ )
        {
            for(j=0;j< m_GridFilledArray[i].Length;j++)
            {
                // 全角と選択矩形がかぶっていたら移動不可能
                if ( m_GridFilledArray[i][j] && bGridFilledArray[i][j])
                {
                    return false;
                }
            }
        }
        // 全体模索完了
        return true;
     }

    public void Clear()
    {
        // Only empties the list and the grid; the objects and the saved data are left as they are.
        m_ObjectList.Clear();
        ClearGridFilledArray();
    }

    public void ClearGridFilledArray()
    {
        for (int i = 0; i < m_GridFilledArray.Length; i++)
        {
            for (int j = 0; j < m_GridFilledArray[i].Length; j++)
            {
                m_GridFilledArray[i][j] = false;
            }
        }
    }

    public void DestroyAll()
    {
        if ( m_ObjectList == null ) {return;}
        int i = 0;
        // DestroyForManager runs on each object by index, and Clear below then empties the list
        // and grid unconditionally.
        for (int idx = 0; idx < m_ObjectList.Count; ++idx )
        {
            {
                m_ObjectList[idx].DestroyForManager();
                i++;
            }
        }
        Clear();    // DestroyForManager内部でClearしてるが、falseにならないことがあるので、かならず
                    // 呼び出しを追加して、forで描画設定を外す.
    }

    /// <summary>
    /// The meal and commerce totals add the raw param value of every placed building, whatever its
    /// state.
    /// </summary>
    public int CalcGrossMeal()
    {
        int meal = 0;
        foreach (BuildingObject obj in m_ObjectList )
        {
            BuildingParam.Element param = BuildingParam.Get(obj.GetID());
            meal += param.m_Meal;
        }
        return meal;
    }

    public int CalcGrossCommerce()
    {
        int commerce = 0;
        foreach (BuildingObject obj in m_ObjectList)
        {
            BuildingParam.Element param = BuildingParam.Get(obj.GetID());
            commerce += param.m_Commerce;
        }
        return commerce;
    }

    /// <summary>
    /// Marks cells straight into the grid for saved entries whose param is found and forbids
    /// destruction, without creating objects. The footprint comes from the param's total cell
    /// count, so 9 becomes 3x3 and any other unlisted count stays 1x1. Direction is not applied
    /// here.
    /// </summary>
    public void MappingCastle()
    {
        CastleDataManager mgr = UserDataManager.Instance.GetSelectedCastleDataManager();
        BuildingData[] bdArray = mgr.GetBuildingDataArray();

        foreach (BuildingData bd in bdArray)    // castle除く 
        {
            BuildingParam.Element param = BuildingParam.Get( bd.buildingID );
            if (param == null)
            {
                continue;
            }
            if (param.m_bDestruct)
            {
                continue;
            }

            Vector2 gridPos = bd.GetPos();
            Vector2 size = new Vector2(1,1);
            switch ( param.m_GridNum )
            {
            case 1:     size = new Vector2(1,1);        break;
            case 4:     size = new Vector2(2,2);        break;
            case 9:     size = new Vector2(3,3);        break;
            case 16:    size = new Vector2(4,4);        break;
            default:
                break;
            }
            ChangeGridFilledArray(gridPos, size, true);
        }
    }

    public void CreateFromSaveData()
    {
        CastleDataManager mgr = UserDataManager.Instance.GetSelectedCastleDataManager();
        BuildingData[] bdArray = mgr.GetBuildingDataArray();

        BuildingObject objectData;
        BuildingObjectBuilder builder = CastleMainManager.Instance.GetObjectBuilder();

        if ( bdArray.Length > 0 )
        {
            // エラー対応処理. 部分的なデータを追加していく.
            for ( int i = m_CurrentBuildIndex; i < m_CurrentBuildIndex + CREATE_NUM_PER_FRAME; i++ )
            {
                // Reaching the end sets the finished flag. For example, with 12 entries, calls
                // start at 0, 5 and 10, and the third call creates entries 10 and 11, then stops
                // at 12. With exactly 10 entries, a third call is still needed to set the flag.
                if (i >= bdArray.Length)
                {
                    m_bEndCreateBuilding = true;
                    break;
                }
                objectData = builder.CreateObject( (int)bdArray[i].buildingID).GetComponent<BuildingObject>();
                // Applies the save entry before the state test and placement below, which read the
                // building's state and grid position.
                objectData.SetBuildingDataFromLocalSave(bdArray[i],false); 

                // マップにあってなかったら削除.
                if (objectData.GetState() == BuildingObject.eState.eWaitBuild
                    || objectData.GetState() == BuildingObject.eState.eWaitExtention
                    || objectData.GetState() == BuildingObject.eState.eWaitDestruct)
                {
                    objectData.EndMove( false );
                }
                else
                {
                    objectData.EndMove( true ); // 建築物のEndMove.
                }
                // A failed placement is retried once for non-destructible buildings after clearing
                // the cells under this building's footprint. Destructible buildings, and
                // non-destructible ones that still fail, are deleted and queued for removal from
                // the save.
                if( AddObject(objectData,false) == false )
                {
                    // 撤去中または、建築中は２連目OK.
                    BuildingParam.Element param = BuildingParam.Get( objectData.GetID() );
                    if ( param.m_bDestruct == false )
                    {
                        ChangeGridFilledArray( objectData, false );
                        if ( AddObject( objectData, false ) == false )
                        {
                            objectData.Delete(); // リソースは抹消.
                            // The index and entry are recorded for ClearRemoveList, and continue
                            // skips the castle check for this entry.
                            AddRemoveList( i, bdArray[i] );
                            continue;
                        }
                    }
                    else
                    {
                        objectData.Delete(); // リソースは抹消.
                        AddRemoveList(i, bdArray[i]);
                        continue;
                    }
                }

                // カメラ注視場所はcastleにしてある
                if ( null == m_CastleObject )
                {
                    // Only the first castle-item building that places successfully becomes
                    // m_CastleObject.
                    BuildingParam.Element param = BuildingParam.Get( bdArray[i].buildingID );
                    if ( param.m_Item == BuildingParam.eBuildingItem.eCastle )
                    {
                        m_CastleObject = objectData;
                    }
                }
            }
            // Advances by the full batch even when the loop stopped early; in that case the end
            // flag already marks completion.
            m_CurrentBuildIndex += CREATE_NUM_PER_FRAME;

            // Clears the new-castle flag on the data manager once any batch has been built.
            mgr.bNewCastle = false;
        }
        else 
        {
            // 最後まで行ったとしてもデータ0なら初期化して作りなおす.
            mgr.Initialize();
            CreateFromSaveData();
            return;
        }

        builder.m_Arrow.Hide();
        builder.m_GridDisp.Hide();
    }

    public void AddRemoveList(int index,BuildingData buildingData)
    {
        RemoveBuilding rb = new RemoveBuilding();
        rb.index = index;
        rb.buildingData = buildingData;
        m_RemoveList.Add(rb);
    }

    public void ClearRemoveList()
    {
        CastleDataManager mgr = UserDataManager.Instance.GetSelectedCastleDataManager();
        List<BuildingData> list =  mgr.GetBuildingList();

        int count = m_RemoveList.Count;
        // Removes each recorded entry by value from the selected castle's building list, then
        // forgets the records.
        for ( int i = count -1 ; i >= 0; i-- )
        {
            list.Remove( m_RemoveList[i].buildingData );
        }

        m_RemoveList.Clear();
    }

    /// フレンドのお城
    public BuildingParam.eID CreateFromFriendCastleData(RDHTownVisit rdhTownVisit, out CastleDataManager bdmgr)
    {
        bdmgr = new CastleDataManager();                        // ここで生成し
        bdmgr.ImportBinary( rdhTownVisit.gridData );            // 補てんし
        BuildingData[] bdArray = bdmgr.GetBuildingDataArray();  // 取得すればクラスにもレジストされているので

        BuildingObject objectData;
        BuildingObjectBuilder builder = CastleMainManager.Instance.GetObjectBuilder();
        BuildingParam.eID castleID = BuildingParam.eID.eInvalid;

        // Entries are created and added without touching the local saved list, and entries that do
        // not fit are deleted. A castle-item entry still sets the returned id even if its object
        // was deleted, and the last such entry wins; with none, eInvalid is returned.
        foreach (BuildingData bd in bdArray)
        {
            objectData = builder.CreateObject((int)bd.buildingID).GetComponent<BuildingObject>();
            objectData.SetBuildingDataFromLocalSave(bd,true);

            // マップにあってなかったら削除.
            if (objectData.GetState() == BuildingObject.eState.eWaitBuild
                || objectData.GetState() == BuildingObject.eState.eWaitExtention
                || objectData.GetState() == BuildingObject.eState.eWaitDestruct )
            {
                objectData.EndMove( false );
            }
            else
            {
                objectData.EndMove( true ); // 建築物のEndMove.
            }
            if (AddObject(objectData, false) == false)
            {
                objectData.Delete();
            }

            BuildingParam.Element param = BuildingParam.Get( bd.GetID() );
            if ( param.m_Item == BuildingParam.eBuildingItem.eCastle )
            {
                castleID = bd.GetID();
            }
        }

        builder.m_Arrow.Hide();
        return castleID;
    }

    public void CreateFromAdminToolData( string data )
    {
        CastleDataManager mgr = new CastleDataManager();
        mgr.ImportBinary( data );
        BuildingData[] bdArray = mgr.GetBuildingDataArray();

        BuildingObject objectData;
        BuildingObjectBuilder builder = CastleMainManager.Instance.GetObjectBuilder();

        int i = 0;
        foreach (BuildingData bd in bdArray)
        {
            objectData = builder.CreateObject((int)bd.buildingID).GetComponent<BuildingObject>();
            objectData.SetBuildingDataFromLocalSave(bd,false);
            // Here every entry ends its move with EndMove(true), whatever its state.
            objectData.EndMove( true ); // 建築物のEndMove.
            if (AddObject(objectData, false) == false)
            {
                objectData.Delete();
            }
            ++i;
        }

        builder.m_Arrow.Hide();
        builder.m_GridDisp.Hide();
    }

    /// <summary>
    /// Collects placed buildings whose param item matches, in list order; returns an empty array
    /// when none match.
    /// </summary>
    public BuildingObject[] GetObjectByItem(BuildingParam.eBuildingItem item)
    {
        List<BuildingObject> retList = new List<BuildingObject>();
        foreach (BuildingObject obj in m_ObjectList)
        {
            BuildingParam.Element param = BuildingParam.Get(obj.GetID());
            if (param.m_Item == item)
            {
                retList.Add(obj);
            }
        }
        return retList.ToArray();
    }

    public void CorrectAllAnimFrame()
    {
        foreach (BuildingObject obj in m_ObjectList)
        {
            obj.CorrectAnimationFrame();
        }
    }

    public void SetupAllProductTimeForPayStore(BuildingParam.eBuildingClass cls)
    {
        foreach (BuildingObject obj in m_ObjectList)
        {
           obj.SetupProductTimeForPayStore( cls );
        }
    }

    public bool IsEndCreateBuilding()
    {
        return m_bEndCreateBuilding;
    }

    // 矩形選択と矩形に含まれる建物を移行
    public void SetupRangeSelect( Vector2 startGridPos, Vector2 endGridPos )
    {
        // The first pass highlights each movable building whose footprint overlaps the inclusive
        // rectangle from startGridPos to endGridPos, resetting its select tween, and unhighlights
        // the others. For example, a 2x2 at (3,3) overlaps a rectangle ending at (3,3) but not one
        // starting at (5,5). Size is used unswapped, whatever the direction.
        foreach( BuildingObject object1 in m_ObjectList )
        {
            if ( !object1.IsEnableRangeSelectMove() )
            {
                continue;
            }

            Vector2 nGridPos = object1.GetGridPos();
            Vector2 nGridSize = object1.GetSize();

            if (nGridPos.x <= endGridPos.x && startGridPos.x < nGridPos.x + nGridSize.x
                && nGridPos.y <= endGridPos.y && startGridPos.y < nGridPos.y + nGridSize.y)
            {
                object1.StopHilichted();
                object1.SetHilighted(true);
                object1.ResetSelectTween();
            }
            else
            {
                object1.SetHilighted(false);
            }
        }

        // 描画優先度処理
        foreach( BuildingObject object1 in m_ObjectList )
        {
            if ( !object1.IsEnableRangeSelectMove() )
            {
                continue;
            }
            Vector2 nGridPos = object1.GetGridPos();
            Vector2 nGridSize = object1.GetSize();

            object1.SetupDepth();

            // パネルで推測できない顔グラフィックの描画を防ぐ
            if (nGridPos.x <= endGridPos.x && startGridPos.x < nGridPos.x + nGridSize.x
                && nGridPos.y <= endGridPos.y && startGridPos.y < nGridPos.y + nGridSize.y
                && object1.GetSpriteDepth() != 65)
            {
                int newIndex = object1.GetSpriteDepth() + DRAG_PANEL_OFFSET; // <= これでドラッグ中とドラッグ中じゃないやつの描画の問題も多分修正される

                CommonDebug.Assert( newIndex <= 69 ); // topの顔グラよりも手前に来てはいけない気がする.
                object1.SetSpriteDepth( newIndex );
            }
        }
    }

    /// 選択矩形そのもの
    public Rect GetGridRect( Vector2 beginGridPos, Vector2 endGridPos )
    {
        Rect ret = new Rect();
        Vector2 begin = new Vector2(beginGridPos.x, beginGridPos.y);
        Vector2 end = new Vector2(endGridPos.x, endGridPos.y);

        foreach (BuildingObject object1 in m_ObjectList)
        {
            Vector2 nGridPos = object1.GetGridPos();
            Vector2 nGridSize = object1.GetSize();

            if (nGridPos.x <= endGridPos.x && beginGridPos.x < nGridPos.x + nGridSize.x
                && nGridPos.y <= endGridPos.y && beginGridPos.y < nGridPos.y + nGridSize.y)
            {
                if (nGridPos.x < begin.x)
                {
                    begin.x = nGridPos.x;
                }
                if (nGridPos.x + nGridSize.x > end.x)
                {
                    end.x = nGridPos.x + nGridSize.x;
                }

                if (nGridPos.y < begin.y)
                {
                    begin.y = nGridPos.y;
                }
                if (nGridPos.y + nGridSize.y > end.y)
                {
                    end.y = nGridPos.y + nGridSize.y;
                }
            }

        }

        ret.x = begin.x;
        ret.y = begin.y;
        ret.width = end.x - begin.x;
        ret.height = end.y - begin.y;

        return ret;
    }

    // 矩形選択設定の解除 (待機中にいることがアリエナイ)
    public void RevertRangeSelect()
    {
        // Waiting buildings are skipped and keep their range-select state. All others leave range
        // selection, lose their highlight and get their depth recomputed, which undoes the raise
        // from SetupRangeSelect.
        foreach (BuildingObject object1 in m_ObjectList)
        {
            if (object1.GetState() == BuildingObject.eState.eWaitBuild
                || object1.GetState() == BuildingObject.eState.eWaitExtention
                || object1.GetState() == BuildingObject.eState.eWaitDestruct)
            {
                continue;
            }

            object1.EndRangeSelect();
            object1.EndRangeSelectMove();
            object1.SetHilighted(false);

            object1.SetupDepth();
        }
    }

    // 矩形選択ドラッグ開始
    public void StartRangeSelectMove( Vector2 beginGridPos, Vector2 endGridPos )
    {
        foreach (BuildingObject object1 in m_ObjectList)
        {
            Vector2 nGridPos = object1.GetGridPos();
            Vector2 nGridSize = object1.GetSize();

            if (nGridPos.x <= endGridPos.x && beginGridPos.x < nGridPos.x + nGridSize.x
                && nGridPos.y <= endGridPos.y && beginGridPos.y < nGridPos.y + nGridSize.y )
            {
                // 矩形に含まれる建物で移動可能な条件と一致したものを動かす.　
                if ( object1.GetBuildingData().state == 2  // eApproved
                    || object1.GetBuildingData().state == 3 ) // eCompleted
                {
                    object1.StartRangeSelectMove(true);
                }
                else
                {
                    object1.StartRangeSelectMove( false );
                }
            }
            else
            {
                object1.StartRangeSelectMove( false );
            }
        }
    }

    // 矩形選択ドラッグ終了
    public void EndRangeSelectMove()
    {
        foreach (BuildingObject object1 in m_ObjectList)
        {
            object1.EndRangeSelectMove();
        }
    }

    // 指定グリッドサイズのアトラスをノーマルにする
    public void SetAtlasNormal( int size )
    {
        // Matches on width only, so a 2x3 building counts as size 2; matching buildings switch to
        // the UI-usage atlas.
        foreach( BuildingObject object1 in m_ObjectList )
        {
            if ( object1.GetSize().x == size )
            {
                BuildingParam.Element param = BuildingParam.Get(object1.GetID());
                object1.SetAtlasNormal(BuildingAtlasLoader.GetInstance().GetAtlas(param, BuildingAtlasLoader.Usage.eUI));
            }
        }
    }

    public void DebugDestroyAll()
    {
        // Destroys every object and then also empties the saved building list, which DestroyAll
        // alone leaves in place.
        DestroyAll();
        UserDataManager.Instance.GetSelectedCastleDataManager().ClearBuilding();
    }
}
