/*
 * Drives the castle screen's search-battle prompts and the building edit menu actions by setting
 * State and m_NextState for the partial class's state machine. Search methods do nothing unless
 * GlobalData reports search as open. openSearchConfirm asks SearchManager for a pending battle,
 * stores it in CheckID and opens its confirm window, and the two confirm states poll that window
 * until it answers. A yes runs startSearchBattle on the stored CheckID, while a no saves the
 * cancellation and moves on to the next pending battle if there is one. Edit methods open confirm
 * windows over the selected building, start a move, or store the building, returning through
 * eWaitTween to the state popped from m_StateStack.
 */
using UnityEngine;
using RDHTypes;

public partial class CastleMainManager : MonoBehaviour {
    private enum EffectState
    {
        eEffectNone = 0,
        eEffectWaitLoad,
        eEffectPlay,
        eEffectPlayEndCheck,
        eEffectEnd,
        eEffectAbort,
    };

	// 背景方向
	private enum eBuildingDirection
	{
		eInvalid = -1,

		eLB = 0,
		eLT,	// ★反時計回りが 左上 連番になっている。
		eRT,
		eRB,

		eMax,
	}
    public enum eState{
        eSetUp = 0,
        eWaitInitialLoadAnim,
        eWaitCreateBuilding,
        eWaitInitialZoomIn,
        eCheckDispLoginBonus,
        eInitialInfoConfirm,
        eLoginBonusConfirm,
        eTraderMessage,
        eMain,
        eMapView,
        eFriendSetup,
        eWaitFriendLordBG,
        eFriendMain,
        eFriendMapView,
        eFriendBuildingMenu,
        eFriendBuildingInfo,
        eFriendSpeciality,
        eFriendWaitLoadAnim,
        eFriendWaitLoadBGReturn,
        eFriendWaitCreateBuildingReturn,
        eWaitFriendChangeTownVisit,
        eFriendChangeWaitLoadAnim,
        eWaitFriendChangeLordBG,
        eList,
        eOtherScene,
        eBuildPosSelect,
        eBuildPosSelectEnd,
        eFriendApplication,
        eEditBuilding,
        eReduceTime,
        eMoveBuilding,
        eBGPreview,
        eEffectPreview,
        eLocation,
        eCommanderDetail,
        eWaitBlackBoardFadeOutForScrollDirection,
        eWaitConfirmBuildingHouju,
        eWaitErrorBuildingShortRyo,
        eWaitConfirmExtension,
        eWaitConfirmExtensionHouju,
        eWaitConfirmDestruct,
        eWaitConfirmOverLimitRyoForDestruct,
        eWaitConfirmReduceTime,
        eWaitConfirmBGHouju,
        eWaitConfirmEffectHouju,
        eWaitErrorBGShortRyo,
        eWaitConfirmExtentionBuildingStore,
        eWaitErrorExtentionBuildingStoreShortRyo,
        eWaitBuildingInfo,
        eWaitErrorWindow,
        eWaitConfirmAdult,
        eWaitShopGetList,
        eWaitRyoShop,
        eWaitConfirmJumpRyoShop,
        eWaitTownReduceTime,
        eWaitLoadBG,
        eWaitSelectDirection,
        eWaitScrollDirection,
        // 交流建築
        eWaitFriendPropose,
        eWaitTownVisit,
        eWaitLikeSend,
        eWaitPlayerExchange,
        eWaitPlayerExchangeBuildEnd,
        eWaitCoopBuildingBuild,
        eWaitLordSelectLoadAnim,
        eWaitCastleSelectLoadAnim,
        eWaitFriendCastleErrorWindow,
        eWaitFriendChangeCastleErrorWindow,
        eWaitFriendSpecialityLoadAnim,
        eWaitFriendOpenList,
        eWaitFriendErrorWindow,
        eWaitJampBattleMessage,
        eWaitConfirmExitCPU,
        eWaitTween,
        eWaitSearchListLoadAnim,
        eLoginCheckSearchBattle,
        eLoginSearchBattleConfirm,
        eOnClickCheckSearchBattle,
        eOnClickSearchBattleConfirm,
        eRangeSelection,
        eRangeSelectionMoveBuilding,
        eWaitConfirmInvalidBuildingDestroy,
        eWaitConfirmDestructRangeSelection,
        eWaitConfirmOverLimitRyoForDestructRangeSelection,
        eWaitBuildingDestructFade,
        eWaitBuildingDestructEffect,
        eCheckRangeSelectStore,
        eWaitConfirmInvalidBuildingStore,
        eWaitConfirmRangeSelectStore,
        eRangeSelectStoreShopFlow,
        eWaitRangeSelectStoreInclease,
        eStoreError,
        eStoreErrorRetry,
        eStartBuildBegin,
        eStartBuildBuilding,
        eStartBuildEnd,
        eWaitSpecialityLoadAnim,
    }

