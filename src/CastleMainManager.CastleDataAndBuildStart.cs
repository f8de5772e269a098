/*
 * Holds the castle screen's button locks, its teardown before returning to the title, castle
 * loading from save or admin-tool data, tutorial button lookup and the start of building
 * placement. Most actions work on the held building returned by getBuildingObject(), which
 * addBuildingList and clearBuildingList fill and empty. Most exits back to the map set State to
 * eWaitTween with m_NextState eMain, fade the buttons and swap m_SpriteView to
 * "UI_main_button_A_02". StartBuildingSimple places one building at once and then offers a fresh
 * copy beside it. StartBuilding only records the payment flag and enters eStartBuildBegin.
 * startBuildBegin then checks cost and placement and runs startBuildBuilding, which builds
 * registered grid entries one per frame unless m_bSkipBuild asks it to finish them all at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CastleMainManager : MonoBehaviour {

	/// <summary>
	/// Makes the GPS button untappable by switching off every BoxCollider under it, greys every
	/// UISprite, and shows the lock sprite in white when one is assigned; EnableGPSButton undoes
	/// each step.
	/// </summary>
	public void DisableGPSButton(){
		// GetComponentsInChildren without includeInactive skips inactive children, so a child that
		// is inactive now keeps its collider state and colour.
		BoxCollider[] bc_array = m_ButtonGPS.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider bc in bc_array){
			bc.enabled = false;
		}

		UISprite[] sprite_Array = m_ButtonGPS.GetComponentsInChildren<UISprite>();
		foreach(UISprite sp in sprite_Array){
			sp.color = Color.gray;
		}
		// The lock sprite is optional, so a button without one still gets locked and greyed.
		if(m_SpriteLock_GPS!=null){
			m_SpriteLock_GPS.gameObject.SetActive(true);
			m_SpriteLock_GPS.color = Color.white;
		}
	}
	
	public void EnableGPSButton(){
		BoxCollider[] bc_array = m_ButtonGPS.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider bc in bc_array){
			bc.enabled = true;
		}
		
		// Every sprite is set to plain white, so any other tint the sprites had before
		// DisableGPSButton is not brought back.
		UISprite[] sprite_Array = m_ButtonGPS.GetComponentsInChildren<UISprite>();
		foreach(UISprite sp in sprite_Array){
			sp.color = Color.white;
		}
		// Only the lock's visibility is turned off here; its colour stays as DisableGPSButton set
		// it.
		if(m_SpriteLock_GPS!=null){
			m_SpriteLock_GPS.gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// Same lock pattern as DisableGPSButton, applied to the battle button and its own lock sprite.
	/// </summary>
	public void DisableBattleButton(){
		BoxCollider[] bc_array = m_ButtonBattle.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider bc in bc_array){
			bc.enabled = false;
		}
		
		UISprite[] sprite_Array = m_ButtonBattle.GetComponentsInChildren<UISprite>();
		foreach(UISprite sp in sprite_Array){
			sp.color = Color.gray;
		}
		if(m_SpriteLock_Battle!=null){
			m_SpriteLock_Battle.gameObject.SetActive(true);
			m_SpriteLock_Battle.color = Color.white;
		}
	}
	
	/// <summary>
	/// Mirrors EnableGPSButton for the battle button: colliders on, sprites white, lock hidden.
	/// </summary>
	public void EnableBattleButton(){
		BoxCollider[] bc_array = m_ButtonBattle.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider bc in bc_array){
			bc.enabled = true;
		}
		
		UISprite[] sprite_Array = m_ButtonBattle.GetComponentsInChildren<UISprite>();
		foreach(UISprite sp in sprite_Array){
			sp.color = Color.white;
		}
		if(m_SpriteLock_Battle!=null){
			m_SpriteLock_Battle.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returning to the title is allowed from the main view and the map view, left to the list in
	/// list state, and refused in every other state, such as tweens or building edits.
	/// </summary>
	public bool IsReturnTitleEnable(){
		
		if(m_State == eState.eMain){
			return true;
		}
		else if(m_State==eState.eMapView){
			return true;
		}
		else if(m_State == eState.eList){
			return m_List.IsReturnTitleEnable();
		}
		
		return false;
	}

	/// <summary>
	/// Tears down the castle screen before the title is shown. Buildings go first, then any open
	/// overlays, timers, storehouse, background and cards. The object destroys itself last. The
	/// gameObject test uses Unity's overloaded null check, so a second call after destruction does
	/// nothing.
	/// </summary>
	public void DestructForReturnTitle(){
		if(gameObject!=null){

			//全建物の削除
			m_BuildingObjectManager.DestroyAll();

			// The commander detail view is hidden only when this screen is in that state.
			if(m_State == eState.eCommanderDetail){
				CommanderDetailController.Instance.Hide();
			}

			//タイマー動作中を強制停止
			if(ScrollDirectionController.Instance.IsPlay()){
				ScrollDirectionController.Instance.PauseOff();
			}

			//倉庫画面を消す
			CastleStorehouse.Instance.DestructForReturnTitle();

			//背景を消す
			m_GridManager.GetBGManager().DestructForReturnTitle();
		
			//ツメフダを消す
			m_ScrollDirectionController.DestroyForReturnTitle();


			// The info window and black board are closed only when they are actually open or
			// shown, so closed ones are not asked to close again.
			if(m_InitialInfoWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen){
				m_InitialInfoWindow.Close();
			}
			if(CommonBlackBoardController.Instance.GetState()==CommonBlackBoardController.eState.eDisp){
				CommonBlackBoardController.Instance.Hide();
			}

			if(m_ScrollDirectionController != null){
				ScrollDirectionController.Instance.m_TouchBlocker.SetActive(false);
			}

			// Destroy takes effect at the end of the frame, so mInstance is cleared at once for
			// any code that runs after this call.
			Destroy(this.gameObject);
			mInstance = null;
		}
	}


	/// <summary>
	/// Builds the fixed city from TutorialMainManager.STATIC_CONSUMMATED_CITY instead of the
	/// player's save. It hides the mine, friend and player-info UI, and the storehouse is set up
	/// but kept hidden.
	/// </summary>
	public void SetCastleDataFromAdminToolData(){
		CastleStorehouse.Instance.Setup();
		CastleStorehouse.Instance.Hide();
		
		// DestroyAll before Setup keeps buildings from an earlier load from mixing with the new
		// set.
		m_BuildingObjectManager.DestroyAll();
		m_BuildingObjectManager.Setup(TWEEN_BUILDING_ROTATION_IN);
		
		m_BuildingObjectManager.CreateFromAdminToolData(TutorialMainManager.STATIC_CONSUMMATED_CITY);
		
		m_MineUI.SetActive(false);
		m_FriendUI.SetActive(false);
		m_PlayerInfo.gameObject.SetActive(false);
	}


	/// <summary>
	/// Rebuilds the player's castle from save data and then sets up the storehouse, quest balloon,
	/// player info and shop list for normal play.
	/// </summary>
	public void SetCastleDataFromSaveData(){
		
		m_BuildingObjectManager.DestroyAll();
		m_BuildingObjectManager.Setup(TWEEN_BUILDING_ROTATION_IN);

		// CreateFromSaveData is called repeatedly until the manager reports it has finished. MAX
		// caps this at 100 calls, so if creation is still unfinished after that, loading goes on
		// with what was created.
		int MAX = 100;
		while(true){
			m_BuildingObjectManager.CreateFromSaveData();
			if(m_BuildingObjectManager.IsEndCreateBuilding()){
				break;
			}
			MAX--;
			if(MAX <= 0){
				break;
			}
		}

		// The storehouse is given the store-type buildings before PayRice and PayMoney run.
		CastleStorehouse.Instance.SetStoreObjectArray(m_BuildingObjectManager.GetObjectByItem(BuildingParam.eBuildingItem.eStore));
		CastleStorehouse.Instance.PayRice();
		CastleStorehouse.Instance.PayMoney();
		CastleStorehouse.Instance.Hide();
		
		SetBalloonBattleActive(false);
		m_BalloonQuest.Setup();
		// Needs a castle object to exist once loading ends, because its ID selects what the player
		// info shows.
		m_PlayerInfo.UpdateDisp(m_BuildingObjectManager.GetCastleObject().GetID());
		m_List.Setup(CastleListManager.eState.eShopTop);
		m_MineUI.SetActive(true);
		m_FriendUI.SetActive(false);
		m_PlayerInfo.gameObject.SetActive(true);
	}


	/// <summary>
	/// Returns the world position of the button the tutorial wants touched in a given tutorial
	/// state. Each case casts the list controller stored at a CastleListManager.eState index to its
	/// concrete type and reads a button by index. The Vector3 position is converted to Vector2,
	/// dropping z, and states with no case return Vector2.zero.
	/// </summary>
	public Vector2 GetButtonPos(TutorialMainManager.eState state){
		
		Vector2 retPos = Vector2.zero;
		
		switch(state){
		case TutorialMainManager.eState.eMakeFarm_01_TouchFood:
			// For example, eMakeFarm_01_TouchFood reads button 0 of the shop-top controller, and
			// eMakeJointly_02_TouchCommerce reads button 1 of the same controller.
			ShopAndBattleTopListController farmButtonContro = ((ShopAndBattleTopListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eShopTop]);
			retPos = farmButtonContro.m_ButtonArray[0].transform.position;
			break;
			
		case TutorialMainManager.eState.eMakeFarm_02_TouchFarm:
			ShopBuildingListControler farmControl = ((ShopBuildingListControler)m_List.m_ListControllerArray[(int)CastleListManager.eState.eShopMeal]);
			retPos = farmControl.m_ButtonArray[0].transform.position;
			break;
			
		case TutorialMainManager.eState.eMakeJointly_02_TouchCommerce:
			ShopAndBattleTopListController commerceButtonContro = ((ShopAndBattleTopListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eShopTop]);
			retPos = commerceButtonContro.m_ButtonArray[1].transform.position;
			break;
			
		case TutorialMainManager.eState.eMakeJointly_03_TouchGoldMine:
			ShopBuildingListControler commerceControl = ((ShopBuildingListControler)m_List.m_ListControllerArray[(int)CastleListManager.eState.eShopCommerce]);
			retPos = commerceControl.m_ButtonArray[0].transform.position;
			break;
			
		case TutorialMainManager.eState.eMakeJointly_05_TouchPartner:
			FriendTableListController commerceFriendBuildMenuContro = ((FriendTableListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eShopBuildingCooper]);
			retPos = commerceFriendBuildMenuContro.m_ButtonArray[0].transform.position;
			break;
			
		case TutorialMainManager.eState.eMission_04_DispDetail:
			QuestTopListController questTopControl = ((QuestTopListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eQuestTop]);
			
			retPos = questTopControl.m_ButtonArray[0].transform.position;
			break;
			
		case TutorialMainManager.eState.eMission_05_GetReward:
			
			questTopControl = ((QuestTopListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eQuestTop]);
			
			// Reward collection points at the left button of the quest controller's character
			// window rather than at a list button.
			retPos = questTopControl.m_CharaWindow.m_ButtonLeft.transform.position;
			break;
			
		case TutorialMainManager.eState.eMission_06_Confirm:
			
			questTopControl = ((QuestTopListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eQuestTop]);
			break;
			
		case TutorialMainManager.eState.eGacha_02_TouchGacha:
			ShopAndBattleTopListController gachaButtonContro = ((ShopAndBattleTopListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eBattleTop]);
			retPos = gachaButtonContro.m_ButtonArray[5].transform.position;
			break;

		case TutorialMainManager.eState.eFriendCastle_011_TouchFriendList:
			//フレンドボタンをおす
			FriendTopMenuListController FriendCastleButtonContro = ((FriendTopMenuListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eFriendTop]);
			retPos = FriendCastleButtonContro.m_ButtonArray[0].transform.position;
			break;
				
		case TutorialMainManager.eState.eUnitEdit_02_TouchEdit:
			ShopAndBattleTopListController edirButtonContro1 = ((ShopAndBattleTopListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eBattleTop]);
			retPos = edirButtonContro1.m_ButtonArray[1].transform.position;
			break;
		// Both of these states point at button 0 of the battle-top controller.
		case TutorialMainManager.eState.eUnitEdit_0022_TouchBTable:
		case TutorialMainManager.eState.eBattleTable_02_TouchTable:
			ShopAndBattleTopListController battleTableControl = ((ShopAndBattleTopListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eBattleTop]);
			retPos = battleTableControl.m_ButtonArray[0].transform.position;
			break;
		case TutorialMainManager.eState.eUnitEdit2_02_TouchEdit:
			ShopAndBattleTopListController edirButtonContro2 = ((ShopAndBattleTopListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eBattleTop]);
			retPos = edirButtonContro2.m_ButtonArray[1].transform.position;
			break;
		case TutorialMainManager.eState.eBattleTable2_02_TouchTable:
			ShopAndBattleTopListController battleTableControl2 = ((ShopAndBattleTopListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eBattleTop]);
			retPos = battleTableControl2.m_ButtonArray[0].transform.position;
			break;
				
		case TutorialMainManager.eState.eUnitEnpower_002_TouchEnpower:
			ShopAndBattleTopListController enpowerButtonContro = ((ShopAndBattleTopListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eBattleTop]);
			retPos = enpowerButtonContro.m_ButtonArray[2].transform.position;
			break;
		}
		
		return retPos;
	}


	/// <summary>
	/// Finishes the held building's pending work at once. A building waiting to be destroyed is
	/// destroyed, one waiting to be extended is extended, and any other building is completed with
	/// BuildImmediate(true, true, true). Something must already be held, because
	/// getBuildingObject() is called without a null check.
	/// </summary>
	public void ReduceTime_Proc(){
		if(getBuildingObject().GetState() == BuildingObject.eState.eWaitDestruct){
			getBuildingObject().DestructImmediate();
		}
		else if(getBuildingObject().GetState() == BuildingObject.eState.eWaitExtention){
			getBuildingObject().ExtentionImmediate();
		}
		else{
			getBuildingObject().BuildImmediate(true, true, true);
		}
		
	}


	/// <summary>
	/// Looks up the building at grid (x, y) and finishes its timer through ReduceTime_Proc. An
	/// empty cell, a building that is not selectable, or one in eNone or eSelected leaves the
	/// selection unchanged, though the cursor is still removed when a building is found.
	/// </summary>
	public void ReduceTimeTargetGridBuilding(float x, float y){
		
		Vector2 gridPos = new Vector2(x,y);
		
		BuildingObject building = m_BuildingObjectManager.GetObjectByGridPos(gridPos);
		
		if(building != null){
			
			if(m_Cursol != null){
				Destroy(m_Cursol.gameObject);
				m_Cursol = null;
			}
			
			//建設カーソルをあわせてかつ、建造中では無い場合。
			if(building.IsSelectable()){
				if(building.GetState() == BuildingObject.eState.eNone || building.GetState() == BuildingObject.eState.eSelected){
					return;
				}
				
				// The building held before is deselected before the new one is added, so only the
				// new one shows as selected.
				if(!isBuildingListEmpty()){
					getBuildingObject().SetSelected(false);
				}
				addBuildingList(building);
				getBuildingObject().SetSelected(true);
				// Its cells are marked as not filled before the immediate work runs. Unlike
				// DestructTargetGridBuilding, the building stays in the list afterwards.
				m_BuildingObjectManager.ChangeGridFilledArray(getBuildingObject(), false);
				
				ReduceTime_Proc();
			}
		}
	}


	/// <summary>
	/// Drops the building being placed by destroying its GameObject, empties the list, hides the
	/// building menu and tweens back to the main view.
	/// </summary>
	public void EndSelectBuildingPos(){
		if(!isBuildingListEmpty()){
			Destroy(getBuildingObject().gameObject);
		}
		clearBuildingList();
		m_BuildingMenu.Hide();
		
		State = eState.eWaitTween;
		m_NextState = eState.eMain;
		FadeAllButton(false);
		FadeMainViewButton(false);
		m_SpriteView.spriteName = "UI_main_button_A_02";
	}


	/// <summary>
	/// Moves the held building to grid (x, y) and records in m_BuildingOffset how far that cell is
	/// from the screen centre; with an empty list the call does nothing.
	/// </summary>
	public void SetGridPos_Proc(float x, float y){
		
		Vector2 gridPos = new Vector2(x,y);
		// Half the screen size is the centre. On a 1280x720 screen it is (640, 360), so a cell
		// drawn at (700, 400) gives an offset of (60, 40).
		Vector2 screenOffset = new Vector2(Screen.width, Screen.height)*0.5f;
		
		//建物を選択しているか、建物を選んでいない状態で座標が変更されたら中央に持ってくる。
		if(!isBuildingListEmpty()){
			Vector2 centerPos = m_GridManager.GridPosToBGPos(gridPos);
			// 現在表示されているbackgroundに対しての座標を変換（表示されていない部分はのぞく）
			centerPos = m_GridManager.BGPosToScreenPos(centerPos);
			m_BuildingOffset = centerPos - screenOffset;
			
			getBuildingObject().SetGridPos(gridPos);
		}

	}

	public void LaunchGetEstateDirection_Proc(GetEstateDirection.eAnim id,Vector3 pos,Vector3 size){
		
		// Passes fixed values 10 and 5 as the last two arguments of LaunchGetEstateDirection.
		this.LaunchGetEstateDirection(id, pos, size, 10, 5);

	}

	/// <summary>
	/// Starts demolishing the building at grid (x, y) without the selectable check used by
	/// ReduceTimeTargetGridBuilding. It frees the building's cells first and empties the list at
	/// the end, so nothing stays held.
	/// </summary>
	public void DestructTargetGridBuilding(float x, float y){
		
		Vector2 gridPos = new Vector2(x,y);
		
		BuildingObject building = m_BuildingObjectManager.GetObjectByGridPos(gridPos);
		
		if(building != null){

			if(m_Cursol != null){
				Destroy(m_Cursol.gameObject);
				m_Cursol = null;
			}

			
			if(!isBuildingListEmpty()){
				getBuildingObject().SetSelected(false);
			}
			
			addBuildingList(building);
			
			getBuildingObject().SetSelected(true);
			
			m_BuildingObjectManager.ChangeGridFilledArray(getBuildingObject(), false);
			
			getBuildingObject().StartDestruct();
			
			clearBuildingList();
			
		}
	}


	/// <summary>
	/// When m_CooprateFriend.state is 0, opens the friend application window and returns true; any
	/// other value lifts the UI barrier, tweens back to the main view and returns false.
	/// </summary>
	public bool OpenFriendApp(){
		if(m_CooprateFriend.state == 0){
			m_FriendApplicationWindow.UpdateData(m_CooprateFriend);
			m_FriendApplicationWindow.Open();
			State = eState.eFriendApplication;
			return true;
		}
		
		m_UIBarrier.SetActive(false);
		State = eState.eWaitTween;
		m_NextState = eState.eMain;
		FadeAllButton(false);
		FadeMainViewButton(false);
		m_SpriteView.spriteName = "UI_main_button_A_02";
		return false;
	}

	public void OpenBattleTop(){
		// OpenList runs before the list is set up with the battle-top state.
		OpenList();
		m_List.Setup(CastleListManager.eState.eBattleTop);
	}

	/// <summary>
	/// m_NextState is set to eLocation before the tween state starts, and the background barrier
	/// collider is turned on while the location window is shown.
	/// </summary>
	public void OpenLocationWindow(){
		m_NextState = eState.eLocation;
		SetBalloonBattleActive(false);
		m_LocationManager.Disp();
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
		State = eState.eWaitTween;
		m_BGBarrier.EnableCollider();
	}


	public void SetAtlasNormalForBuilding(int size){
		m_BuildingObjectManager.SetAtlasNormal (size);
	}


	/// <summary>
	/// Clicks count only in the main state, so every other state, tweens included, blocks them.
	/// </summary>
	private bool IsDisableClick(){
		return (m_State!=eState.eMain);
	}

	/// <summary>
	/// Only the destruct-effect wait and the build-in-progress states react to a tap on the
	/// background barrier; in every other state the tap is ignored.
	/// </summary>
	private void OnClickBGBarrier(){
		switch(m_State){
		case eState.eWaitBuildingDestructEffect:
			onReleaseeWaitBuildingDestructEffect();
			break;
		case eState.eStartBuildBuilding:
			onReleaseBuildBuilding();
			break;
		}
	}



	/// <summary>
	/// Swaps the building menu for the rotation window, sets the rotation list up with the held
	/// building and the chosen answer, then plays the entry tween.
	/// </summary>
	private void fadeInBuildingRotationWindow(CastleBuildingMenuController.eAnswor eAnswer){
		
		m_BuildingMenu.gameObject.SetActive(false);
		m_BuildingRotationWindow.SetActive(true);
		
		m_BuildingRotationList.Setup(getBuildingObject(), eAnswer); 
		PlayTween(m_BuildingRotationWindow, true, TWEEN_BUILDING_ROTATION_IN);
		
	}
	
	private void fadeOutBuildingRotationWindow(){
		
		m_BuildingRotationWindow.SetActive(false);
		
	}

	private void enableDecideBuildingRotationWindow(){
		// Decide is enabled against the currently registered grid list, so the rotation list
		// checks the same entries the build will use.
		m_BuildingRotationList.EnableDecide(m_BuildingObjectList.GetRegisterGridList());
		
	}

	private void disableDecideBuildingRotationWindow(){
		m_BuildingRotationList.DisableDecide();
	}

	/// <summary>
	/// Confirms a move of the held building. It places the building with no build time, marks its
	/// cells filled again and returns to the state saved on m_StateStack. The pop needs a matching
	/// earlier push.
	/// </summary>
	private void buildMoveDecide(){
		
		getBuildingObject().EndMove(true);
		
		getBuildingObject().StartBuilding(false);
		getBuildingObject().BuildImmediate(false, false, false);
		m_BuildingObjectManager.ChangeGridFilledArray(getBuildingObject(), true);
		
		eState back = m_StateStack.Pop();
		// A return to the main view fades all buttons; any other state gets the A_03 view sprite
		// and shows the parameter panel instead.
		if(back == eState.eMain){
			FadeAllButton(false);
			m_SpriteView.spriteName = "UI_main_button_A_02";
		}
		else{
			m_SpriteView.spriteName = "UI_main_button_A_03";
			
			FadeParam(true);
		}
		FadeMainViewButton(false);
		m_NextState = back;
		
		State = eState.eWaitTween;
		
		m_BuildingMenu.Hide();
		m_BuildingRotationWindow.gameObject.SetActive(false);
		
		clearBuildingList();
		
		m_GridManager.HideLine();
		
		
		CastleStorehouse.Instance.Disp();
		
		// Idle buildings start their animation again once the move is confirmed.
		BuildingObject[] buildingArray = m_BuildingObjectManager.GetObjectArray();
		
		for(int i=0;i<buildingArray.Length;i++){
			if(buildingArray[i].GetState() == BuildingObject.eState.eIdle){
				
				buildingArray[i].BeginAnimation();
				
			}
		}
	}

	/// <summary>
	/// Cancels a move. The building goes back to its old grid position, chip states are restored on
	/// this building and on all buildings, the building menu comes back in eEditBuilding, and the
	/// old cells are marked filled again.
	/// </summary>
	private void buildMoveCancel(){
		
		getBuildingObject().EndMove(true);
		getBuildingObject().RevertGridPos();
		
		getBuildingObject().RevertChipState();
		BuildingObject.AllRevertChipState();
		
		m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
		m_BuildingRotationWindow.gameObject.SetActive(false);
		
		State = eState.eEditBuilding;
		
		m_BuildingObjectManager.ChangeGridFilledArray(getBuildingObject(), true);
		
		m_GridManager.HideLine();
		
	}
	
	private void setBuildRyo(bool bBuildRyo){
		m_bBuildRyo = bBuildRyo;
	}

	private void setBuildEndState(eState state){
		m_eBuildEndState = state;
	}
	
	private bool checkBuildSkip(){
		// The build coroutine reads this flag before and during its loop, so setting it while the
		// build runs makes the remaining entries finish at once.
		return m_bSkipBuild;
	}

	/// <summary>
	/// Only records whether to pay with ryo and enters eStartBuildBegin; cost and placement checks
	/// happen later in startBuildBegin.
	/// </summary>
	private void StartBuilding(bool bBuildRyo){

		setBuildRyo(bBuildRyo);
		State = eState.eStartBuildBegin;
	}
	
	/// <summary>
	/// Places the held building in a single step and, for ordinary paid builds, prepares a fresh
	/// copy of the same building next to it. Cooperative facilities, castle replacement and
	/// buildings taken from storage leave through their own branches instead.
	/// </summary>
	private void StartBuildingSimple(bool bBuildRyo){

		BuildingParam.Element element = BuildingParam.Get(getBuildingObject().GetID());
		
		int zeni = getBuildingCost();

		/* - 商店じゃない場合　&& 使用確認 && ゼニ < コスト ( ゼニないの証) */
		if(!m_bBuildingStore && bBuildRyo && zeni > UserDataManager.Instance.GetPlayerDataManager().zeni)
		{
			ConfirmWindow.Instance.SetSubTitle("両不足");
			ConfirmWindow.Instance.SetText("両が足りません。\n宝玉を使って建築しますか？");
			ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
			ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
			ConfirmWindow.Instance.Open();

			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);

			#region
			m_BGBarrier.EnableCollider();
			// The current state is pushed so the short-ryo handling can return to it.
			m_StateStack.Push(m_State);
			State = eState.eWaitErrorBuildingShortRyo;
			dispBuildingMenu();
			
			return;
			#endregion
		}
		if(!IsPuttable(getBuildingObject())){
			
			return;
		}


		// When a next castle is waiting, the current castle's m_DestroyCost is refunded and that
		// castle is destroyed at once before the new building starts.
		if(m_BuildingObjectManager.GetNextCastleObject() != null){
			
			BuildingParam.Element element2 = BuildingParam.Get(m_BuildingObjectManager.GetCastleObject().GetID());
			UserDataManager.Instance.GetPlayerDataManager().AddZeni(element2.m_DestroyCost);
						
			m_BuildingObjectManager.GetCastleObject().StartDestruct();
			m_BuildingObjectManager.GetCastleObject().gameObject.SetActive(true);
			m_BuildingObjectManager.GetCastleObject().DestructImmediate();
			
		}
		startBuildingList(bBuildRyo);

		SoundManager.Instance.PlaySe(3 ,1 ,1);
		
		//建設開始時にツカウ（backと整合性とるために建設中にうくことにした..処理重い、まぁ自動建設は稀なので）
		if(!m_bBuildingStore){
		// 商店じゃない場合
			if(bBuildRyo){
				// The charge comes after any castle refund. With 1000 zeni, a refund of 200 and a
				// cost of 800, the balance ends at 400. Houju builds (bBuildRyo false) and store
				// placements pay nothing here.
				UserDataManager.Instance.GetPlayerDataManager().zeni -= zeni;
			}
		}
		
		
		m_EstateDisp.UpdateDisp();
	
		//提携施設建造処理
		if(!m_bBuildingStore && element.m_Cooperation != 0){
			
			//待機中は客友とバーリヤ
			m_UIBarrier.SetActive(true);
			

			/* 提携申請より先に申請済みかどうかの判定 */
			if(m_CooprateFriend.state == 3){	//申請済み(3)
				clearBuildingList();

				closeBuildingMenu();

				KickCoopBuildingBuild();
				
				LoadingIndicater.Instance.Activate(true);
				
				State = eState.eWaitCoopBuildingBuild;

			}
			//申請していない
			else if(m_CooprateFriend.state == 4 || m_CooprateFriend.state == 0){
				
				clearBuildingList();
				
				closeBuildingMenu();

				// During the tutorial this branch does not change the state.
				if(TutorialMainManager.Instance!=null){
					//チュートリアル中はこの画面だけスキップ
				}
				else{
					
				m_FriendApplicationWindow.UpdateData(m_CooprateFriend);
				m_FriendApplicationWindow.Open();
				State = eState.eFriendApplication;
				}
			}
			//申請中は通行止めで
			else{
				m_FriendApplicationWindow.Close();
				
				m_UIBarrier.SetActive(false);
				
				/* 申請中に待機状態に入るのでMAPに戻して開始 */
				State = eState.eWaitTween;
				m_NextState = eState.eMain;
				FadeAllButton(false);
				FadeMainViewButton(false);
				m_SpriteView.spriteName = "UI_main_button_A_02";

				
				clearBuildingList();
				
				closeBuildingMenu();
			}

			m_GridManager.HideLine();
			
			return;
			
		}
		else if(!m_bBuildingStore && m_BuildingObjectManager.GetNextCastleObject() != null){
			
			// Replacing the castle promotes the waiting castle to current and clears the waiting
			// slot, so later calls see no pending replacement.
			m_BuildingObjectManager.SetCastleObject(m_BuildingObjectManager.GetNextCastleObject());
			m_BuildingObjectManager.SetNextCastleObject(null);
			
			m_PlayerInfo.UpdateDisp(m_BuildingObjectManager.GetCastleObject().GetID());
			
			clearBuildingList();
			
			closeBuildingMenu();

			/* 申請中に待機状態に入るのでMAPに戻して開始 */
			State = eState.eWaitTween;
			m_NextState = eState.eMain;
			FadeAllButton(false);
			FadeMainViewButton(false);
			
			m_SpriteView.spriteName = "UI_main_button_A_02";

			m_GridManager.HideLine();
			return;
		}

		else if (m_bBuildingStore) {
			// A stored building is completed at once, its storage entry is deleted, and
			// m_bBuildingStore is reset so the next placement is paid again.
			getBuildingObject().BuildImmediate(false,true, true);
			UserDataManager.Instance.GetBuildingStoreManager().Delete(m_List.GetSelectedBuildingStorageData());
			m_bBuildingStore = false;
			clearBuildingList();
			closeBuildingMenu();
			State = eState.eWaitTween;
			m_NextState = eState.eMain;
			FadeAllButton(false);
			FadeMainViewButton(false);
			
			m_SpriteView.spriteName = "UI_main_button_A_02";

			m_GridManager.HideLine();
			return;
		}

		// Continuous placement: the position just built on is kept, and the held building is
		// replaced by a new object of m_SelectedBuildObjectID.
		Vector2 prevPos = getBuildingObject().GetGridPos();
		clearBuildingList();
		
		addBuildingList(m_BuildingObjectBuilder.CreateObject((int)m_SelectedBuildObjectID).GetComponent<BuildingObject>());
		
		if (m_BuildingMenu.gameObject.activeSelf){
		}
		//建物選択状態から建造を選択していた場合、建物情報を引き渡す
		else if(m_BuildingRotationWindow.activeSelf){
			m_BuildingRotationList.Setup( getBuildingObject(), CastleBuildingMenuController.eAnswor.eBuildRyo);
			m_BuildingRotationList.SetUseHouju(m_BuildingMenu.IsUseHouju());
			m_BuildingRotationList.EnableDecide(m_BuildingObjectList.GetRegisterGridList());
		}
		dispBuildingMenu();
		
		// A rotation chosen earlier carries over to the copy.
		if(m_bBuildingRotate){
			getBuildingObject().Rotate();
		}
		
		// newPos holds the new building's size, not a position.
		Vector2 newPos = getBuildingObject().GetSize();
		// The step between the last two placements chooses the direction. For example, a latest
		// position of (4, 4), a previous position of (6, 4) and a size of (2, 2) give a step of
		// (2, 0), so the direction is eLT. A latest position of Vector2.zero means no step is
		// measured.
		if(m_LatestBuildPos != Vector2.zero){
			
			Vector2 bubtsu = prevPos - m_LatestBuildPos;
			
			if(bubtsu.y < 0.5f){
				if(bubtsu.x == newPos.x){
					m_BuildingDirection = eBuildingDirection.eLT;
				}
				else if(bubtsu.x == -(newPos.x)){
					m_BuildingDirection = eBuildingDirection.eRB;
				}
			}
			if(bubtsu.x < 0.5f){
				if(bubtsu.y == newPos.y){
					m_BuildingDirection = eBuildingDirection.eRT;
				}
				else if(bubtsu.y == -(newPos.y)){
					m_BuildingDirection = eBuildingDirection.eLB;
				}
			}
		}
		m_LatestBuildPos = prevPos;
		
		Vector2 buildPos = Vector2.zero;
		// The inferred direction is tried first.
		buildPos = MoveBuildPos(prevPos, newPos, m_BuildingDirection);
		if(IsPuttable(buildPos, getBuildingObject().GetSize(), getBuildingObject().GetDirection())){
			getBuildingObject().SetGridPos(buildPos);
			getBuildingObject().StartMove(false);
			return;
		}
		
		// Directions 0 to 3 are then tried in order, and the first that fits becomes the new
		// m_BuildingDirection.
		for(int i = 0; i < 4; i++){
			buildPos = MoveBuildPos(prevPos, newPos, (eBuildingDirection)i);
			if(IsPuttable(buildPos, getBuildingObject().GetSize(), getBuildingObject().GetDirection())){
				getBuildingObject().SetGridPos(buildPos);
				m_BuildingDirection = (eBuildingDirection)i;
				getBuildingObject().StartMove(false);
				return;
			}
		}
		
		// When no side fits, the copy stays on the cell just built, the direction becomes eInvalid
		// and both build buttons are disabled so it cannot be confirmed there.
		getBuildingObject().SetGridPos(prevPos);
		getBuildingObject().StartMove(false);
		m_BuildingDirection = eBuildingDirection.eInvalid;
		m_BuildingMenu.DisableButton(CastleBuildingMenuController.eAnswor.eBuildHouju);
		m_BuildingMenu.DisableButton(CastleBuildingMenuController.eAnswor.eBuildRyo);
	}
	
	/// <summary>
	/// Resets the skip flag, touch flag, selection flag and build counter, caches the building
	/// parameters in buildElement, and runs the same short-ryo check as StartBuildingSimple, except
	/// that it hides the menu instead of showing it again.
	/// </summary>
	private void startBuildBegin(){
		m_bSkipBuild = false;
		
		m_bTouchEnable = true;
		m_bSelectBuildEnd = false;
		m_iBuildCount = 0;
		
		BuildingParam.Element element = BuildingParam.Get(getBuildingObject().GetID());
		
		//状態保存
		buildElement = element;
		
		int zeni = getBuildingCost();
		
		
		if(!m_bBuildingStore && m_bBuildRyo && zeni > UserDataManager.Instance.GetPlayerDataManager().zeni){
			ConfirmWindow.Instance.SetSubTitle("両不足");
			ConfirmWindow.Instance.SetText("両が足りません。\n宝玉を使って建築しますか？");
			ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
			ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
			ConfirmWindow.Instance.Open();

			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);

			#region
			m_BGBarrier.EnableCollider();
			m_StateStack.Push(m_State);
			State = eState.eWaitErrorBuildingShortRyo;
			m_BuildingMenu.Hide();
			
			return;
			#endregion
		}
		if(!IsPuttable(getBuildingObject())){
			return;
		}
		State = eState.eStartBuildBuilding;
		// The coroutine is started by name, so StopCoroutine with the same string can stop it.
		StartCoroutine("startBuildBuilding");
		
	}
	
	/// <summary>
	/// Spreads the build over frames, since each yield return 0 waits one frame. Without a skip,
	/// three registered entries take three frames in the loop, with m_iBuildCount counting them. A
	/// skip found before or during the loop hands the remaining entries to registGridBuild and ends
	/// the coroutine.
	/// </summary>
	private System.Collections.IEnumerator startBuildBuilding(){

		updateBuildBefore();

		yield return 0;
		
		buildEndList.Clear();
		yield return 0;

		if(checkBuildSkip()){
			selectBuild(true);
			registGridBuild();
			updateBuildDisp();
			updateBuildAfter();
			
			yield break;
		}
		selectBuild(false);
		yield return 0;

		// The registered list is read only after selectBuild(false) has run.
		List<BuildingObjectList.RegistBuilding> RegistGridList = m_BuildingObjectList.GetRegisterGridList();
		
		for(int i=0;i<RegistGridList.Count;i++){
			
			if(checkBuildSkip()){
				
				registGridBuild();
				updateBuildDisp();
				updateBuildAfter();
				
				yield break;
			}		
			
			startBuild(RegistGridList[i].m_BuildingObject, false);
			m_iBuildCount++;
			
				yield return 0;
		}
		yield return 0;
		updateBuildDisp();
		
			yield return 0;
		updateBuildAfter();
		yield return 0;
	}
	
	/// <summary>
	/// Does the whole build chain in one call and then ends the build. Afterwards it either moves
	/// the tutorial on and goes back to position selection, or finishes a player exchange,
	/// depending on the state startBuildEnd left.
	/// </summary>
	private void buildSkip(){
		updateBuildBefore();
		
		selectBuild(true);
		
		registGridBuild();
		
		updateBuildDisp();
		
		updateBuildAfter();
		
		startBuildEnd();
		
		if(m_State == eState.eBuildPosSelectEnd){
			
			// Outside the tutorial, TutorialMainManager.Instance is null and only the state change
			// follows.
			if(TutorialMainManager.Instance!=null){
				if(TutorialMainManager.Instance.GetState()==TutorialMainManager.eState.eMakeJointly_07_TouchDecision){
					//農場スキップ時飛ばす操作がだぶるので
					TutorialMainManager.Instance.SkipNextState();
				}
				else{
					TutorialMainManager.Instance.gotoNextState();
				}
			}
			
			
			State = eState.eBuildPosSelect;
		}
		else if(m_State == eState.eWaitPlayerExchangeBuildEnd){
			waitPlayerExchangeBuildEnd();
		}
	}
	
	/// <summary>
	/// Shows the loading indicator and, when a next castle is waiting, refunds the current castle's
	/// m_DestroyCost and destroys that castle at once, as StartBuildingSimple does.
	/// </summary>
	private void updateBuildBefore(){
		LoadingIndicater.Instance.Activate(true);
		
		
		int zeni = getBuildingCost();
		
		if(m_BuildingObjectManager.GetNextCastleObject() != null){
			
			BuildingParam.Element element2 = BuildingParam.Get(m_BuildingObjectManager.GetCastleObject().GetID());
			UserDataManager.Instance.GetPlayerDataManager().AddZeni(element2.m_DestroyCost);
			
			m_BuildingObjectManager.GetCastleObject().StartDestruct();
			m_BuildingObjectManager.GetCastleObject().gameObject.SetActive(true);
			m_BuildingObjectManager.GetCastleObject().DestructImmediate();
			
		}
	}

}
