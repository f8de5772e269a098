/*
 * Lets the player place buildings on the castle grid. A press on the building records the starting
 * touch, background and sprite positions. Each drag then turns the touch into a grid cell. In
 * build mode it can leave a copy of the building at each cell it passes, so one drag lays a row of
 * buildings. Confirming starts construction on the dragged building and those copies, and
 * afterwards either returns to the main state or sets up the next building beside the last one.
 * m_BuildingObjectList holds the building being placed (getBuildingObject) and the register-grid
 * list of copies left behind; m_BuildingObjectManager holds the buildings already placed.
 * OnPressBuilding must run before dragging, because the drag maths reads the positions it stores.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class CastleMainManager : MonoBehaviour
{
    /// <summary>
    /// Runs once a construction has finished (updateBuildAfter sets eStartBuildEnd). It takes one
    /// of four routes: a cooperation building not taken from storage, a pending castle replacement,
    /// a building placed from storage, or normal building, which creates a fresh object of the same
    /// type and moves it to a free cell next to the one just built.
    /// </summary>
    private void startBuildEnd()
    {
        // Parameters of the building just built; a non-zero m_Cooperation sends a building not
        // taken from storage down the friend-cooperation route.
        BuildingParam.Element buildElement = BuildingParam.Get(getBuildingObject().GetID());

        // 援軍建設訪問時
        if( !m_bBuildingStore && buildElement.m_Cooperation != 0 )
        {
            m_UIBarrier.SetActive( true );

            // The request is still open: clear the placement, ask for the cooperation build and
            // show the loading indicator while waiting in eWaitCoopBuildingBuild.
            if( m_CooprateFriend.state == (int)CooprateFriendTradeInfo.eCooperateState.eRequested )
            {
                clearBuildingList();
                m_BuildingMenu.Hide();
                KickCoopBuildingBuild();
                LoadingIndicater.Instance.Activate(true);
                State = eState.eWaitCoopBuildingBuild;
            }
            else if( m_CooprateFriend.state == (int)CooprateFriendTradeInfo.eCooperateState.eAccepted || m_CooprateFriend.state == (int)CooprateFriendTradeInfo.eCooperateState.eNoFriend )
            {
                // The friend accepted or there is no friend: the friend application window opens
                // only when no tutorial manager instance exists; otherwise the state is left
                // unchanged.
                clearBuildingList();

                m_BuildingMenu.Hide();

                // MakeJointlyチュートリアル中は画面移動しない
                if( TutorialMainManager.Instance == null )
                {
                    m_FriendApplicationWindow.UpdateData( m_CooprateFriend );
                    m_FriendApplicationWindow.Open();

                    State = eState.eFriendApplication;
                }
            }
            else
            {
                // Any other cooperation state closes the window and goes back to main through
                // eWaitTween, fading the buttons and resetting the view button sprite.
                m_FriendApplicationWindow.Close();
                m_UIBarrier.SetActive( false );
                State = eState.eWaitTween;
                m_NextState = eState.eMain;
                FadeAllButton( false );
                FadeMainViewButton( false );
                m_SpriteView.spriteName = "UI_main_button_A_02";

                clearBuildingList();
                m_BuildingMenu.Hide();
            }

            // The grid lines are hidden after whichever cooperation branch was taken.
            m_GridManager.HideLine();
        }
        // 援軍建設訪問で無い時
        else
        {
            // A pending next castle means this build was a castle exchange.
            if( m_bBuildingStore == false && m_BuildingObjectManager.GetNextCastleObject() != null )
            {
                // The pending castle becomes the current one and the pending slot is cleared, so
                // later checks such as buildPosSelectCancel find no replacement waiting.
                m_BuildingObjectManager.SetCastleObject( m_BuildingObjectManager.GetNextCastleObject() );
                m_BuildingObjectManager.SetNextCastleObject( null );

                m_PlayerInfo.UpdateDisp(m_BuildingObjectManager.GetCastleObject().GetID());
                clearBuildingList();
                m_BuildingMenu.Hide();
                State = eState.eWaitTween;
                m_NextState = eState.eMain;
                FadeAllButton( false );
                FadeMainViewButton( false );
                m_SpriteView.spriteName = "UI_main_button_A_02";
                m_GridManager.HideLine();
                // Drops the UI and background barriers, shows the menu again if a building is
                // still listed, and saves local and system data.
                waitPlayerExchangeBuildEnd();
            }
            else if( m_bBuildingStore )
            {
                // A building taken from storage is finished at once and its storage entry deleted.
                // The flag is then cleared so the next pass does not take this route again.
                getBuildingObject().BuildImmediate( false, true, true );

                UserDataManager.Instance.GetBuildingStoreManager().Delete( m_List.GetSelectedBuildingStorageData() );

                m_bBuildingStore = false;

                clearBuildingList();
                m_BuildingMenu.Hide();
                State = eState.eWaitTween;
                m_NextState = eState.eMain;
                FadeAllButton( false );
                FadeMainViewButton( false );
                m_SpriteView.spriteName = "UI_main_button_A_02";
                m_GridManager.HideLine();
            }
            else
            {
                // Normal building: the state moves to whatever setBuildEndState chose. The grid
                // position is read before clearBuildingList, because getBuildingObject reads from
                // that list.
                State = m_eBuildEndState;
                Vector2 vPrevPos = getBuildingObject().GetGridPos();

                clearBuildingList();
                // A new object of the same selected ID becomes the building to place, so the
                // player can keep building without choosing again.
                addBuildingList( m_BuildingObjectBuilder.CreateObject((int)m_SelectedBuildObjectID).GetComponent<BuildingObject>() );

                dispBuildingMenu();
                
                // Keeps the rotation the player applied to the previous building.
                if( m_bBuildingRotate )
                {
                    getBuildingObject().Rotate();
                }

                Vector2 vSize = getBuildingObject().GetSize();

                // Works out which side of the previous build the player just built on. A previous
                // position of exactly (0,0) cannot be told apart from none, so the check is
                // skipped then. Example: size (2,2), previous build at (4,6), this build at (6,6):
                // diff is (2,0), y is under 0.5 and x equals the width, so the direction is eLT. A
                // diff of (-2,0) gives eRB.
                if( m_LatestBuildPos != Vector2.zero )
                {
                    Vector2 diff = vPrevPos - m_LatestBuildPos;

                    if( diff.y < 0.5f )
                    {
                        if( diff.x == vSize.x )
                        {
                            m_BuildingDirection = eBuildingDirection.eLT;                       
                        }
                        else if( diff.x == -vSize.x )
                        {
                            m_BuildingDirection = eBuildingDirection.eRB;                            
                        }
                    }

                    // This check runs even when the first one matched, so a match here wins.
                    // Example: diff (0,2) with size (2,2) fails the first test on y and gives eRT
                    // here.
                    if( diff.x < 0.5f )
                    {
                        if( diff.y == vSize.y )
                        {
                            m_BuildingDirection = eBuildingDirection.eRT;                        
                        }
                        else if( diff.y == -vSize.y )
                        {
                            m_BuildingDirection = eBuildingDirection.eLB;   
                        }
                    }
                }

                m_LatestBuildPos = vPrevPos;

                Vector2 v = Vector2.zero;
                // The remembered direction is tried first, so a row keeps growing the same way.
                v = MoveBuildPos( vPrevPos, vSize, m_BuildingDirection );

                if( IsPuttable( v, getBuildingObject().GetSize(), getBuildingObject().GetDirection() ) )
                {
                    getBuildingObject().SetGridPos( v );
                    getBuildingObject().StartMove( false );
                }
                else
                {
                    // Fallback: try directions 0 to 3 in order. The first puttable one places the
                    // building and becomes the new remembered direction.
                    int i;
                    for( i=0; i<4; i++ )
                    {
                        v = MoveBuildPos( vPrevPos, vSize, (eBuildingDirection)i );

                        if( IsPuttable( v, getBuildingObject().GetSize(), getBuildingObject().GetDirection() ) )
                        {
                            getBuildingObject().SetGridPos( v );
                            m_BuildingDirection = (eBuildingDirection)i;
                            getBuildingObject().StartMove( false );
                            break;
                        }
                    }

                    // The counter reaches 4 only when no direction fit. The new building then
                    // stays on the previous cell, the direction becomes eInvalid and both build
                    // buttons are disabled.
                    if( i == 4 )
                    {
                        getBuildingObject().SetGridPos( vPrevPos );
                        getBuildingObject().StartMove( false );
                        m_BuildingDirection = eBuildingDirection.eInvalid;
                        m_BuildingMenu.DisableButton( CastleBuildingMenuController.eAnswor.eBuildHouju );
                        m_BuildingMenu.DisableButton( CastleBuildingMenuController.eAnswor.eBuildRyo );
                    }
                }
            }
        }
    }

    // Select onto the building that can be built at once.
    private void selectBuild( bool bSkip )
    {
        // Once it has run, this returns at once for as long as m_bSelectBuildEnd stays set.
        if( m_bSelectBuildEnd )
        {
            return;
        }

        // Checks whether the dragged building sits on a cell that already holds a copy left by
        // dragging.
        bool bRegistGrid = false;
        List< BuildingObjectList.RegistBuilding > registList = m_BuildingObjectList.GetRegisterGridList();

        Vector2 gridPos = getBuildingObject().GetGridPos();

        for( int i=0; i<registList.Count; i++ )
        {
            if( registList[ i ].m_vGridPos == gridPos )
            {
                bRegistGrid = true;
                break;
            }
        }

        // With no copy under it, every object in the building list starts construction. Otherwise
        // the dragged object is disconnected and destroyed, because the copy already fills that
        // cell.
        if( !bRegistGrid )
        {
            List< BuildingObject > list = m_BuildingObjectList.GetBuildingObjectList();
            for( int i=0; i<list.Count; i++ )
            {
                startBuild( list[ i ], bSkip );
            }
        }
        else
        {
            BuildingObject obj = getBuildingObject();
            obj.RemoveConnectOff();
            GameObject.Destroy( obj.gameObject );
        }

        m_bSelectBuildEnd = true;
    }

    private void registGridBuild()
    {
        // Starts at index m_iBuildCount, so entries below that index are not started again. bSkip
        // is true, so no nail sound plays.
        List< BuildingObjectList.RegistBuilding > registerGridList = m_BuildingObjectList.GetRegisterGridList();
        for( int i=m_iBuildCount; i<registerGridList.Count; i++ )
        {
            startBuild( registerGridList[ i ].m_BuildingObject, true );
        }
    }

    private void onReleaseBuildBuilding()
    {
        m_bSkipBuild = true;
    }

    private void waitPlayerExchangeBuildEnd()
    {
        // Finishes a castle exchange: input barriers and the black board are removed before the
        // menu is shown again.
        m_UIBarrier.SetActive(false);

        m_BGBarrier.DisableCollider();

        CommonBlackBoardController.Instance.Hide();

        if( !isBuildingListEmpty() )
        {
            dispBuildingMenu();

            State = CastleMainManager.eState.eBuildPosSelect;

            // Only the eBuildHouju button is disabled when the building can't be placed here.
            if( !m_BuildingObjectManager.IsPuttable( getBuildingObject() ) )
            {
                m_BuildingMenu.DisableButton( CastleBuildingMenuController.eAnswor.eBuildHouju );
            }
        }

        // Save slot 0 and the system data are written whether or not a building remained.
        LocalSaveDataManager.Instance.Save(0);
        LocalSaveDataManager.Instance.SaveSystem();
    }

    private void startBuild( BuildingObject buildingObject, bool bSkip )
    {
        // Turns a dragged object into a placed one: collider on, registered with the manager,
        // movement ended, first build phase started. It is also queued in buildEndList for
        // updateBuildDisp.
        buildingObject.EnableCollider();

        m_BuildingObjectManager.AddObject( buildingObject );

        buildingObject.EndMove( true );
        buildingObject.StartBuildingA(m_bBuildRyo);

        buildEndList.Add(buildingObject);

        // m_iBuildCount is not changed here. The sound plays on even counts (0, 2, 4...) unless
        // bSkip is set.
        if( m_iBuildCount % 2 == 0 && !bSkip )
        {
            SoundManager.Instance.PlaySe( SoundManager.eSE.TAPPING_NAIL0, 1.0f, 1.0f );
        }
    }

    private void updateBuildDisp()
    {
        // Runs the second build phase on every object that startBuild queued.
        foreach( BuildingObject it in buildEndList )
        {
            it.StartBuildingB(buildElement, true);
        }

        // When m_bBuildRyo is false, every listed building and copy is finished immediately.
        if( !m_bBuildRyo )
        {
            buildImmediate();
        }

        BuildingObject.AllBufChipState();
    }

    private void updateBuildAfter()
    {
        // The cost is read from the current building and the copy list, so this must run before
        // startBuildEnd clears them. It is deducted only when paying with ryo for a building not
        // taken from storage.
        int iCost = getBuildingCost();
        if( !m_bBuildingStore && m_bBuildRyo )
        {
            UserDataManager.Instance.GetPlayerDataManager().zeni -= iCost;
        }

        m_EstateDisp.UpdateDisp();
        
        // Hands control to startBuildEnd on the next state update.
        State = eState.eStartBuildEnd;

        LoadingIndicater.Instance.Deactivate();
    }

    // Determine whether BuildingObjectList is empty.
    private bool isBuildingListEmpty()
    {
        return m_BuildingObjectList.IsBuildingListEmpty();
    }

    private void addBuildingList( BuildingObject obj )
    {
        m_BuildingObjectList.AddBuildingList( obj );
    }

    // Discard all objects listed in BuildingObjectList only.
    private void destroyBuildingList()
    {
        // Destroys the dragged objects and every copy, then empties both lists so none of them is
        // referenced afterwards.
        List< BuildingObject > list = m_BuildingObjectList.GetBuildingObjectList();
        for( int i=0; i<list.Count; i++ )
        {
            GameObject.Destroy( list[ i ].gameObject );
        }

        List< BuildingObjectList.RegistBuilding > registerGridList = m_BuildingObjectList.GetRegisterGridList();

        for( int i=0; i<registerGridList.Count; i++ )
        {
            GameObject.Destroy( registerGridList[ i ].m_BuildingObject.gameObject );
        }

        clearBuildingList();
    }

    // Clear the list of BuildingObject.
    private void clearBuildingList()
    {
        // Clears both the building list and the register-grid list; the objects themselves are
        // left alive.
        m_BuildingObjectList.ClearBuildingList();
        m_BuildingObjectList.ClearRegistGrid();
    }

    private void startBuildingList( bool bBuildingRyo )
    {
        // Same overlap test as selectBuild, but with no run-once guard. It also starts every
        // register-grid copy, and uses StartBuilding instead of the two-phase calls.
        bool bRegistGrid = false;
        List< BuildingObjectList.RegistBuilding > registList = m_BuildingObjectList.GetRegisterGridList();

        Vector2 gridPos = getBuildingObject().GetGridPos();

        for( int i=0; i<registList.Count; i++ )
        {
            if( registList[ i ].m_vGridPos == gridPos )
            {
                bRegistGrid = true;
                break;
            }
        }

        if( !bRegistGrid )
        {
            List< BuildingObject > list = m_BuildingObjectList.GetBuildingObjectList();
            for( int i=0; i<list.Count; i++ )
            {
                list[ i ].EnableCollider();

                m_BuildingObjectManager.AddObject( list[ i ] );

                list[ i ].EndMove( true );
                list[ i ].StartBuilding( true );
            }
        }
        else
        {
            BuildingObject obj = getBuildingObject();
            obj.RemoveConnectOff();
            GameObject.Destroy( obj.gameObject );
        }

        // The copies are started whether or not the dragged building was discarded as overlapping.
        for( int i=0; i<registList.Count; i++ )
        {
            registList[ i ].m_BuildingObject.EnableCollider();

            m_BuildingObjectManager.AddObject( registList[ i ].m_BuildingObject );

            registList[ i ].m_BuildingObject.EndMove( true );
            registList[ i ].m_BuildingObject.StartBuilding( true );
        }

        // When bBuildingRyo is false, construction is finished at once.
        if( !bBuildingRyo )
        {
            buildImmediate();
        }

        BuildingObject.AllBufChipState();
    }

    private void buildImmediate()
    {
        List< BuildingObject > list = m_BuildingObjectList.GetBuildingObjectList();
        for( int i=0; i<list.Count; i++ )
        {
            // Unity's overloaded null comparison also skips entries whose objects have already
            // been destroyed.
            if( list[ i ] != null )
            {
                list[ i ].BuildImmediate( true, true, true );
            }
        }

        List< BuildingObjectList.RegistBuilding > registerGridList = m_BuildingObjectList.GetRegisterGridList();
        
        for( int i=0; i<registerGridList.Count; i++ )
        {
            if( registerGridList[ i ].m_BuildingObject != null )
            {
                registerGridList[ i ].m_BuildingObject.BuildImmediate( true, true, true );
            }
        }
    }

    private BuildingObject getBuildingObject()
    {
        return m_BuildingObjectList.GetBuildingObject();
    }

    // Building to drag.
    private void dragBuild( Vector2 gridPos )
    {
        // Takes a copy of the building's current cell; this is where a copy may be left behind.
        Vector2 entryGridPos = new Vector2( getBuildingObject().GetGridPos().x, getBuildingObject().GetGridPos().y );

        // If the touch is still on the same cell, nothing changes and no copy is made.
        if( gridPos == entryGridPos )
        {
            return;
        }

        // A copy is left on the old cell only when that cell is free for both placed buildings and
        // pending copies, and the once-only build setting is off.
        if( m_BuildingObjectManager.IsPuttable( getBuildingObject() )
            && m_BuildingObjectList.IsPuttable( getBuildingObject() ) && !SystemDataManager.Instance.onceBuild )
        {
            BuildingObject newBuildingObject = m_BuildingObjectBuilder.CreateObject( (int)m_SelectedBuildObjectID ).GetComponent<BuildingObject>();

            newBuildingObject.DisableCollider();

            if( isEnableRotationBuilding() )
            {
                int i;
                // A move along x gives connection item 1; any other move gives 0.
                Vector2 dir = gridPos - getBuildingObject().GetGridPos();
                if( dir.x != 0 )
                {
                    i = 1;
                } else
                {
                    i = 0;
                }
                BuildingObject.eConnectChipItem eConnect = (BuildingObject.eConnectChipItem)i;
                // With manual connection, the copy just takes the dragged building's facing.
                if( !isAutoConnect() )
                {
                    newBuildingObject.SetDirection( getBuildingObject().GetDirection(), true );
                } else
                {
                    // Buildings that rotate four ways choose the piece by the sign of the move.
                    // Example: a move of (-1,0) gives eRBLine, (1,0) gives eRCorner, (0,-1) gives
                    // eLBLine and (0,1) gives eLCorner.
                    if( getRotateDirection() == 4 )
                    {
                        if( dir.x < 0 )
                        {
                            eConnect = BuildingObject.eConnectChipItem.eRBLine;
                        }
                        else if( dir.x > 0 )
                        {
                            eConnect = BuildingObject.eConnectChipItem.eRCorner;
                        }
                        else if( dir.y < 0 )
                        {
                            eConnect = BuildingObject.eConnectChipItem.eLBLine;
                        }
                        else
                        {
                            eConnect = BuildingObject.eConnectChipItem.eLCorner;
                        }
                    }

                    newBuildingObject.DragConnect( eConnect );
                    getBuildingObject().DragConnect( eConnect );
                }
            }

            // Depth goes down as the cell goes down and right. Example: a cell at (3,2) subtracts
            // 2*TWEEN_BUILDING_ROTATION_IN+3 from the foreground drag depth.
            newBuildingObject.SetSpriteDepth( FORGROUND_DRAG_BUILDING_DEPTH - ( (int)entryGridPos.y * TWEEN_BUILDING_ROTATION_IN + (int)entryGridPos.x ) );
            getBuildingObject().SetGridPosWithBeginAnimationOff( gridPos );
            newBuildingObject.SetGridPosWithBeginAnimationOff( entryGridPos );
            if( isEnableRotationBuilding() && isAutoConnect() )
            {
                newBuildingObject.ForceConnectionChip();    
            }
            // The copy is registered at the old cell; after this the dragged building alone
            // occupies the new one.
            m_BuildingObjectList.AddRegistGrid( newBuildingObject, entryGridPos, false );

            getBuildingObject().SetGridPosWithBeginAnimationOff( gridPos );
            m_BuildingObjectList.ResetTweenColor();
        }
        else
        {
            // An unplaceable spot just moves the building without leaving a copy.
            getBuildingObject().SetGridPosWithBeginAnimationOff( gridPos );
        }
    }

    // Calculate the destination of drag.
    /// Pos to move in absolute position.
    private void dragMove()
    {
        // Converts touch movement since the press into background units. Example: a touch moved
        // 100 px with BG scale 2 and adjustment 1 gives 50. A background scroll of 20 units gives
        // 20/2 = 10, so the sprite moves 50 - 10 = 40 from its start.
        Vector2 touchedPos = getTouchedPos();
        Vector2 diff = ( touchedPos - m_vBeginTouchedPos ) * 1.0f;
        diff /= m_GridManager.GetBGScale();
        diff *= m_GridManager.GetPixelSizeAdjustment();

        Vector2 bgPos = new Vector2( m_GridManager.GetDraggablePanel().mTrans.localPosition.x,
                                     m_GridManager.GetDraggablePanel().mTrans.localPosition.y );
        Vector2 bgDiff = bgPos - m_vBeginBGPos;
        bgDiff /= m_GridManager.GetBGScale();

        Vector2 spritePos = m_vBeginBuildingPos + ( diff - bgDiff );

        // The second argument is true in every state except eBuildPosSelect.
        getBuildingObject().SetSpritePos( spritePos, !( m_State == eState.eBuildPosSelect ) );
    }

    // Determine whether to take screen coordinates to be moved.
    private void checkBGMove()
    {
        // Vector from the touch to the screen centre, scaled by the pixel size adjustment.
        Vector2 v = new Vector2( Screen.width, Screen.height ) * 0.5f - UICamera.GetTouch(0).pos;
        float fLength = v.magnitude * m_GridManager.GetPixelSizeAdjustment();

        const float MOVE_STOP_LENGTH = 180.0f;

        // Beyond 180 units from the centre, the background scrolls along that vector at 2 plus
        // 0.04 per extra unit. Example: 230 units gives 2 + 50*0.04 = 4.
        if( fLength > MOVE_STOP_LENGTH )
        {
            m_BGMove = v;
            m_BGMove.Normalize();
            m_BGMove *= 2.0f + ( fLength - MOVE_STOP_LENGTH ) * 0.04f;
        }
        else
        {
            m_BGMove = Vector2.zero;
        }
    }

    /// Determines whether the building can be rotated.
    private bool isEnableRotationBuilding()
    {
        BuildingParam.Element buildElement = BuildingParam.Get( getBuildingObject().GetID() );

        return buildElement.m_bRotate;
    }

    private int getRotateDirection()
    {
        BuildingParam.Element buildElement = BuildingParam.Get( getBuildingObject().GetID() );

        return buildElement.m_RotateDirection;
    }

    // Determine whether it is an automatic connection.
    private bool isAutoConnect()
    {
        // Connection is automatic unless the manual-connect setting is on.
        return !SystemDataManager.Instance.manualConnect;
    }

    private void removeRegisterGrid()
    {
        // Removes the copy on the dragged building's cell, and only when IsFitBuilding holds.
        // Removing an item during the loop works here because the loop breaks straight after the
        // removal.
        if( m_BuildingObjectList.IsFitBuilding() )
        {
            Vector2 gridPos = getBuildingObject().GetGridPos();

            List< BuildingObjectList.RegistBuilding > registerGridList = m_BuildingObjectList.GetRegisterGridList();

            for( int i=0; i<registerGridList.Count; i++ )
            {
                if( registerGridList[ i ].m_vGridPos == gridPos )
                {
                    registerGridList[ i ].m_BuildingObject.RemoveConnectOff();
                    GameObject.Destroy( registerGridList[ i ].m_BuildingObject.gameObject );

                    m_BuildingObjectList.GetRegisterGridList().Remove( registerGridList[ i ] );
                    break;
                }
            }
        }
    }

    // Open the building confirmation window.
    private void openBuildingConfirmWindow()
    {
        // The window receives both the dragged building and every copy, so it covers the whole
        // row.
        m_ReduceTimeConfirmWindow.SetupData( getBuildingObject(), m_BuildingObjectList.GetRegisterGridList(), CastleReduceTimeConfirmWindow.eDispState.eBuilding );
        m_ReduceTimeConfirmWindow.Open();
    }

    private void dispBuildingMenu()
    {
        // When the menu is open it is refreshed, and when the rotation window is open its decide
        // state is refreshed. When neither is open, rotatable buildings get the rotation window
        // and all others get the menu.
        if( m_BuildingMenu.gameObject.activeSelf )
        {
            m_BuildingMenu.Disp( getBuildingObject(), m_BuildingObjectList.GetRegisterGridList(), m_bBuildingStore );
        }
        else if( m_BuildingRotationWindow.activeSelf )
        {
            m_BuildingRotationList.SetUseHouju(m_BuildingMenu.IsUseHouju());
            m_BuildingRotationList.EnableDecide( m_BuildingObjectList.GetRegisterGridList() );
        }
        else
        {
            BuildingParam.Element buildElement = BuildingParam.Get( getBuildingObject().GetID() );

            if( buildElement.m_bRotate )
            {
                fadeInBuildingRotationWindow( CastleBuildingMenuController.eAnswor.eBuildRyo );
                m_BuildingRotationList.SetUseHouju(m_BuildingMenu.IsUseHouju());
                m_BuildingRotationList.EnableDecide( m_BuildingObjectList.GetRegisterGridList() );
            }
            else
            {
                m_BuildingMenu.Disp( getBuildingObject(), m_BuildingObjectList.GetRegisterGridList(), m_bBuildingStore );
            }
        }
    }

    private int getBuildingCost()
    {
        // The cost covers the dragged building together with all copies in the register-grid list.
        return BuildingUtil.GetBuildingCost( getBuildingObject(), m_BuildingObjectList.GetRegisterGridList() );        
    }

    private void OnPressBuilding( GameObject go )
    {
        // Turns pinch off so a building drag isn't taken as a zoom. It then records the starting
        // sprite, touch and background positions that dragMove and getRevisionGridPos measure
        // from.
        disablePinch();

        if( m_State == eState.eBuildPosSelect || m_State == eState.eMoveBuilding )
        {
            // While placing or moving, the start point is the dragged building's own position, not
            // the pressed object's.
            m_vBeginBuildingPos = new Vector2( getBuildingObject().transform.localPosition.x, getBuildingObject().transform.localPosition.y );
        }
        else
        {
            m_vBeginBuildingPos = new Vector2( go.transform.localPosition.x, go.transform.localPosition.y );
        }

        m_vBeginTouchedPos = getTouchedPos();
        m_vBeginBGPos = ( Vector2 )m_GridManager.GetDraggablePanel().mTrans.localPosition;

        updateBeginDragBuildingPos();
        updateGridDragBasePos();
    }

    private void OnReleaseBuilding( GameObject go )
    {
        enablePinch();

        // Zeroing the start values ends this drag; the next press sets them again.
        m_vBeginBuildingPos = Vector2.zero;
        m_vBeginTouchedPos = Vector2.zero;
        m_vBeginBGPos = Vector2.zero;

        if( m_State == eState.eBuildPosSelect || m_State == eState.eMoveBuilding )
        {
            BuildingObject buildingObject = getBuildingObject();
            Vector2 gridPos = buildingObject.GetGridPos();
            // Applies the building's grid position again so the sprite, which dragMove placed
            // freely, lines up with its cell.
            buildingObject.SetGridPosWithBeginAnimationOff( gridPos );
        }
        else if( m_State == eState.eRangeSelectionMoveBuilding )
        {
            List< BuildingObjectList.RegistBuilding > stock = m_BuildingObjectList.GetRegisterGridList();

            foreach( BuildingObjectList.RegistBuilding regist in stock )
            {
                if( regist.m_bDrag )
                {
                    Vector2 gridPos = regist.m_BuildingObject.GetGridPos();
                    regist.m_BuildingObject.SetGridPosForRangeSelection( gridPos );

                    // Each dragged copy snaps to its cell and gets that cell's depth plus 7.
                    int iDepth = regist.m_BuildingObject.CalcDepth( gridPos ) + 7;
                    regist.m_BuildingObject.SetSpriteDepth( iDepth );
                }
            }

            // The list is copied to an array first, because ClearRegistGrid empties the list that
            // is then refilled with every copy at its stored position.
            BuildingObjectList.RegistBuilding[] reset = m_BuildingObjectList.GetRegisterGridList().ToArray();
            m_BuildingObjectList.ClearRegistGrid();
            foreach( BuildingObjectList.RegistBuilding regist in reset )
            {
                m_BuildingObjectList.AddRegistGrid( regist.m_BuildingObject, regist.m_vGridPos, true );
            }
        }
    }

    private void updateBeginDragBuildingPos()
    {
        // Stores the gap between the building centre on screen and the touch, so dragging keeps
        // the point the player grabbed.
        m_vBeginDragBuildingPos = getBuildingPressPos();

        Vector2 touchedPos = getTouchedPos();
        m_vBuildingCenterOffset = m_vBeginDragBuildingPos - touchedPos;
    }

    private void updateGridDragBasePos()
    {
        m_vGridDragBasePos = getPressDragBuildingPos();
    }

    private bool isEnableDragMove()
    {
        // A drag counts only when the touch now maps to a different cell from the building's
        // current one.
        return getRevisionGridPos() != getBuildingObject().GetGridPos();
    }
    private Vector2 getRevisionGridPos()
    {
        // Grid cell under the press-time base point moved by the touch delta since the press.
        Vector2 diff = ( getTouchedPos() - m_vBeginTouchedPos ) * 1.0f;

        return m_GridManager.ScreenPosToGridPos( m_vGridDragBasePos + diff );
    }

    private Vector2 getBuildingPressPos()
    {
        // Grid to background to screen, then moved to the building's centre.
        Vector2 gridBasePos = m_GridManager.GridPosToBGPos( getBuildingObject().GetGridPos() );
        Vector2 basePos = m_GridManager.BGPosToScreenPos( gridBasePos );

        return getCommonBuildingPos( basePos );
    }

    private Vector2 getCommonBuildingPos( Vector2 buildingScreenPos )
    {
        // The offset is the screen distance from grid (0,0) to half the building's size. Example:
        // a 2x2 building uses cell (1,1), which is one cell's screen step.
        Vector2 zeroBasePos = m_GridManager.GridPosToBGPos( new Vector2( 0, 0 ) );
        Vector2 zeroScreenPos = m_GridManager.BGPosToScreenPos( zeroBasePos );

        Vector2 centerBasePos = m_GridManager.GridPosToBGPos( getBuildingObject().GetSize() / 2 );
        Vector2 centerScreenPos = m_GridManager.BGPosToScreenPos( centerBasePos );

        Vector2 offset = centerScreenPos - zeroScreenPos;

        return new Vector2( buildingScreenPos.x + offset.x, buildingScreenPos.y + offset.y );
    }

    private Vector2 getGridCellSize()
    {
        Vector2 zeroBasePos = m_GridManager.GridPosToBGPos( new Vector2( 0, 0 ) );
        Vector2 zeroScreenPos = m_GridManager.BGPosToScreenPos( zeroBasePos );

        Vector2 oneBasePos = m_GridManager.GridPosToBGPos( new Vector2( 1, 1 ) );
        Vector2 oneScreenPos = m_GridManager.BGPosToScreenPos( oneBasePos );

        // Screen step for one diagonal grid cell, which getPressDragBuildingPos halves.
        return new Vector2( oneScreenPos.x - zeroScreenPos.x, oneScreenPos.y - zeroScreenPos.y );
    }

    private Vector2 getBuildingSizeOffset()
    {
        // Same centre offset that getCommonBuildingPos adds, returned on its own so it can be
        // subtracted.
        Vector2 zeroBasePos = m_GridManager.GridPosToBGPos( new Vector2( 0, 0 ) );
        Vector2 zeroScreenPos = m_GridManager.BGPosToScreenPos( zeroBasePos );

        Vector2 centerBasePos = m_GridManager.GridPosToBGPos( getBuildingObject().GetSize() / 2 );
        Vector2 centerScreenPos = m_GridManager.BGPosToScreenPos( centerBasePos ); 

        return centerScreenPos - zeroScreenPos;
    }

    // Get screen coordinates of the touched.
    private Vector2 getTouchedPos()
    {
        // Only touch 0 is read, so a second finger doesn't move the drag.
        var screenPos = UICamera.GetTouch(0).pos;
        return screenPos;
    }

    // Building to get changed before the start of any Drag.
    private Vector2 getPressDragBuildingPos()
    {
        // The building's cell origin on screen, moved left by half a cell width and up by half a
        // cell height.
        Vector2 gridBasePos = m_GridManager.GridPosToBGPos( getBuildingObject().GetGridPos() );
        Vector2 basePos = m_GridManager.BGPosToScreenPos( gridBasePos );
        Vector2 gridCellSize = getGridCellSize();
        Vector2 pos = basePos;
        pos.x -= gridCellSize.x / 2;
        pos.y += gridCellSize.y / 2;

        return pos;
    }

    private bool isCastleBuilding()
    {
        BuildingParam.Element buildElement = BuildingParam.Get( getBuildingObject().GetID() );

        return buildElement.m_Class == BuildingParam.eBuildingClass.eCastle;
    }

    private void dragBuildingNormal( GameObject go )
    {
        // Drags that started on anything other than this building's collider are ignored.
        if( go != getBuildingObject().m_ColliderObject )
        {
            return;
        }

        if( m_State == eState.eMoveBuilding )
        {
            // Edge scrolling applies only when moving an existing building.
            checkBGMove();
        }

        Vector2 touchedPos = getTouchedPos();

        // Applies the grab offset and removes the centre offset, giving the building's origin
        // under the finger.
        touchedPos += m_vBuildingCenterOffset;
        touchedPos -= getBuildingSizeOffset();

        Vector2 gridPos = m_GridManager.ScreenPosToGridPos( touchedPos );

        // This cell is used only for the bounds check: off the grid, edge scrolling stops.
        if( !m_GridManager.IsInBounds( gridPos ) )
        {
            m_BGMove = Vector2.zero;
        }

        if( isEnableDragMove() )
        {
            gridPos = getRevisionGridPos();
            // The cell from the press-based delta is clamped so the whole footprint stays on the
            // grid.
            gridPos = m_GridManager.ClampObjectPos( gridPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB );

            if( m_State == eState.eBuildPosSelect )
            {
                // Castles and buildings from storage are moved only; just other buildings can
                // leave a row of copies.
                if( !isCastleBuilding() && !m_bBuildingStore )
                {
                    dragBuild( gridPos );
                }
                else
                {
                    getBuildingObject().SetGridPosWithBeginAnimationOff( gridPos );
                }
            }
            else
            {
                getBuildingObject().SetGridPosWithBeginAnimationOff( gridPos );
            }

            if( m_State == eState.eMoveBuilding )
            {
                // Moving mode: OK or decide is enabled only when the spot is free of placed
                // buildings and copies.
                if( m_BuildingObjectManager.IsPuttable( getBuildingObject() )
                    && m_BuildingObjectList.IsPuttable( getBuildingObject() ) )
                {
                    if( m_BuildingMenu.gameObject.activeSelf )
                    {
                        m_BuildingMenu.DispMove( getBuildingObject() );
                    }
                    else
                    {
                        enableDecideBuildingRotationWindow();
                    }
                }
                else
                {
                    if( m_BuildingMenu.gameObject.activeSelf )
                    {
                        m_BuildingMenu.DisableButton( CastleBuildingMenuController.eAnswor.eOK );
                    }
                    else
                    {
                        disableDecideBuildingRotationWindow();
                    }
                }

                m_BuildingRotationList.InitRotation();
            }
            else if( m_State == eState.eBuildPosSelect )
            {
                if( m_BuildingObjectManager.IsPuttable( getBuildingObject() ) )
                {
                    // Build mode also accepts the case where the building sits exactly on a copy
                    // (IsFitBuilding).
                    if( m_BuildingObjectList.IsPuttable( getBuildingObject() )
                        || m_BuildingObjectList.IsFitBuilding() )
                    {
                        if( m_BuildingMenu.gameObject.activeSelf )
                        {
                            dispBuildingMenu();
                        }
                        else
                        {
                            enableDecideBuildingRotationWindow();
                            m_BuildingRotationList.InitRotation();
                        }
                    }
                    else
                    {
                        if( m_BuildingMenu.gameObject.activeSelf )
                        {
                            m_BuildingMenu.DisableButton( CastleBuildingMenuController.eAnswor.eBuildRyo );
                            m_BuildingMenu.DisableButton( CastleBuildingMenuController.eAnswor.eBuildHouju );
                        }
                        else
                        {
                            disableDecideBuildingRotationWindow();
                            m_BuildingRotationList.InitRotation();
                        }
                    }
                }
                else
                {
                    if( m_BuildingMenu.gameObject.activeSelf )
                    {
                        m_BuildingMenu.DisableButton( CastleBuildingMenuController.eAnswor.eBuildRyo );
                        m_BuildingMenu.DisableButton( CastleBuildingMenuController.eAnswor.eBuildHouju );
                    }
                    else
                    {
                        disableDecideBuildingRotationWindow();
                        m_BuildingRotationList.InitRotation();
                    }
                }
            }
        }

        // The sprite follows the finger on every call, even when the cell didn't change.
        dragMove();
    }

    private void enablePinch()
    {
        // Pinch is turned back on for the dragged building, every copy, the background and every
        // placed building; disablePinch reverses each step.
        getBuildingObject().EnablePinch();

        List< BuildingObjectList.RegistBuilding > registerGridList = m_BuildingObjectList.GetRegisterGridList();

        foreach( BuildingObjectList.RegistBuilding registerGrid in registerGridList )
        {
            registerGrid.m_BuildingObject.EnablePinch();
        }

        m_BGPinchMessage.enabled = true;

        BuildingObject[] objArray = m_BuildingObjectManager.GetObjectArray();
        foreach( BuildingObject building in objArray )
        {
            building.EnablePinch();
        }
    }

    private void disablePinch()
    {
        getBuildingObject().DisablePinch();

        List< BuildingObjectList.RegistBuilding > registerGridList = m_BuildingObjectList.GetRegisterGridList();

        foreach( BuildingObjectList.RegistBuilding registerGrid in registerGridList )
        {
            registerGrid.m_BuildingObject.DisablePinch();
        }

        m_BGPinchMessage.enabled = false;

        BuildingObject[] objArray = m_BuildingObjectManager.GetObjectArray();
        foreach( BuildingObject building in objArray )
        {
            building.DisablePinch();
        }
    }

    private void enableBGScroll()
    {
        m_ScrollBGDraggablePanel.enabled = true;
    }

    private void disableBGScroll()
    {
        m_ScrollBGDraggablePanel.enabled = false;
    }

    private int getRegisterGridListCount()
    {
        return m_BuildingObjectList.GetRegisterGridList().Count;
    }

    // Cancel the selection of the build position.
    private void buildPosSelectCancel()
    {
        // If a castle exchange was pending, it is dropped and the current castle is shown again
        // and its cells marked filled.
        if( m_BuildingObjectManager.GetNextCastleObject() != null )
        {
            m_BuildingObjectManager.SetNextCastleObject( null );

            m_BuildingObjectManager.GetCastleObject().Disp();
            m_BuildingObjectManager.ChangeGridFilledArray( m_BuildingObjectManager.GetCastleObject(), true );
        }

        m_BuildingRotationList.ResetAnswer();

        closeBuildingMenu();
        // All objects being placed are destroyed before returning to main through eWaitTween.
        destroyBuildingList();
        FadeAllButton( false );
        FadeMainViewButton( false );
        m_SpriteView.spriteName = "UI_main_button_A_02";
        m_GridManager.HideLine();

        // A tutorial waiting at the decision step is stopped so it doesn't wait for a build that
        // won't happen.
        if( TutorialMainManager.Instance != null && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eMakeJointly_07_TouchDecision )
        {
            TutorialMainManager.Instance.StopMakeJointlyState_BuildBuilding();            
        }
        
        m_bBuildingRotate = false;

        m_bRevertChipState = true;

        State = eState.eWaitTween;
        m_NextState = eState.eMain;
    }

    // Decided Building.
    private void buildPosSelectDecideStore()
    {
        // Starts the simple build, then moves any active tutorial on: skip-next at the decision
        // step, the next state otherwise.
        StartBuildingSimple( true );

        if( TutorialMainManager.Instance != null )
        {
            if( TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eMakeJointly_07_TouchDecision )
            {
                TutorialMainManager.Instance.SkipNextState();
            }
            else
            {
                TutorialMainManager.Instance.gotoNextState();
            }
        }

        m_BuildingRotationList.ResetAnswer();
    }

    // Construction.
    private void buildPosSelectBuildRyo()
    {
        // Nothing happens when the building's spot is taken.
        if( m_BuildingObjectManager.IsPuttable( getBuildingObject() ) )
        {
            // The simple path is for storage builds or a single building. Example: one dragged
            // building and no copies gives 1+0 = 1; with three copies the count is 4, so the full
            // path runs and finishes in eBuildPosSelectEnd.
            if( m_bBuildingStore || m_BuildingObjectList.GetBuildingObjectList().Count + m_BuildingObjectList.GetRegisterGridList().Count == 1 )
            {
                buildPosSelectDecideStore();
            }
            else
            {
                setBuildEndState( CastleMainManager.eState.eBuildPosSelectEnd );
                StartBuilding( true );
            }
        }
    }
    
    private void buildPosSelectBuildHouju()
    {
        // Paying with houju dims the screen and blocks background taps. It then opens the
        // confirmation window listing every building, closes the menu and waits for an answer.
        CommonBlackBoardController.Instance.Disp(
            clsCommonDefine.eLayer.NguiHeightGame );
        m_BGBarrier.EnableCollider();
        openBuildingConfirmWindow();
        closeBuildingMenu();
        State = eState.eWaitConfirmBuildingHouju;
    }

    private void closeBuildingMenu()
    {
        // Closes whichever of the menu and the rotation window is open.
        if( m_BuildingMenu.gameObject.activeSelf )
        {
            m_BuildingMenu.Hide();
        }
        else if( m_BuildingRotationWindow.activeSelf )
        {
            fadeOutBuildingRotationWindow();
        }
    }

    private void updateFriendMain()
    {
        // Once the friend castle reports its mail sent, its state is reset and the manager moves
        // to another scene with move state 25.
        if( m_FriendCastle.IsMailSend() )
        {
            m_FriendCastle.ResetState();
            m_MoveState = 25;
            State = eState.eOtherScene;
        }
    }
}