    /// <summary>
    /// Polls the battle confirm window on each call until it has answered. On no, the cancel is
    /// saved and openSearchConfirm is tried again: if another battle is pending, its window opens
    /// and this state keeps polling the new one. Only when none remains is the dialog closed and
    /// State returned to eMain. Any other answer changes nothing.
    /// </summary>
    private void loginSearchBattleConfirm(){
		if( GlobalData.GetInstance().IsSearchOpen() ){
			SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
			searchManager.UpdateBattleConfirm();
			if( searchManager.IsEndBattleConfirm() ){
				switch( searchManager.GetAnswerBattleConfirm() ){
				case ConfirmWindow.eAnswer.eYes:
					startSearchBattle();
					break;
				case ConfirmWindow.eAnswer.eNo:
					searchCancelSave();
					// Another battle was found and its confirm window is already open, so nothing
					// more is done here.
					if( openSearchConfirm() ){
					}
					else{
						closeSearchDialog();
						State = eState.eMain;
					}
					break;
				default:
					break;
				}
			}
		}
    }
    
    /// <summary>
    /// Button path: with no pending battle the search list opens at once. When one is pending,
    /// checkSearchBattle has already opened its confirm window, and the answer is awaited in
    /// eOnClickSearchBattleConfirm.
    /// </summary>
    private void onClickCheckSearchBattle(){
		if( GlobalData.GetInstance().IsSearchOpen() ){
			if( !checkSearchBattle() ){
				//ボタンを押したと確定した
				openSearch();
			}
			else{
				State = eState.eOnClickSearchBattleConfirm;
			}
		}
    }
    
    /// <summary>
    /// Same polling as loginSearchBattleConfirm, but once every pending battle has been declined it
    /// opens the search list instead of returning to eMain.
    /// </summary>
    private void onClickSearchBattleConfirm(){
		if( GlobalData.GetInstance().IsSearchOpen() ){
			SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
			searchManager.UpdateBattleConfirm();
			if( searchManager.IsEndBattleConfirm() ){
				switch( searchManager.GetAnswerBattleConfirm() ){
				case ConfirmWindow.eAnswer.eYes:
					startSearchBattle();
					break;
				case ConfirmWindow.eAnswer.eNo:
					searchCancelSave();
					if( openSearchConfirm() ){
					}
					else{
						closeSearchDialog();
						
						//ボタンを押したと確定した
						openSearch();
					}
					break;
				default:
					break;
				}
			}
		}
    }
    
    /// <summary>
    /// Refreshes the badge, then returns true only if a battle confirm window was opened. It
    /// returns false when search is not open.
    /// </summary>
    private bool checkSearchBattle(){
		if( GlobalData.GetInstance().IsSearchOpen() ){
			updateSearch();
			return	openSearchConfirm();
		}
		return	false;
    }
    
