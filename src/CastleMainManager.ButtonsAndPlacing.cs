/*
 * Handles the castle main screen's button callbacks, its badge numbers and the first placement of
 * a newly created building. Most click handlers first refuse input while a tween, a scroll or a
 * map view is active. They then open the shared list panel through OpenList and m_List.Setup,
 * start a pending tutorial from saved progress, or set State and m_NextState so the state machine
 * elsewhere in the class carries out the transition. UpdateBadge pulls counts from several data
 * managers into the badge widgets. CreateBuildingObject and SeachEnptyArea choose the starting
 * grid cell for a building being placed, and OnPressBG records how a background press relates to
 * that building.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class CastleMainManager : MonoBehaviour {
	
	/// <summary>
	/// Recomputes every badge from the current data each time it runs, so calling it again after
	/// data changes simply overwrites the previous numbers.
	/// </summary>
	void UpdateBadge() {
		int count = UserDataManager.Instance.GetMissionManager().GetListedMissionNum();
		m_BadgeQuest.SetNum(count);

		count = GlobalData.GetInstance().presentList.Count;
		m_BadgePresent.SetNum(count);
		
		// The friend badge adds three sources: incoming proposals from players not marked as old
		// friends, outgoing proposals, and unread mail as mailCount minus mailReadNum. For
		// example, 2 new proposals, 1 outgoing proposal and 5 mails with 3 read give 2 + 1 + 2 =
		// 5.
		System.Collections.Generic.List<RDHTypes.Friendship> friend_list = GlobalData.GetInstance().friendList;
		count = 0;
		foreach(RDHTypes.Friendship data in friend_list) {
			if (data.state == (int)GameServer.eFriendState.Proposed) {
				if (!UserDataManager.Instance.GetPlayerDataManager().
					IsOldFriend(data.playerId)) {
					count++;
				}
			}
		}

		foreach(RDHTypes.Friendship data in friend_list) {
			if (data.state == (int)GameServer.eFriendState.Proposing) {
				count++;
			}
		}
		
		count += GlobalData.GetInstance().playerLogin.mailCount - GlobalData.GetInstance().mailReadNum;
		m_BadgeFriend.SetNum(count);
		
		count = 0;
		count += UserDataManager.Instance.GetBuildingLockManager().
			GetNewBuildingNumByItem(BuildingParam.eBuildingItem.eMeal);
		count += UserDataManager.Instance.GetBuildingLockManager().
			GetNewBuildingNumByItem(BuildingParam.eBuildingItem.eCommerce);
		count += UserDataManager.Instance.GetBuildingLockManager().
			GetNewBuildingNumByItem(BuildingParam.eBuildingItem.eDecoration);
		// Castle-category buildings count toward the shop badge only after the castle menu inside
		// the shop has been opened.
		if (UserDataManager.Instance.GetBuildingLockManager().IsShopCastleMenuOpened()) {
			count += UserDataManager.Instance.GetBuildingLockManager().
				GetNewBuildingNumByItem(BuildingParam.eBuildingItem.eCastle);
		}
		count += UserDataManager.Instance.GetBGManager().GetNewBGNum();
		count += UserDataManager.Instance.GetBGManager().GetNewEffectNum();
		m_BadgeShop.SetNum(count);

		count = UserDataManager.Instance.GetCardManager().GetNewCardNum();
		m_BadgeBattle.SetNum(count);

		// 配下城の数
		count = 0;
		// The castle count n is read once before the loop, and only castles with bNewCastle set
		// are counted.
		for (int i = 0, n = UserDataManager.Instance.GetCastleDataManagerCount();
			i < n; i++)
		{
			if (!UserDataManager.Instance.GetCastleDataManager(i).bNewCastle) continue;
			count++;
		}
		m_BadgeCastle.SetNum(count);
		
		// エリア
		LocationSaveManager location_man = UserDataManager.Instance.GetLocationManager();
		// The new-area list is refreshed before it is counted, and the speciality badge shows new
		// specialities plus new areas.
		location_man.UpdateNewAreaList();
		count = location_man.GetNewSpecialityNum() + location_man.GetNewAreaNum();
		m_BadgeSpeciality.SetNum(count);
	}
	
	// コールバック
	// バトルボタン(UIボタン)から呼ばれる
	void OnClickBattleButton() {
		// Clicks are ignored during tweens, scroll transitions and map views, so a second
		// transition cannot start on top of one already running.
		if (m_State == eState.eWaitTween ||
			m_State == eState.eWaitBlackBoardFadeOutForScrollDirection ||
			m_State == eState.eWaitScrollDirection ||
			m_State == eState.eMapView ||
			m_State == eState.eFriendMapView)
			return;
		// A running tutorial only advances. A pending next chapter restarts the tutorial instead
		// of opening the list. Only with neither does the battle list open.
		if (TutorialMainManager.Instance != null) {
			TutorialMainManager.Instance.gotoNextState();
		}
		else if(TutorialMainManager.IsStartNextChapter())
		{
			TutorialMainManager.RestartTutorial();
			// The saved tutorialState is assigned before Setup and StartProc are called, so the
			// restarted tutorial starts from that stored state.
			TutorialMainManager.Instance.startState = 
				(TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().
				tutorialState;
			TutorialMainManager.Instance.Setup();
			TutorialMainManager.Instance.gameObject.SetActive(true);
			clsNguiRenderSupport.DispOn(TutorialMainManager.Instance.gameObject);
			TutorialMainManager.Instance.StartProc();
			
			// チュートリアル中の表示を適用
			Instance.AfterSetup_InTutorial();
		}
		else {
			OpenList();
			m_List.Setup(CastleListManager.eState.eBattleTop);
			GlobalData.GetInstance().InitSPBushoList();
		}
	}

	void OnClickShopButton() {
		if (m_State == eState.eWaitTween ||
			m_State == eState.eWaitBlackBoardFadeOutForScrollDirection ||
			m_State == eState.eWaitScrollDirection ||
			m_State == eState.eMapView ||
			m_State == eState.eFriendMapView)
			return;
		// The shop list opens whether or not a tutorial is running, and an active tutorial then
		// advances one step.
		OpenList();
		m_List.Setup(CastleListManager.eState.eShopTop);
		if(TutorialMainManager.Instance != null)
		{
			TutorialMainManager.Instance.gotoNextState();
		}
	}
	
	void OnClickLeftMenuButton(GameObject go) {
		if (m_State == eState.eWaitTween ||
			m_State == eState.eWaitBlackBoardFadeOutForScrollDirection ||
			m_State == eState.eWaitScrollDirection ||
			m_State == eState.eMapView ||
			m_State == eState.eFriendMapView)
			return;
		// Cases are matched against the clicked GameObject's name, so renaming a button in the
		// scene silently sends it to the default case.
		switch(go.name) {
			case "ButtonRanking": {
				OpenList();
				m_List.Setup(CastleListManager.eState.eRankingTop);
				return;
			}
			case "ButtonFriend": {
				OpenList();
				m_List.Setup(CastleListManager.eState.eFriendTop);
				if(TutorialMainManager.Instance != null)
				{
					TutorialMainManager.Instance.gotoNextState();
				}
				return;
			}
			case "ButtonOther": {
				OpenList();
				m_List.Setup(CastleListManager.eState.eOtherTop);
				return;
			}
			// This case returns before the common tween path, so it neither fades the side buttons
			// nor enables the background barrier.
			case "BalloonBattle": {
				m_GridManager.GetBGManager().StopEffect();	// エフェクトを止める
				m_MoveState = 37;
				// 城選択画面は負荷が高く操作不能に見えるのでフェードを入れる
				LoadAnimManager.Instance.FadeIn();
				return;
			}
			// An unmatched name fades out both button columns and falls through to the shared
			// tween wait below.
			default: {
				FadeLeftMainButton(true);
				FadeRightMainButton(true);
				break;
			}
		}
		// The background collider stays enabled during the tween so touches on the map are blocked
		// until the tween state finishes.
		State = eState.eWaitTween;
		m_BGBarrier.EnableCollider();
	}
	
	void OnClickRightMenuButton(GameObject go) {
		if (m_State == eState.eWaitTween ||
			m_State == eState.eWaitBlackBoardFadeOutForScrollDirection ||
			m_State == eState.eWaitScrollDirection ||
			m_State == eState.eMapView ||
			m_State == eState.eFriendMapView)
			return;
		// Cases that return handle everything themselves. ButtonGPS and unmatched names break out
		// of the switch and end in the shared eWaitTween step.
		switch(go.name) {
			case "ButtonGPS": {
				// if(開始GPSチュートリアルだったら)
				if(TutorialMainManager.IsStartGPSTutorial())
				{
					TutorialMainManager.RestartTutorial();
					// 開始状態を(UserDataから貰ってくる)に変更
					TutorialMainManager.Instance.startState = 
						(TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().
						gpsTutorialState;
					TutorialMainManager.Instance.Setup();
					TutorialMainManager.Instance.gameObject.SetActive(true);
					clsNguiRenderSupport.DispOn(
						TutorialMainManager.Instance.gameObject);
					// チュートリアルスタート
					TutorialMainManager.Instance.StartProc();
					
					// チュートリアル中の表示を適用
					Instance.AfterSetup_InTutorial();
					return;
				}
				// The GPS path does not fade the buttons. It sets eLocation as the destination,
				// hides the battle balloon, shows the location view and black board, then waits in
				// eWaitTween.
				m_NextState = eState.eLocation;
				SetBalloonBattleActive (false);
				m_LocationManager.Disp();
				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				break;
			}
			// The quest balloon and the quest button share one handler.
			case "BalloonQuest":
			case "ButtonQuest" : {
				OpenList();
				m_List.Setup(CastleListManager.eState.eQuestTop);
				if(TutorialMainManager.Instance != null)
				{
					TutorialMainManager.Instance.gotoNextState();
				}
				GlobalData.GetInstance().InitSPBushoList();
				return;
			}
			case "ButtonPresent": {
				OpenList();
				m_List.Setup(CastleListManager.eState.ePresentTop);
				return;
			}
			case "ButtonStore": {
				// if(開始倉庫チュートリアルだったら)
				if(TutorialMainManager.IsStartWarehouseTutorial())
				{
					TutorialMainManager.RestartTutorial();
					// 開始状態を(UserDataから貰ってくる)に変更
					TutorialMainManager.Instance.startState = 
						(TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().
						warehouseTutorialState;
					TutorialMainManager.Instance.Setup();
					TutorialMainManager.Instance.gameObject.SetActive(true);
					clsNguiRenderSupport.DispOn(
						TutorialMainManager.Instance.gameObject);
					// チュートリアルスタート
					TutorialMainManager.Instance.StartProc();
				}
				else
				{
					// 倉庫に入っている数が0 => ウィンドウ表示
					if (UserDataManager.Instance.GetBuildingStoreManager().GetDataCount() <= 0) {
						ErrorWindow.Instance.SetText("倉庫に建物が入っていません。");
						ErrorWindow.Instance.Open();
						CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
						m_UIBarrier.SetActive(true);
						// The current state is pushed before switching to eWaitErrorWindow, so the
						// state that was active under the error window is kept on the stack.
						m_StateStack.Push(m_State);
						State = eState.eWaitErrorWindow;
						return;
					}
					OpenList();
					m_List.Setup(CastleListManager.eState.eBuildingStore);
				}
				return;
			}
			case "ButtonSpeciality": {
				// 名産画面に移行
				LoadAnimManager.Instance.FadeIn();
				// The speciality screen is reached in two steps: first wait for the load
				// animation, then move to eOtherScene.
				m_NextState = CastleMainManager.eState.eOtherScene;
				State = CastleMainManager.eState.eWaitSpecialityLoadAnim;
				return;
			}
			default: {
				FadeLeftMainButton(true);
				FadeRightMainButton(true);
				break;
			}
		}
		State = eState.eWaitTween;
		m_BGBarrier.EnableCollider();
	}
	
	/// <summary>
	/// Works only from eMain. The stack is cleared and then holds exactly that one state when the
	/// shop flow begins.
	/// </summary>
	void OnClickRyouButton() {
		if (m_State != eState.eMain) {
			return;
		}
		m_StateStack.Clear();
		m_StateStack.Push(m_State);

		OpenRyoShop(true);
	}
	/// <summary>
	/// Goes straight to the shop list when no confirmation is requested or the saved system data
	/// marks the user as adult. For example, a call with true while adult is false opens the
	/// confirmation window instead and raises the UI barrier.
	/// </summary>
	private void OpenRyoShop(bool bAdultConfirm)
	{
		if (!bAdultConfirm
		|| LocalSaveDataManager.Instance.GetSystemData().adult) {
			CommonChargeMenu.Instance.KickShopGetList();
			State = CastleMainManager.eState.eWaitShopGetList;
		}
		else {
			ChargeConfirmWindow.Instance.Open();
			State = CastleMainManager.eState.eWaitConfirmAdult;

			m_UIBarrier.SetActive(true);
		}
	}

	/// <summary>
	/// The map toggle is allowed even from map view, since closing the map is one of its jobs.
	/// States not handled by the switch return without changing State.
	/// </summary>
	void OnClickViewButton() {
		if (m_State == eState.eWaitTween ||
			m_State == eState.eWaitBlackBoardFadeOutForScrollDirection ||
			m_State == eState.eWaitScrollDirection)
			return;
		switch(m_State) {
			case eState.eMain : {
				// 地図を表示
				if (!SystemDataManager.Instance.hideTerop && m_bDispTerop == true) {
					FadeBottomMainButton(true);
					m_bDispTerop = false;
					m_NextState = eState.eMain;
				}
				else {
					// The placement cursor is destroyed before entering map view, so
					// CreateBuildingObject afterwards falls back to the screen-centre search.
					if (m_Cursol != null) {
						Destroy(m_Cursol.gameObject);
						m_Cursol = null;
					}
					m_NextState = eState.eMapView;
					FadeAllButton(true);
					FadeHeader(true);
					FadeParam(true);
					m_SpriteView.spriteName = "UI_main_home_01";
				}
				break;
			}
			case eState.eMapView : {
				// 地図を閉じる
				m_NextState = eState.eMain;
				m_bDispTerop = true;
				FadeAllButton(false);
				FadeHeader(false);
				FadeParam(false);
				m_SpriteView.spriteName = "UI_main_home_00";
				break;
			}
			case eState.eFriendMain : {
				// 地図を表示
				m_NextState = eState.eFriendMapView;
				FadeLeftFriendButton(true);
				FadeRightFriendButton(true);
				FadeFriendApplyButton(true);
				FadeFriendChangeButton(true);
				FadeBottomFriendButton(true);
				FadeHeader(true);
				m_SpriteViewFriend.spriteName = "UI_main_home_01";
				break;
			}
			case eState.eFriendMapView : {
				// 地図を閉じる
				m_NextState = eState.eFriendMain;
				FadeLeftFriendButton(false);
				FadeFriendChangeButton(false);
				FadeFriendApplyButton(false);
				FadeRightFriendButton(false);
				FadeBottomFriendButton(false);
				FadeHeader(false);
				m_SpriteViewFriend.spriteName = "UI_main_home_00";
				break;
			}
			default: {
				return;
			}
		}
		// Each handled case leaves m_NextState as the destination, which the eWaitTween state
		// moves to.
		State = eState.eWaitTween;
	}
	
	void OnClickSearchButton(GameObject go) {
		// When the search tutorial is due, it starts instead of the search battle check, and the
		// SP busho list is not reset.
		if(IsDisableClick())
		{
			return;
		}
		Debug.Log("OnClickSearchButton");
		
		if(!IsStartSearchTutorial())
		{		
			GlobalData.GetInstance().InitSPBushoList();
			State = eState.eOnClickCheckSearchBattle;
		}
	}
	/// <summary>
	/// Checks for the search tutorial and also starts it, returning true only when it has been
	/// started.
	/// </summary>
	private bool IsStartSearchTutorial()
	{
		bool isStart = false;
		if(TutorialMainManager.IsStartSearchTutorial())
		{
			isStart = true;
			TutorialMainManager.RestartTutorial();
			// 開始状態を(UserDataから貰ってくる)に変更
			TutorialMainManager.Instance.startState = 
				(TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().
				searchTutorialState;
			TutorialMainManager.Instance.Setup();
			TutorialMainManager.Instance.gameObject.SetActive(true);
			clsNguiRenderSupport.DispOn(
				TutorialMainManager.Instance.gameObject);
			// チュートリアルスタート
			TutorialMainManager.Instance.StartProc();
			return isStart;
		}		
		return isStart;
	}
	void OnClickHeaderButton(GameObject go) {
		// The final condition lets the header buttons act only in eMain.
		if (m_State == eState.eWaitTween ||
			m_State == eState.eWaitBlackBoardFadeOutForScrollDirection ||
			m_State == eState.eWaitScrollDirection ||
			m_State == eState.eMapView ||
			m_State == eState.eFriendMapView ||
			m_State != eState.eMain)
			return;
		
		switch(go.name)
		{
		case "ButtonLord":
		{
			// 君主画面に移行
			m_NextState = eState.eOtherScene;
			LoadAnimManager.Instance.FadeIn();
			State = eState.eWaitLordSelectLoadAnim;
			if(TutorialMainManager.Instance != null)
			{
				TutorialMainManager.Instance.gotoNextState();
			}
			break;
		}
		case "ButtonCastle":
		{
			// 城画面に移行
			m_NextState = eState.eOtherScene;
			LoadAnimManager.Instance.FadeIn();
			State = eState.eWaitCastleSelectLoadAnim;
			break;
		}
		}
		
		// Runs for every header click that passes the guard, including names that match no case.
		ForceEndTween(m_WarningObject, 70);
	}
	
	/// <summary>
	/// Adds the created object to the building list and then works on the object returned by
	/// getBuildingObject. Its start cell comes from the cursor when one exists; otherwise it is the
	/// nearest free cell around the screen centre, searched up to 100 cells away.
	/// </summary>
	private void CreateBuildingObject () {
		addBuildingList(m_BuildingObjectBuilder.CreateObject((int)m_SelectedBuildObjectID).GetComponent<BuildingObject>());
		Vector2	newPos = new Vector2(0.0f,0.0f);
		getBuildingObject().SetSpriteDepth(FORGROUND_DRAG_BUILDING_DEPTH);		// ドラッグ要素中のオブジェクトは深度を最大に
		BuildingObject.AllBufChipState();// ?³がかかっていたらサイズが変わっている
		if (m_Cursol == null) {
			Vector2 pos = new Vector2 (Screen.width, Screen.height) * 0.5f;
			pos = m_GridManager.ScreenPosToGridPos(pos);
			newPos	= SeachEnptyArea (pos, 100);
		}
		else {
			newPos = m_Cursol.GetGridPos();
			Destroy(m_Cursol.gameObject);
			m_Cursol = null;
		}
		getBuildingObject().SetGridPos(newPos);
		BuildingParam.Element	retParam	= BuildingParam.Get( getBuildingObject().GetID() );
		// Rotatable buildings open the rotation window with an answer chosen from store placement,
		// Houju payment or Ryo payment. Other buildings open the building menu directly.
		if (retParam.m_bRotate) {
			if(m_bBuildingStore){
				fadeInBuildingRotationWindow(CastleBuildingMenuController.eAnswor.eOK);
			}else {
				if (m_BuildingMenu.IsUseHouju()) 
					fadeInBuildingRotationWindow(CastleBuildingMenuController.eAnswor.eBuildHouju);
				else 
					fadeInBuildingRotationWindow(CastleBuildingMenuController.eAnswor.eBuildRyo);
			}
		}
		else {
			m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
		}
		// 万が一、初期位置がおかしかったらボタンを無効にするか
		if (!m_BuildingObjectManager.IsPuttable((GridableObject)getBuildingObject())) {
			m_BuildingMenu.DisableButton(CastleBuildingMenuController.eAnswor.eBuildHouju);
			m_BuildingMenu.DisableButton(CastleBuildingMenuController.eAnswor.eBuildRyo);
		}
		m_bBuildSelectEnable = true;

		m_BGBarrier.DisableCollider();
		getBuildingObject().StartMove(false);

		// Re-applies the remembered rotation after movement has started.
		if (m_bBuildingRotate) {
			getBuildingObject().Rotate();
		}
	}

	/// <summary>
	/// Searches outward from origin, with x running from 0 to area and y from 0 to x. Each pair
	/// tests eight mirrored offsets, and the first in-bounds, unoccupied cell for the current
	/// building's size facing eLB is returned. If none is found, origin is returned unchanged.
	/// Example: with x = 1 and y = 0 from (10,10), it tests (11,10), (9,10), (10,11) and (10,9),
	/// each twice. With area 100, up to 5151 × 8 = 41208 checks can run.
	/// </summary>
	private Vector2 SeachEnptyArea(Vector2 origin, int area) {
		Vector2	serchPos	= Vector2.zero;
		Vector2 addpos		= Vector2.zero;
		int		x;
		int		y;
		for(x=0;x<=area;x++) {
			for (y=0;y<=x;y++){
				addpos.x	= x;
				addpos.y	= y * -1;
				serchPos	= origin + addpos;
				if (IsPuttable(serchPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB))
					return serchPos;
				serchPos	= origin - addpos;
				if (IsPuttable(serchPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB))
					return serchPos;
				addpos.x	= x;
				addpos.y	= y;
				serchPos	= origin + addpos;
				if (IsPuttable(serchPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB))
					return serchPos;
				serchPos	= origin - addpos;
				if (IsPuttable(serchPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB))
					return serchPos;
				addpos.x	= y;
				addpos.y	= x;
				serchPos	= origin + addpos;
				if (IsPuttable(serchPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB))
					return serchPos;
				serchPos	= origin - addpos;
				if (IsPuttable(serchPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB))
					return serchPos;
				addpos.x	= y * -1;
				addpos.y	= x;
				serchPos	= origin + addpos;
				if (IsPuttable(serchPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB))
					return serchPos;
				serchPos	= origin - addpos;
				if (IsPuttable(serchPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB))
					return serchPos;
			} 
		}
		return origin;
	}
	private bool IsPuttable(BuildingObject bo) {
		return	IsPuttable(bo.GetGridPos(), bo.GetSize(), bo.GetDirection());
	}
	/// <summary>
	/// A position is puttable only if it lies inside the grid and the building manager also accepts
	/// it.
	/// </summary>
	private bool IsPuttable(Vector2 pos, Vector2 size, GridableObject.eDirection dir) {
		return m_GridManager.IsInBounds(pos, size, dir) && m_BuildingObjectManager.IsPuttable(pos, size, dir);
	}
	
	/// <summary>
	/// Background presses are handled only in the listed states, and during a tutorial only at its
	/// touch-decision step.
	/// </summary>
	void OnPressBG() {
		// 各ステートのときだけ処理を受け付ける
		if ((m_State != eState.eBuildPosSelect)		// 建物選択移行し、まだ画面外状態
			&& (m_State != eState.eMain)
			&& (m_State != eState.eMapView)
			&& (m_State != eState.eEditBuilding)	// 建設用資材？\示
			&& (m_State != eState.eMoveBuilding)	// 一撃必殺？\示
			&& (m_State != eState.eReduceTime)		// 時短ガ?[ド？\示
			&& (m_State != eState.eRangeSelectionMoveBuilding)
			&& (m_State != eState.eFriendBuildingMenu)
			)
			return;
			
		// 城画面チュートリアル中は警告表示のみにする
		if(TutorialMainManager.Instance != null &&
			TutorialMainManager.Instance.GetState() !=
			TutorialMainManager.eState.eMakeJointly_07_TouchDecision)
		{
			return;	
		}
			
		m_bTouchEnable = true;
		Vector2 touchGridPos = m_GridManager.ScreenPosToGridPos(getTouchedPos());
		// In range-selection move, a press on the drag-end cell is treated as pressing the
		// building itself, and background scrolling is turned off.
		if (m_State == CastleMainManager.eState.eRangeSelectionMoveBuilding && isInDragEndGridPos(touchGridPos)) {
			OnPressBuilding(getBuildingObject().m_ColliderObject);
			disableBGScroll();
			m_bPressBG	= true;
		}
		else if (!isBuildingListEmpty()) {
			
		// Stores the building's screen position relative to the screen centre. For example, a
		// building at (600,400) on a 1000×600 screen gives an offset of (100,100).
		Vector2 bgScreenPos = new Vector2 (Screen.width, Screen.height) * 0.5f;
		Vector2 buildGridPos = m_GridManager.GridPosToBGPos (getBuildingObject().GetGridPos());
		Vector2 buildPressPos =m_GridManager.BGPosToScreenPos (buildGridPos);
		m_BuildingOffset = buildPressPos - bgScreenPos;
		}
	}
}