    private void updateSearch(){
		if( GlobalData.GetInstance().IsSearchOpen() ){
			SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
			searchManager.UpdateCastle();
			int badgeNum = searchManager.GetBadgeNum();
			// The second argument is true only for a zero count: badgeNum 0 gives SetNum(0, true)
			// and 3 gives SetNum(3, false).
			m_BadgeSearch.SetNum( badgeNum, (badgeNum==0)? true:false );
		}
    }
    
    private bool openSearchConfirm(){
		if( GlobalData.GetInstance().IsSearchOpen() ){
			SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
			SearchParam.eID searchID = searchManager.CheckHappenBattle();
			if( searchID != SearchParam.eID.eInvalid ){
				
				// The barrier stays active until closeSearchDialog or startSearchBattle turns it
				// off.
				m_UIBarrier.SetActive( true );
				
                // CheckID must be set before the window opens, because startSearchBattle reads it
                // later instead of asking SearchManager again.
                searchManager.CheckID = searchID;
                searchManager.OpenBattleConfirm( searchID );
				return	true;
			}
		}
		return	false;
    }
    
	private void startSearchBattle(){
		if( GlobalData.GetInstance().IsSearchOpen() ){
			SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
			// Relies on the ID stored by openSearchConfirm, so this must follow a successful
			// openSearchConfirm.
			searchManager.SetupBattle( searchManager.CheckID );
			
			m_GridManager.GetBGManager().StopEffect();
			
			CommonBlackBoardController.Instance.Hide();
			
			m_UIBarrier.SetActive( false );
			
			LoadAnimManager.Instance.FadeIn();
			
			m_MoveState = 37;
			
			State = eState.eMain;
		}
	}
	
	private void searchCancelSave(){
		if( GlobalData.GetInstance().IsSearchOpen() ){
			SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
			searchManager.CancelCheckBattle();
			// The cancelled check is saved to local data right away, before any next confirm
			// window opens.
			LocalSaveDataManager.Instance.Save(0);
		}
	}
    
    private void closeSearchDialog(){
		if( GlobalData.GetInstance().IsSearchOpen() ){
			CommonBlackBoardController.Instance.Hide();
			m_UIBarrier.SetActive( false );
		}
    }
    
	private void openSearch(){
		if( GlobalData.GetInstance().IsSearchOpen() ){
			LoadAnimManager.Instance.FadeIn();
			// eOtherScene is queued as the state to follow, while the wait state covers the load
			// animation started by FadeIn.
			m_NextState = CastleMainManager.eState.eOtherScene;
			State = CastleMainManager.eState.eWaitSearchListLoadAnim;
		}
	}
    
    /// <summary>
    /// Destruct, extension and info share one pattern: the black board goes on the game layer, the
    /// BG barrier collider is enabled, a window is filled from the selected building's data, and a
    /// wait state handles the answer. Only destruct also creates the destroy effect.
    /// </summary>
    private void editBuildingDestruct() {
        CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
        createBuildingDestroyEffect();
        
        m_BGBarrier.EnableCollider();
        
        m_BuildDestructConfirmWindow.SetupData( getBuildingObject().GetBuildingData() );
        m_BuildDestructConfirmWindow.Open();
     
        State = eState.eWaitConfirmDestruct;
        
        m_BuildingMenu.Hide();
    }
    
    private void editBuildingExtention() {
        CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
        
        m_BGBarrier.EnableCollider();
        
        m_BuildExtentionConfirmWindow.SetupData( getBuildingObject().GetBuildingData() );
        m_BuildExtentionConfirmWindow.Open();
        
        
        State = eState.eWaitConfirmExtension;
        
        m_BuildingMenu.Hide();

        // The tutorial is advanced only when one is running.
        if( TutorialMainManager.Instance != null ){
            TutorialMainManager.Instance.gotoNextState();
        }
    }
    
	private void editBuildingCancel() {
		getBuildingObject().SetSelected( false );

		// The popped state is where control returns after the tween. eMain restores the main
		// buttons with the A_02 sprite; any other state uses A_03 and fades the parameters in.
		eState state = m_StateStack.Pop();
		if( state == eState.eMain )
		{
			FadeAllButton( false );
			m_SpriteView.spriteName = "UI_main_button_A_02";
		}
		else
		{
			m_SpriteView.spriteName = "UI_main_button_A_03";
			FadeParam( true );
		}
		FadeMainViewButton( false );
        
        m_NextState = state;
        State = eState.eWaitTween;
        
        m_BuildingMenu.Hide();
        
        clearBuildingList();
    }
    
    private void editBuildingInfo() {
        CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
        
        m_BGBarrier.EnableCollider();
        
        m_BuildingInfoWindow.SetupData( getBuildingObject().GetBuildingData() );
        m_BuildingInfoWindow.Open();
        
        State = eState.eWaitBuildingInfo;
        m_BuildingMenu.Hide();
    }
    
    private void editBuildingMove() {
		// Chip states and grid position are buffered before the move starts, so the buffers hold
		// the layout from before the move.
		BuildingObject.AllBufChipState();
		getBuildingObject().BufChipState();
		getBuildingObject().BufGridPos();

		BuildingParam.Element elem = BuildingParam.Get( getBuildingObject().GetID() );
		
		// Rotatable buildings open the rotation window as if OK had been chosen; other buildings
		// get the menu's move display.
		if( elem.m_bRotate ){
			fadeInBuildingRotationWindow( CastleBuildingMenuController.eAnswor.eOK );
		}
		else{
			m_BuildingMenu.DispMove(getBuildingObject());
		}
		
		// Clears this building's cells from the filled-grid array, so its own footprint is free
		// while it is dragged.
		m_BuildingObjectManager.ChangeGridFilledArray( getBuildingObject(), false );
		State = eState.eMoveBuilding;
		getBuildingObject().StartMove( true );
        
        m_GridManager.DispLine();
    }
    
    private bool editBuildingStore() {
    	// When the stored count has reached capacity, nothing is stored and true is returned after
    	// one of two windows opens.
    	if ( UserDataManager.Instance.GetBuildingStoreManager().GetDataCount() >= UserDataManager.Instance.GetBuildingStoreManager().GetCapacity()) {
			// If extraBldgStorCapacity is already at or above bldgStorage[2], an error window is
			// shown and the selection is cleared. Otherwise a gem confirm window for raising the
			// storage limit opens and the building stays selected.
			if( GlobalData.GetInstance().playerGet.extraBldgStorCapacity >= GlobalData.GetInstance().playerLogin.bldgStorage[2] )
			{
				ErrorWindow.Instance.SetText( "これ以上建物倉庫を\n拡張できません。" );
				ErrorWindow.Instance.Open();

				getBuildingObject().SetSelected( false );
	       		clearBuildingList();
	       		
	        	m_BuildingMenu.Hide();
				
				m_UIBarrier.SetActive( true );
	        	CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
	        	
	        	State = eState.eWaitErrorWindow;
			}
			else
			{
	        	m_BuildingMenu.Hide();

				UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eBuildingStoreLimitIncleaseForTown );
				UseGemConfirmWindow.Instance.Open();

				m_UIBarrier.SetActive( true );
	        	CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
	        	
	        	State = eState.eWaitConfirmExtentionBuildingStore;
			}

            return true;
        }

		// From here on, storing succeeds and the method returns false.
		getBuildingObject().StartAddStore();
		
		BuildingParam.eID id = getBuildingObject().GetID();
		
		BuildingParam.Element elemParam = BuildingParam.Get( id );
		// 蔵建築で向きがあるなら基本はLT固定。
	    if(elemParam.m_RotateDirection>1){
	    	// The last two digits of id / FORGROUND_DRAG_BUILDING_DEPTH become eLT (1), and the
	    	// remainder below the depth becomes the base level. With a quotient of 1203 and
	    	// m_BuildingLv 2, the quotient becomes 1201 and id becomes 1201 *
	    	// FORGROUND_DRAG_BUILDING_DEPTH + 2. This only applies when m_RotateDirection is above
	    	// 1.
	    	int baseLv = elemParam.m_BuildingLv;
			int orgIdBase = (int)id/FORGROUND_DRAG_BUILDING_DEPTH;
			orgIdBase = orgIdBase-(orgIdBase%100)+(int)eBuildingDirection.eLT;	// ★
			id = (BuildingParam.eID)(orgIdBase*FORGROUND_DRAG_BUILDING_DEPTH+baseLv);
	    }

        RDHTypes.BuildingStorageData storageData = UserDataManager.Instance.GetBuildingStoreManager().CreateStorageData( id );
        UserDataManager.Instance.GetBuildingStoreManager().Add( storageData );
        
        // Returns to the popped state through eWaitTween, as editBuildingCancel does.
        eState state = m_StateStack.Pop();
        if( state == eState.eMain )
        {
            FadeAllButton( false );
            m_SpriteView.spriteName = "UI_main_button_A_02";
        }
        else
        {
            m_SpriteView.spriteName = "UI_main_button_A_03";
            FadeParam( true );
        }
        
        FadeMainViewButton( false );
        
        m_NextState = state;
        State = eState.eWaitTween;
		
		clearBuildingList();

		m_BGBarrier.DisableCollider();
       
		m_BuildingMenu.Hide();
		
        CommonBlackBoardController.Instance.Hide();
        CastleStorehouse.Instance.Disp();
        
        m_bPlayStoreInTween = true;
		
		return	false;
    }
    
    private void buildPosSelect(){
        // While the rotation window is visible, its answer replaces the menu's. It is then reset
        // so the same press is not handled again on the next call.
        CastleBuildingMenuController.eAnswor answor = m_BuildingMenu.GetAnswor();
        if(m_BuildingRotationWindow.activeSelf){
            //回転窓に表示されていたら、回転窓の状態を取得する
            answor = m_BuildingRotationList.GetAnswer();
            m_BuildingRotationList.ResetAnswer();
        }
        
        switch(answor){
        case CastleBuildingMenuController.eAnswor.eBuildRyo:
            buildPosSelectBuildRyo();
            break;
        case CastleBuildingMenuController.eAnswor.eBuildHouju:
            buildPosSelectBuildHouju();
            break;
        case CastleBuildingMenuController.eAnswor.eOK:
            buildPosSelectDecideStore();
            break;
        case CastleBuildingMenuController.eAnswor.eCancel:
            buildPosSelectCancel();
            break;
        case CastleBuildingMenuController.eAnswor.eRotate:
            getBuildingObject().Rotate();
	        // The flag flips on every rotate press, so two presses bring it back to its earlier
	        // value.
	        m_bBuildingRotate = !m_bBuildingRotate;
           break;
        default:
            if(m_BuildingRotationWindow.activeSelf){
                m_BuildingRotationList.UpdateDisp(); 
            }
            break;
        }
        
        // Background drag runs only outside the tutorial, or at its eMakeJointly_07_TouchDecision
        // step.
        if (
        	TutorialMainManager.Instance == null
        		||
        	(TutorialMainManager.Instance != null && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eMakeJointly_07_TouchDecision)
        ) {
            // Moves of magnitude 1 or less are discarded: (0.5, 0.5, 0) has a magnitude of about
            // 0.71 and is reset to zero. (3, 0, 0) scrolls the grid and re-drags the building so
            // it follows.
            if( m_BGMove.magnitude > 1 ){
                m_GridManager.Move( m_BGMove );
                OnDragBuilding( getBuildingObject().m_ColliderObject );
            }
            else{
                m_BGMove = Vector3.zero;
            }
        }
    }

}
