/*
 * Runs the castle screen as a state machine that moves one step per call of UpdateMain, switching
 * on m_State. The states cover loading and the opening zoom-in, the login bonus and merchant
 * messages, the idle eMain state, the build list, building placement and editing, background and
 * effect previews, gem purchase confirmations, friend-castle visits and moves to other scenes.
 * Most cases poll a window or controller for its answer, then either return to keep waiting or
 * choose the next state. Many exits pass through eWaitTween, with m_NextState naming the target,
 * and m_StateStack holds the state to restore after confirmation dialogs and shop detours.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static GameServer;		// 独自実装.






/// <summary>
/// 城メインのマネージャー、制御
/// </summary>
public partial class CastleMainManager : MonoBehaviour
{
	/// <summary>
	/// Each call runs the estate and grid work above the switch, then one step of the current
	/// state. A case that uses return instead of break also skips the mission build-end check and
	/// the destroy-effect update at the bottom. Those two run only on calls that leave the switch
	/// normally.
	/// </summary>
	public void UpdateMain()
	{
		// The grid update and estate gain feedback run only for states whose enum value is not
		// below eMain, so this test depends on the declaration order of eState.
		if( m_State >= eState.eMain )
		{
			m_GridManager.UpdateMain();

			// The grid is updated first, so a pinch picked up in this call turns touch off at
			// once. This method never sets m_bTouchEnable back to true.
			if( m_GridManager.IsPinching() == true )
			{
				m_bTouchEnable = false;
			}
			if(m_GetEstateDirection.GetAnswer() == GetEstateDirection.eAnswer.eEnd)
			{
				List<GetEstateDirection.eAnim>	killedAnimList = m_GetEstateDirection.GetKilledAnimList() ;

				// Rice wins over coins: if the killed list holds both kinds, only the rice icon
				// tweens in this call. The tween repeats on every call while the answer stays
				// eEnd.
				if(killedAnimList.Contains(GetEstateDirection.eAnim.eKome))
				{
					// 江戸城での参戦状態で米増加ならばそのアニメーションを表示.
					m_EstateDisp.TweenRiceIcon() ;
					// The flag limits the rice sound to a single play. This method never clears
					// it, so later rice gains only tween the icon.
					if( m_bPlayKomeSE == false) {
						//米取得
						SoundManager.Instance.PlaySe(7, 1.0f, 1.0f);
						m_bPlayKomeSE = true;
					}
				} else if(killedAnimList.Contains(GetEstateDirection.eAnim.eZeni)) {
					// 江戸城での参戦状態で両増加ならばそのアニメーションを表示.
					m_EstateDisp.TweenMoneyIcon() ;
					// This is the same one-shot latch as for rice, kept in its own flag so a coin
					// sound can still play after a rice sound has played.
					if( m_bPlayZeniSE == false) {
						//両取得
						SoundManager.Instance.PlaySe(6, 1.0f, 1.0f);
						m_bPlayZeniSE = true;
					}
				}
			}

		}

		// States that wait on something return while still waiting. States that only advance use
		// break, so the tail checks after the switch still run for them.
		switch ( m_State )
		{
			// 読み込み開始待ち
		case eState.eSetUp:
			// 背景のロード待ち
			if ( m_GridManager.GetBGManager().IsLoading() ) return;

			// The list is prepared at its shop top page and then closed. The header, own and
			// friend UI, storehouse, building menu and balloons are hidden before the first fade,
			// so nothing shows over the castle while it is being built.
			m_List.Setup(CastleListManager.eState.eShopTop);
			m_List.Close();
			m_Header.SetActive( false );
			m_MineUI.SetActive(false);
			m_FriendUI.SetActive(false);
			
			// 倉庫非表示
			CastleStorehouse.Instance.Hide();

			m_BuildingMenu.Hide();

			SetBalloonBattleActive( false ) ;
			m_BalloonQuest.Hide();

			// The two branches cover every case. With no tutorial, or in any tutorial step other
			// than the prologue explanation, a fade-out starts and the normal loading path
			// follows. In the prologue step the badge is refreshed, the barrier is dropped and the
			// state jumps straight to eMain, skipping building creation and the zoom-in.
			if( TutorialMainManager.Instance == null ||
				TutorialMainManager.Instance != null &&
				TutorialMainManager.Instance.GetState() != TutorialMainManager.eState.ePrologue_00_Explanation )
			{
				LoadAnimManager.Instance.FadeOut();
				this.State = eState.eWaitInitialLoadAnim;
			}
			else if( TutorialMainManager.Instance != null &&
					 TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.ePrologue_00_Explanation )
			{
				// チュートリアルのスキップなど.
				UpdateBadge() ;
				m_UIBarrier.SetActive( false );
				this.State = eState.eMain;
			}
			// グリッドマップ管理に背景を追加
			UserDataManager.Instance.GetBGManager().AddBG(UserDataManager.Instance.GetSelectedCastleDataManager().bgID);
			
			// The zoom is reset to 1.0 around the screen centre; the zoom-in state raises it
			// later. On a 1280 by 720 screen the pivot is (640, 360).
			m_GridManager.Scaling(1.0f, new Vector2((float)Screen.width, (float)Screen.height) / 2);
			break;
			// 白からフェードイン待ち
		case eState.eWaitInitialLoadAnim:
			// Loading continues only after the fade-out has ended and no blackboard is on screen.
			if ( LoadAnimManager.Instance.IsEndFadeOut() == false || CommonBlackBoardController.Instance.isDisplayed == true ) return;
			
			//城状態にする
			m_BuildingObjectManager.MappingCastle();
			this.State = eState.eWaitCreateBuilding;
			break;
			// メインマネージャーから戻ってくるのを待つ（建物生成）
		case eState.eWaitCreateBuilding:
			// CreateFromSaveData is called on every pass through this state, not only the first.
			// The state moves on only after IsEndCreateBuilding reports the end, and the friend
			// return path uses the same loop.
			m_BuildingObjectManager.CreateFromSaveData();
			if ( m_BuildingObjectManager.IsEndCreateBuilding() == false ) return;

			// Once creation finishes, the remove list is cleared before the header and storehouse
			// appear.
			m_BuildingObjectManager.ClearRemoveList();
			
			m_Header.SetActive( true );

			// Missions are judged before UpdateBadge, so the badge reflects the result of the
			// judge.
			UserDataManager.Instance.GetMissionManager().RegularJudge();
			UpdateBadge();

			// The order is Setup, then the store object array, then Disp. The storehouse is handed
			// the buildings whose item is eStore before it is shown.
			CastleStorehouse.Instance.Setup();
			CastleStorehouse.Instance.SetStoreObjectArray(m_BuildingObjectManager.GetObjectByItem(BuildingParam.eBuildingItem.eStore));
			CastleStorehouse.Instance.Disp();

			SetBalloonBattleActive( true ) ;
			m_BalloonQuest.Setup();
			
			// The player panel is drawn with the ID of the castle building created above, so this
			// call must come after creation ends.
			m_PlayerInfo.UpdateDisp( m_BuildingObjectManager.GetCastleObject().GetID() );
			m_List.Setup(CastleListManager.eState.eShopTop);
			
			LoadingIndicater.Instance.Deactivate();
			
			
			// The timer is cleared together with the move into the zoom-in state, so the effect
			// starts from scale 1.0 each time this state is entered.
			this.State = eState.eWaitInitialZoomIn;
			
			//初期演出用ステータス
			m_CurrentInitialZoomInSec = 0;
			break;
		// Progress is elapsed time divided by SEC_INITIAL_ZOOM_IN, clamped to 0..1. The scale runs
		// linearly from 1.0 to 1.7 about the screen centre, so at half the duration the rate is
		// 0.5 and the scale is 1.35. Time is added after the scale is applied: the first pass
		// draws 1.0, and the pass that leaves the state has already drawn the full 1.7.
		case eState.eWaitInitialZoomIn:
			{
				//現在の演出時間をチェック
				float timeRate = m_CurrentInitialZoomInSec / SEC_INITIAL_ZOOM_IN;
				timeRate = Mathf.Clamp01( timeRate );
				
				//演出がすすむごとに最大拡大率まで変わっていく
				float scale = Mathf.Lerp( 1.0f, 1.7f, timeRate );
				m_GridManager.Scaling( scale, new Vector2((float)Screen.width, (float)Screen.height) / 2 );
				
				//時間を進める
				m_CurrentInitialZoomInSec += Time.deltaTime;
				
				//演出がおわったら次へ
				if( timeRate < 1 ) return;
			}
			// This line is reached only after the zoom rate has hit 1; every earlier pass returned
			// inside the block above.
			this.State = eState.eCheckDispLoginBonus;
			break;
		case eState.eCheckDispLoginBonus:
			// The fade is checked again because this state is also entered from eMain when
			// justTutorialEnd is set.
			if ( LoadAnimManager.Instance.IsEndFadeOut() == false ) return;
			
			// プレイヤー情報表示
			m_MineUI.SetActive( true );

			if (GlobalData.GetInstance().playerLogin.loginBonus == null || GlobalData.GetInstance().bPlayLoginBonusDirection || TutorialMainManager.Instance != null)
			{
				//ログイン報酬がないので、家屋倉庫情報表示
				CastleStorehouse.Instance.Disp();
				m_UIBarrier.SetActive( false );
				this.State = eState.eMain;
			}
			// バージョンアップ等処理を適用していたら先に演出
			else if (Version.IsApplying)
			{
				// While Version.IsApplying holds, the initial info window is left out and the
				// bonus scroll starts at once.
				m_UIBarrier.SetActive(true);
				m_ScrollDirectionController.BeginLoginBonusDirection();
				this.State = eState.eLoginBonusConfirm;
			}
			else
			{
				// 黒板表示
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );

				// ログイン直後に初期情報の表示をする
				m_UIBarrier.SetActive( true );
				
				// The info window must be answered before the bonus scroll starts;
				// eInitialInfoConfirm begins the scroll after the window closes.
				m_InitialInfoWindow.SetDispState( CastleInitialInfoWindow.eDispState.eInitialInfo );
				m_InitialInfoWindow.Open();
				this.State = eState.eInitialInfoConfirm;
			}
			break;
		case eState.eInitialInfoConfirm:
			{
				// Any answer other than eClose leaves the window open and the state unchanged.
				CastleInitialInfoWindow.eAnswer answer = m_InitialInfoWindow.GetAnswer();
				if ( answer == CastleInitialInfoWindow.eAnswer.eClose )
				{
					m_InitialInfoWindow.Close();
					m_ScrollDirectionController.BeginLoginBonusDirection();
					this.State = eState.eLoginBonusConfirm;
				}
			}
			break;
		case eState.eLoginBonusConfirm:
			{
				// The scroll controller is stepped here on each call. The bonus counts as played
				// only when the controller reports eEnd.
				m_ScrollDirectionController.UpdateMain();
				
				if( m_ScrollDirectionController.GetAnswer() == CastleScrollDirectionController.eAnswer.eEnd )
				{
					// With this flag set, eCheckDispLoginBonus skips the bonus if it is reached
					// again, for example through justTutorialEnd.
					GlobalData.GetInstance().bPlayLoginBonusDirection = true;
					CommonBlackBoardController.Instance.Hide() ;
					m_UIBarrier.SetActive( false );
					// When merchantGetList is set, its description is shown as a character
					// message, and the screen becomes idle only after that message ends.
					if (GlobalData.GetInstance().merchantGetList == null)
					{
						this.State = eState.eMain;
					}
					else
					{
						CharaMessage.Instance.SetUp(GlobalData.GetInstance().merchantGetList.description, CharaMessageParam.eEmission.eHappy, false);
						CharaMessage.Instance.Open();
						this.State = eState.eTraderMessage;
					}
				}
			}
			break;
		case eState.eTraderMessage:
			{
				// The character message stays open until it reports eEnd.
				if( CharaMessage.Instance.GetAnswer() == CharaMessage.eAnswer.eEnd ) 
				{
					CharaMessage.Instance.Close();
					this.State = eState.eMain;
				}
			}
			break;
		case eState.eMain:
			{
				// During a tutorial, idle processing runs only in the mission scroll and level-up
				// steps. In any other step the break skips everything below, including the
				// jampBattle reset.
				if (TutorialMainManager.Instance != null)
				{
					if (TutorialMainManager.Instance.GetState() != TutorialMainManager.eState.eMission_01_DispMissionScroll &&
						TutorialMainManager.Instance.GetState() != TutorialMainManager.eState.eInputInfo_06_LevelUp)
					{
						break;
					}
				}

				// Returning here keeps the barrier up. It also skips the tail checks after the
				// switch for as long as the return to title is pending.
				if( LocalClock.IsReturnTitle() == true )
				{
					// 暗転中にマニュアルでメインに戻ってきた場合は強制タイトルを待つためにブロックした上で何もしない.
					m_UIBarrier.SetActive( true ) ;
					return ;
				}

				// While any fade is running, no search update or prompt is started. The break
				// still lets the tail checks run.
				if( LoadAnimManager.Instance.IsFadeIn() || LoadAnimManager.Instance.IsFadeOut() )
				{
					// フェードインパターン3があるので、暗転もここでチェック
					break;
				}

				// The search state is updated only on idle calls that pass the tutorial, title and
				// fade checks above.
				updateSearch();

				// The jump-to-battle prompt needs all three conditions: the jampBattle request, an
				// active battle entry and a CPU opponent. Only jampBattle is cleared afterwards,
				// either inside this block or at the bottom of the state.
				if (GlobalData.GetInstance().jampBattle && BattleEntryInfo.isEntry && BattleEntryInfo.vsCPU)
				{
					m_UIBarrier.SetActive(true);
					// Returning here keeps jampBattle set, so the same prompt is tried again on
					// the next call once the blackboard has gone.
					if (CommonBlackBoardController.Instance.GetState() != CommonBlackBoardController.eState.eHide)
					{
						// 黒板が消えるまではブロックしておく.
						return;
					}
					// The confirm window is filled in before it opens, and the blackboard is shown
					// behind it. The flag is cleared so the prompt appears once per request.
					ConfirmWindow.Instance.SetText("合戦に参戦中です。\n合戦場に移動しますか？");
					ConfirmWindow.Instance.SetSubTitle("確認");
					ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
					ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
					ConfirmWindow.Instance.Open();
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
					this.State = eState.eWaitJampBattleMessage ;
					GlobalData.GetInstance().jampBattle = false;
				}
				else if (UserDataManager.Instance.GetSearchManager().bLoginCheck == true)
				{
					// The flag is consumed before the move, so the login search check runs once
					// each time the flag is set.
					UserDataManager.Instance.GetSearchManager().bLoginCheck = false;
					this.State = eState.eLoginCheckSearchBattle;
				}
				else if( m_ScrollDirectionController.Judge() )
				{
					//演出が必要な状態だったら演出
					m_UIBarrier.SetActive( true );
					// This branch leaves with break, so it skips the jampBattle reset below.
					// eWaitBlackBoardFadeOutForScrollDirection then waits for the blackboard
					// before the scroll plays.
					this.State = eState.eWaitBlackBoardFadeOutForScrollDirection;
					break;
				}
				else if(GlobalData.GetInstance().justTutorialEnd == true)
				{
					// Clearing the flag and going back to eCheckDispLoginBonus lets a login bonus
					// that was held back during the tutorial play now.
					GlobalData.GetInstance().justTutorialEnd = false;
					this.State = eState.eCheckDispLoginBonus;
				}

				// A jump request that arrives while the battle entry or CPU condition does not
				// hold is dropped here rather than kept for a later call.
				GlobalData.GetInstance().jampBattle = false;
			}
			break;
		case eState.eWaitBlackBoardFadeOutForScrollDirection:
			//黒板が消えるまでは何もしない
			if( CommonBlackBoardController.Instance.GetState() != CommonBlackBoardController.eState.eHide ) return;
			// The blackboard must first be fully hidden and is then shown again as the backdrop
			// for the scroll. eWaitScrollDirection leaves once the blackboard is hidden again.
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );

			this.State = eState.eWaitScrollDirection;
			break;
		// The friend setup, background wait and friend main steps live in their own methods.
		// eFriendMapView does nothing in this method.
		case eState.eFriendSetup:	// フレンド城セットアップ.
			friendSetup();
			break;
		case eState.eWaitFriendLordBG:
			waitFriendLordBG();
			break;
		case eState.eFriendMain:
			updateFriendMain();
			break;
		case eState.eFriendMapView:
			break;
		case eState.eFriendBuildingMenu:
			{
				// Only the eInfo answer is handled for a friend's building. The info window gets
				// the friend's card data and the true flag, and eFriendBuildingInfo later pops the
				// state to return to.
				CastleBuildingMenuController.eAnswor answer = m_BuildingMenu.GetAnswor();
				switch( answer )
				{
				case CastleBuildingMenuController.eAnswor.eInfo:
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
					m_BGBarrier.EnableCollider();
					m_BuildingInfoWindow.SetupData( getBuildingObject().GetBuildingData(), m_FriendCardData, true );
					m_BuildingInfoWindow.Open();
					this.State = eState.eFriendBuildingInfo;
					m_BuildingMenu.Hide();
					break;
				default:
					break;
				}
				// While the drag amount is longer than 1, the grid keeps scrolling by it and the
				// drag handler is re-run on the selected building's collider, so the building
				// follows the scroll. At a length of 1 or less the value is zeroed; for example,
				// (0.6, 0.8) has length exactly 1.0 and is cleared. eEditBuilding and
				// eMoveBuilding repeat this block.
				if(m_BGMove.magnitude > 1.0f)
				{
					m_GridManager.Move( m_BGMove );
					OnDragBuilding( getBuildingObject().m_ColliderObject );
				}
				else
				{
					m_BGMove = Vector2.zero;
				}
			}
			break;
		case eState.eFriendBuildingInfo:
			{
				// Only eClose ends the window, and the state popped from m_StateStack decides
				// which friend buttons fade.
				CastleBuildingInfoWindow.eAnswerState state = m_BuildingInfoWindow.GetAnswerState();
				if ( state == CastleBuildingInfoWindow.eAnswerState.eClose )
				{
					m_BuildingInfoWindow.Close();
					getBuildingObject().SetSelected(false);
					
					//前の状態を処理する
					eState back = m_StateStack.Pop();
					// When the popped state is eFriendMain, the full set of friend buttons and the
					// header fade with false. For any other popped state only the view button
					// fades.
					if( back == eState.eFriendMain )
					{
						FadeBottomFriendButton( false );
						FadeFriendChangeButton( false );
						FadeFriendApplyButton( false );
						FadeRightFriendButton( false );
						FadeLeftFriendButton( false );
						FadeHeader( false );
						FadeFriendViewButton( false );
					}
					else
					{
						FadeFriendViewButton( false );
					}
					// The popped state is reached through eWaitTween once the button tweens stop.
					m_NextState = back;
					
					this.State = eState.eWaitTween;
					clearBuildingList();
					
					m_BGBarrier.DisableCollider();
					CommonBlackBoardController.Instance.Hide();
				}
			}
			break;
		case eState.eFriendWaitLoadAnim:	// メインのデータ時へ.
			// The return from a friend castle starts here. Once the fade-in ends, the list opens
			// and a loading indicator shows while the own castle is rebuilt.
			if ( !LoadAnimManager.Instance.IsEndFadeIn() ) return;

			// リスト開く
			this.OpenList();
			LoadingIndicater.Instance.Activate( true );
			this.State = eState.eWaitFriendOpenList;
			break;
		case eState.eWaitFriendOpenList:
			// Rebuilding waits until the list is fully open. The estate direction object is turned
			// off and all buildings are destroyed. The building manager and background are then
			// set up again from the selected castle data.
			if ( m_List.GetWindowState() != CommonWindowController.eWindowState.eOpen ) return;
			
			// グリッドが増えたのを受け取るために常に作る.
			m_GetEstateDirection.gameObject.SetActive( false );
			m_BuildingObjectManager.DestroyAll();

			// レア背景が無くなった時に戻すためにリセットはしない.

			m_BuildingObjectManager.Setup( TWEEN_BUILDING_ROTATION_IN );
			m_GridManager.SetupBGManager( UserDataManager.Instance.GetSelectedCastleDataManager() );
			
			this.State = eState.eFriendWaitLoadBGReturn;
			break;
		case eState.eFriendWaitLoadBGReturn:
			// 背景のロード待ち
			if ( m_GridManager.GetBGManager().IsLoading() ) return;
			
			// 背景が変更されたので城にかかっているエフェクトリセット
			m_FriendEffectID = CastleEffectParam.eID.eInvalid;

			this.State = eState.eFriendWaitCreateBuildingReturn;
			break;
		case eState.eFriendWaitCreateBuildingReturn:
			// This is the same create-until-done loop as eWaitCreateBuilding, now rebuilding the
			// own castle.
			m_BuildingObjectManager.CreateFromSaveData();
			if ( m_BuildingObjectManager.IsEndCreateBuilding() == false ) return;

			// The storehouse is set up again from the new buildings, and the estate direction
			// object is reactivated only after creation has finished.
			CastleStorehouse.Instance.Setup();
			CastleStorehouse.Instance.SetStoreObjectArray(m_BuildingObjectManager.GetObjectByItem(BuildingParam.eBuildingItem.eStore));
			CastleStorehouse.Instance.Disp();

			// 土地開拓に戻ってくるためのコライダ作る.
			m_GetEstateDirection.gameObject.SetActive( true );
		
			// ３Ｄ情報が必要ないからオフにする
			m_MainObject.SetActive( false );

			// プレイヤー、城情報表示.
			m_MineUI.SetActive( true );
			// The 3D main object is turned off and the own UI is shown while the list is in front.
			m_FriendUI.SetActive( false );
			
			// 城情報更新.
			m_List.Setup(m_List.GetState(), false);
			LoadingIndicater.Instance.Deactivate();
			// フレンド配置・認可へ行くにはフレンドデータがあるかどうかチェック.
			if(m_List.GetState() == CastleListManager.eState.eFriendTable  || m_List.GetState() == CastleListManager.eState.eFriendApplication)
			{
				FriendTableListController friendTableListController = (FriendTableListController)m_List.m_ListControllerArray[(int)CastleListManager.eState.eFriendTable];
				if(friendTableListController.GetFriendDispListCount() != 0)
				{
					LoadAnimManager.Instance.FadeOut();
				}
			}
			else
			{
				LoadAnimManager.Instance.FadeOut();
			}

			// The state moves to eList whether or not a fade-out was started.
			this.State = eState.eList;
			break;
		case eState.eFriendChangeWaitLoadAnim:	// 他プレイヤー城へ.
			friendChangeWaitLoadAnim() ;
			break;
		case eState.eWaitFriendChangeLordBG:
			waitFriendChangeLordBG() ;
			break;

		case eState.eList:
			// List answers are read only while the window is fully open. In any other window state
			// the case breaks and tries again on the next call.
			if ( m_List.GetWindowState() != CommonWindowController.eWindowState.eOpen ) break;

			m_List.UpdateList();
			
			CastleListManager.eAnswerState listState = m_List.GetAnswerState();
			// Going back releases the event character, clears the background collider and sets
			// m_NextState to eMain. This branch does not assign State itself.
			if ( listState == CastleListManager.eAnswerState.eBack )
			{
				// リスト閉じる
				clsCastleManage clsManage = (clsCastleManage)clsGameMaster.McManage[1] ;
				clsManage.GetEventChara().ReleaseChara();
				m_NextState = eState.eMain;
				this.CloseList(true);
				
				m_BGBarrier.DisableCollider();
			}
			else if( listState == CastleListManager.eAnswerState.eBuildingAnswer ||
				     listState == CastleListManager.eAnswerState.eBuildingStore )
			{
				// A building taken from storage uses the storage entry's building ID and sets
				// m_bBuildingStore. A new build uses the list's selected building ID and clears
				// the flag.
				if( listState == CastleListManager.eAnswerState.eBuildingStore )
				{
					m_SelectedBuildObjectID = (BuildingParam.eID)m_List.GetSelectedBuildingStorageData().buildingId;

					m_bBuildingStore = true;
				}
				else
				{
					//建物生成
					m_SelectedBuildObjectID = m_List.GetSelectedBuildingID();
					
					m_bBuildingStore = false;
				}
				this.CloseList(true);
				
				//建物選択状態へ
				m_NextState = eState.eBuildPosSelect;
				
				//城を透過して建物を出せるようにする
				BuildingParam.Element building = BuildingParam.Get( m_SelectedBuildObjectID );
				// When a new castle is chosen, the current castle's grid cells are marked free and
				// the castle is hidden, so the new castle can be placed over its spot.
				if( listState == CastleListManager.eAnswerState.eBuildingAnswer && building.m_Item == BuildingParam.eBuildingItem.eCastle )
				{
					//城だった場合は城以外の配置可能場所にするため
					
					BuildingObject castle = m_BuildingObjectManager.GetCastleObject();
					m_BuildingObjectManager.ChangeGridFilledArray( castle, false );	//建物の隙間を配置可能にする
					castle.Hide();													//いまの城をかくす
				}

				// The houju setting and a cooperation friend apply only to new builds, and the
				// friend is kept only when the building's m_Cooperation is not zero. Stored
				// buildings clear both.
				if( listState == CastleListManager.eAnswerState.eBuildingAnswer )
				{
					m_BuildingMenu.SetUseHouju( m_List.IsUseHoujuForBuilding() );
					if( building.m_Cooperation != 0 )
					{
						m_CooprateFriend = m_List.GetCooperateFriend();
					}
					else
					{
						m_CooprateFriend = null;
					}
				}
				else
				{
					m_BuildingMenu.SetUseHouju( false );
					m_CooprateFriend = null;
				}
				
				//建物作成
				CreateBuildingObject();
				
				// A new castle is moved to the old castle's grid position and registered as the
				// next castle. For any other building the next castle is set to null.
				if( listState == CastleListManager.eAnswerState.eBuildingAnswer && building.m_Item == BuildingParam.eBuildingItem.eCastle )
				{
					//城だった場合は城の位置に変更
					getBuildingObject().SetGridPos( m_BuildingObjectManager.GetCastleObject().GetGridPos() );
					m_BuildingObjectManager.SetNextCastleObject( getBuildingObject() );
				}
				else
				{
					//城ではない場合は、城を中継しない
					m_BuildingObjectManager.SetNextCastleObject( null );
				}
				
				FadeAllButton( true );
				FadeMainViewButton( true );
				
				// In the farm-building tutorial step, the building is moved to the tutorial's
				// fixed grid target.
				if( TutorialMainManager.Instance != null && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eMakeFarm_03_TouchDecision )
				{
					//チュートリアルの畑作成の位置は固定
					this.SetGridPos_Proc(TutorialMainManager.GRID_TARGET_POS_X, TutorialMainManager.GRID_TARGET_POS_Y);
				}

				// Grid lines are shown and the view scrolls to centre the new building, ready for
				// eBuildPosSelect.
				m_GridManager.DispLine();

				this.SetBGScrollToCenteringBuilding();
			}
			else if( listState == CastleListManager.eAnswerState.eBGAnswer )
			{
				//リストで背景を変更選択した

				//最初に拡大率を元に戻しておく
				m_GridManager.Scaling( 1.0f, new Vector2((float)Screen.width, (float)Screen.height) / 2 );
				
				// Picking a background resets the zoom to 1.0, shows the main object and starts
				// loading the chosen background. Because m_NextState is eBGPreview, eWaitLoadBG
				// opens the preview once loading ends.
				m_BuildingMenu.SetUseHouju( m_List.IsUseHoujuForBuilding() );

				m_SelectedBGID = m_List.GetSelectedBGID();
				
				//背景切り替えのために表示状態にする
				m_MainObject.SetActive( true );
				m_GridManager.SetupBGManager( m_SelectedBGID );
				
				m_NextState = eState.eBGPreview;
				State = eState.eWaitLoadBG;
				
				LoadingIndicater.Instance.Activate( true );
				m_UIBarrier.SetActive( true );
			}
			else if( listState == CastleListManager.eAnswerState.eEffectAnswer )
			{
				// An effect needs no loading, so the list closes with false and the effect is set
				// and played at once. The state then goes straight to eEffectPreview.
				m_BuildingMenu.SetUseHouju( m_List.IsUseHoujuForBuilding() );

				m_SelectedEffectID = m_List.GetSelectedEffectID();

				//エフェクト切り替えのために表示状態に変更する
				m_MainObject.SetActive( true );
				
				this.CloseList( false );
				
				m_GridManager.GetBGManager().SetEffectID( m_SelectedEffectID );
				m_GridManager.GetBGManager().PlayEffect();
				
				m_BuildingMenu.Disp( m_SelectedEffectID );
				m_bBuildSelectEnable = true;
				
				FadeAllButton( true );
				FadeMainViewButton( true );
				
				this.State = eState.eEffectPreview;
			}
			else if( listState == CastleListManager.eAnswerState.eGacha )
			{
				// This branch and the similar ones below set m_MoveState to a number and enter
				// eOtherScene. m_MoveState is not read in this method, and eOtherScene returns the
				// state to eList on the next call.
				m_MoveState = 13;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eBattleTable )
			{
				m_MoveState = 33;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eUnitSelect )
			{
				// 部隊編成.
				m_MoveState = 35;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eCardEnpower )
			{
				// 強化.
				m_MoveState = 17;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eCardTable )
			{
				// 図鑑.
				m_MoveState = 19;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eUnitEdit )
			{
				// 兵の配置.
				m_MoveState = 15;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eCardSale )
			{
				m_MoveState = 21;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eLordSelect )
			{
				//君主コロシアム
				m_MoveState = 27;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eMailReceive )
			{
				//メール受信
				m_MoveState = 23;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eMailSend )
			{
				//メール送信
				m_MoveState = 25;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eSpecialityTable )
			{
				//特産物取引場
				SpecialityTableManager.SetVisitFriendID( -1 );
				m_MoveState = 31;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eBattle )
			{
				// 戦い
				m_MoveState = 201;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eCommanderDetail )
			{
				//武将一覧へ
				m_StateStack.Push( m_State );
				// The list state is pushed so eCommanderDetail can pop it and show the list again.
				// The list object is deactivated rather than closed.
				this.State = eState.eCommanderDetail;
				
				m_List.gameObject.SetActive( false );
				
				CommanderDetailController.Instance.Disp();
			}
			else if( listState == CastleListManager.eAnswerState.eVisitFriend )
			{
				//フレンド訪問
				KickTownVisit();
				this.CloseList(true);
				LoadingIndicater.Instance.Activate( true );
				this.State = eState.eWaitTownVisit;
			}
			else if( listState == CastleListManager.eAnswerState.eVisitOtherTown )
			{
				//フレンド以外の城を訪問
				KickTownVisit();
				// This is the same sequence as the friend visit branch above.
				this.CloseList(true);
				LoadingIndicater.Instance.Activate( true );
				this.State = eState.eWaitTownVisit;
			}
			else if( listState == CastleListManager.eAnswerState.eProfile )
			{
				m_MoveState = 39;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eGameSetting )
			{
				//ゲーム設定シーンに移動
				m_MoveState = 41;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eTitle )
			{
				//タイトルシーンに移動
				m_MoveState = 38;
				this.State = eState.eOtherScene;
			}
			else if( listState == CastleListManager.eAnswerState.eGPS )
			{
				// The blackboard is hidden and forced to finish hiding before the GPS flow shows
				// its own blackboard.
				CloseList(true);

				CommonBlackBoardController.Instance.Hide() ;
				CommonBlackBoardController.Instance.ForceHideEnd() ;
				
				// When the GPS tutorial is due, it is restarted from the step saved in the player
				// data, then set up, shown and started, and m_NextState is set to eLocation. This
				// branch returns without changing State, so the tail checks after the switch are
				// skipped for this call.
				if( TutorialMainManager.IsStartGPSTutorial() == true )
				{
					// GPSチュートリアルを再生する.
					TutorialMainManager.RestartTutorial() ;
					TutorialMainManager.Instance.startState = (TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState ;
					TutorialMainManager.Instance.Setup() ;
					TutorialMainManager.Instance.gameObject.SetActive( true ) ;
					clsNguiRenderSupport.DispOn( TutorialMainManager.Instance.gameObject ) ;
					TutorialMainManager.Instance.StartProc() ;
					// 初回GPSチュートリアル設定.
					Instance.AfterSetup_InTutorial() ;
					m_NextState = CastleMainManager.eState.eLocation;
					SetBalloonBattleActive(false);
					
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
					return;
				}
				else
				{

					// Otherwise the location screen is shown directly and the battle balloon is
					// hidden. eWaitTween then moves to eLocation, with the background collider
					// enabled.
					m_NextState = eState.eLocation;
					SetBalloonBattleActive(false);
					m_LocationManager.Disp();

					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
					this.State = eState.eWaitTween;
					m_BGBarrier.EnableCollider();
				}
			}
			else if( listState == CastleListManager.eAnswerState.eCPUBattle )
			{
				// CPU対戦.
				CloseList(false);
				// The CPU battle branch closes the list with false and sets m_MoveState and
				// m_NextState, but leaves State as it is.
				m_MoveState = 37;
				m_NextState = eState.eMain;
			}
			else if( listState == CastleListManager.eAnswerState.eSearchTable )
			{
				// 対人コロシアムへ.
				m_MoveState = 43;
				this.State = eState.eOtherScene;
			}
			break;
		case eState.eOtherScene:
			// eOtherScene does no work of its own here and falls back to eList on the next call.
			this.State = eState.eList;
			break;
		case eState.eBuildPosSelect:
			buildPosSelect() ;
			break;
		case eState.eBuildPosSelectEnd:
			// When a placement step ends during a tutorial, the joint store step skips its next
			// state and any other step advances normally. Either way the state returns to
			// eBuildPosSelect.
			if( TutorialMainManager.Instance != null )
			{
				//チュートリアル固有処理で次の状態を避ける
				if( TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eMakeJointly_07_TouchDecision )
				{
					//友人販売所チュートリアルでは建物決定演出がある
					TutorialMainManager.Instance.SkipNextState();
				}
				else
				{
					TutorialMainManager.Instance.gotoNextState();
				}
			}
			
			this.State = eState.eBuildPosSelect;
			break;
		case eState.eFriendApplication:
			// Yes sends the friend request and closes only the window. eWaitFriendPropose does
			// nothing in this switch, so leaving that state happens outside it.
			CastleFriendApplicationController.eAnswer answerFriendApp = m_FriendApplicationWindow.GetAnswer();
			if ( answerFriendApp == CastleFriendApplicationController.eAnswer.eYes )
			{
				KickFriendPropose();
				//Windowだけ閉じたいのできをつける.
				m_FriendApplicationWindow.Close();
				this.State = eState.eWaitFriendPropose;
			}
			else if ( answerFriendApp == CastleFriendApplicationController.eAnswer.eNo )
			{
				// No closes the window and returns to eMain through eWaitTween. Throughout this
				// method, returns to main set the view button sprite to A_02, while returns to
				// other states use A_03.
				m_FriendApplicationWindow.Close();
				m_UIBarrier.SetActive( false );
				this.State = eState.eWaitTween;
				m_NextState = eState.eMain;
				FadeAllButton( false );
				FadeMainViewButton( false );
				m_SpriteView.spriteName = "UI_main_button_A_02";
				if( TutorialMainManager.Instance != null )
				{
					//次のチュートリアルへ
					TutorialMainManager.Instance.gotoNextState();
				}
			}
			break;
		case eState.eWaitFriendPropose:
			//Pressを待つ.
			break;
		case eState.eBGPreview:
			// Any answer other than the three handled below leaves the preview waiting.
			switch( m_BuildingMenu.GetAnswor() )
			{
			case CastleBuildingMenuController.eAnswor.eBuildRyo:
				//背景決定1のケース
				BGParam.Element bg = BGParam.Get(m_SelectedBGID);
				
				// With too few zeni, an error window shows and the menu hides.
				// eWaitErrorBGShortRyo shows the menu again after the button is pressed, and
				// returning here skips the tail checks.
				if( UserDataManager.Instance.GetPlayerDataManager().zeni < bg.m_Cost )
				{
					ErrorWindow.Instance.SetText( "両が足りません" );
					ErrorWindow.Instance.Open();
					
					m_BGBarrier.EnableCollider();
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
					m_BuildingMenu.Hide();
					State = eState.eWaitErrorBGShortRyo;
					return;
				}
				
				// The cost is taken locally before the data change; for example, 500 zeni and a
				// cost of 300 leave 200. The background is then added to the owned list and set as
				// the selected castle's bgID.
				UserDataManager.Instance.GetPlayerDataManager().zeni -= bg.m_Cost;
				m_EstateDisp.UpdateDisp();
				
				//現在はここでデータを変更することしかできないので城にデータを反映
				UserDataManager.Instance.GetBGManager().AddBG(m_SelectedBGID);
				UserDataManager.Instance.GetSelectedCastleDataManager().bgID = m_SelectedBGID;
				
				m_BuildingMenu.Hide();
				this.State = eState.eWaitTween;
				m_NextState = eState.eMain;
				FadeAllButton(false);
				FadeMainViewButton( false );
				m_SpriteView.spriteName = "UI_main_button_A_02";
				
				UserDataManager.Instance.GetMissionManager().RegularJudge();
				break;
			// Paying with houju opens the reduce-time confirm window for this background behind
			// the blackboard. eWaitConfirmBGHouju handles its answer.
			case CastleBuildingMenuController.eAnswor.eBuildHouju:
				//背景決定2のケース
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
				m_BGBarrier.EnableCollider();
				m_ReduceTimeConfirmWindow.SetupData( m_SelectedBGID );
				m_ReduceTimeConfirmWindow.Open();
				this.State = eState.eWaitConfirmBGHouju;
				m_BuildingMenu.Hide();
				break;
			case CastleBuildingMenuController.eAnswor.eCancel:
				//背景決定キャンセルのケース
				m_GridManager.SetupBGManager(UserDataManager.Instance.GetSelectedCastleDataManager().bgID);
				m_GridManager.GetBGManager().SetEffectID(UserDataManager.Instance.GetSelectedCastleDataManager().effectID);
				m_BuildingMenu.Hide();
				m_NextState = eState.eMain;
				State = eState.eWaitLoadBG;
				LoadingIndicater.Instance.Activate( true );
				m_UIBarrier.SetActive( true );
				break;
			}
			break;
		case eState.eWaitConfirmBGHouju:
			{
				//＜背景確認宝珠＞
				CastleReduceTimeConfirmWindow.eAnswerState answerHouju = m_ReduceTimeConfirmWindow.GetAnswerState();
				// Closing the confirm window goes back to the background preview with its menu
				// shown again.
				if( answerHouju == CastleReduceTimeConfirmWindow.eAnswerState.eClose )
				{
					m_ReduceTimeConfirmWindow.Close();
					m_BGBarrier.DisableCollider();
					m_BuildingMenu.Disp( m_SelectedBGID );
					this.State = eState.eBGPreview;
					
					CommonBlackBoardController.Instance.Hide();
				}
				else if( answerHouju == CastleReduceTimeConfirmWindow.eAnswerState.eYes )
				{
					m_ReduceTimeConfirmWindow.Close();
					
					//同期処理による遅延を防ぐためにローカルで買い物処理をする
					BGParam.Element bg = BGParam.Get(m_SelectedBGID);
					
					// The number of houju needed is derived from the zeni cost and compared with
					// ryo. If ryo is short, the current state is pushed so the shop flow can
					// reopen this window later. Otherwise the exchange is requested and the state
					// waits in eWaitPlayerExchange, which has no case in this switch.
					int needHoujuNum = BuildingUtil.CalcHoujuNumForBuilding( bg.m_Cost );
					
					//宝玉足りない
					if( needHoujuNum > UserDataManager.Instance.GetPlayerDataManager().ryo )
					{
						ConfirmWindow.Instance.SetSubTitle("宝玉不足");
						ConfirmWindow.Instance.SetText("宝玉が足りません。\nお店で購入しますか？");
						ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
						ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
						ConfirmWindow.Instance.Open();
						
						//元となる状態を記録しておく
						m_StateStack.Push( m_State );
						
						this.State = eState.eWaitConfirmJumpRyoShop;
					}
					else
					{
						//宝玉で買い物してからコールバック
						LoadingIndicater.Instance.Activate(true);
						KickPlayerExchangeForBG( bg.m_Cost, needHoujuNum );
						
						this.State = eState.eWaitPlayerExchange;
					}
				}
				// The break sits inside the block, so this case does not run on into the next one.
				break;
			}
		// 背景決定失敗↓
		case eState.eWaitErrorBGShortRyo:
			// Pressing the error button returns to the background preview with the menu shown
			// again.
			if( ErrorWindow.Instance.IsPushButton() == true )
			{
				ErrorWindow.Instance.Close();
				
				m_BGBarrier.DisableCollider();
				CommonBlackBoardController.Instance.Hide();
				m_BuildingMenu.Disp( m_SelectedBGID );
				
				State = eState.eBGPreview;
			}
			break;
		case eState.eEffectPreview:
			switch( m_BuildingMenu.GetAnswor() )
			{
			// Buying an effect with zeni subtracts its cost, adds the effect to the owned effects
			// and sets it as the castle's effectID. The screen then returns to main through
			// eWaitTween.
			case CastleBuildingMenuController.eAnswor.eBuildRyo:
				CastleEffectParam.Element effect = CastleEffectParam.Get( m_SelectedEffectID );
				
				UserDataManager.Instance.GetPlayerDataManager().zeni -= effect.m_Cost;
				m_EstateDisp.UpdateDisp();
				
				//現在はここでデータを変更することしかできないので城にデータを反映
				UserDataManager.Instance.GetBGManager().AddEffect(m_SelectedEffectID);
				UserDataManager.Instance.GetSelectedCastleDataManager().effectID = m_SelectedEffectID;
				
				m_BuildingMenu.Hide();
				this.State = eState.eWaitTween;
				m_NextState = eState.eMain;
				FadeAllButton(false);
				FadeMainViewButton( false );
				m_SpriteView.spriteName = "UI_main_button_A_02";
				
				UserDataManager.Instance.GetMissionManager().RegularJudge();
				break;
			// As with backgrounds, paying for an effect with houju opens the reduce-time confirm
			// window, set up with the effect ID.
			case CastleBuildingMenuController.eAnswor.eBuildHouju:
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
				m_BGBarrier.EnableCollider();
				m_ReduceTimeConfirmWindow.SetupData( m_SelectedEffectID );
				m_ReduceTimeConfirmWindow.Open();
				this.State = eState.eWaitConfirmEffectHouju;
				m_BuildingMenu.Hide();
				break;
			case CastleBuildingMenuController.eAnswor.eCancel:
				// Cancel stops the preview effect and plays the castle's saved effect again. It
				// then shares the eWaitLoadBG exit with the background cancel.
				m_GridManager.GetBGManager().StopEffect();
				
				//エフェクトをもとに戻す
				m_GridManager.GetBGManager().SetEffectID(UserDataManager.Instance.GetSelectedCastleDataManager().effectID);
				m_GridManager.GetBGManager().PlayEffect();
				
				m_BuildingMenu.Hide();
				m_NextState = eState.eMain;
				State = eState.eWaitLoadBG;
				break;
			}
			break;
		case eState.eWaitConfirmEffectHouju:
			{
				//＜エフェクト確認宝珠＞
				CastleReduceTimeConfirmWindow.eAnswerState answerHouju = m_ReduceTimeConfirmWindow.GetAnswerState();
				// The handling matches eWaitConfirmBGHouju, but uses the effect cost and
				// KickPlayerExchangeForEffect.
				if( answerHouju == CastleReduceTimeConfirmWindow.eAnswerState.eClose )
				{
					m_ReduceTimeConfirmWindow.Close();
					m_BGBarrier.DisableCollider();
					m_BuildingMenu.Disp( m_SelectedEffectID );
					this.State = eState.eEffectPreview;
					
					CommonBlackBoardController.Instance.Hide();
				}
				else if( answerHouju == CastleReduceTimeConfirmWindow.eAnswerState.eYes )
				{
					m_ReduceTimeConfirmWindow.Close();
					
					//同期処理による遅延を防ぐためにローカルで買い物処理をする
					CastleEffectParam.Element effect = CastleEffectParam.Get( m_SelectedEffectID );
					int needHoujuNum = BuildingUtil.CalcHoujuNumForBuilding( effect.m_Cost );
					
					//宝玉足りない
					if( needHoujuNum > UserDataManager.Instance.GetPlayerDataManager().ryo )
					{
						ConfirmWindow.Instance.SetSubTitle("宝玉不足");
						ConfirmWindow.Instance.SetText("宝玉が足りません。\nお店で購入しますか？");
						ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
						ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
						ConfirmWindow.Instance.Open();
						
						//元となる状態を記録しておく
						m_StateStack.Push( m_State );
						
						this.State = eState.eWaitConfirmJumpRyoShop;
					}
					else
					{
						//宝玉で買い物してからコールバック
						LoadingIndicater.Instance.Activate(true);
						KickPlayerExchangeForEffect( effect.m_Cost, needHoujuNum );
						
						this.State = eState.eWaitPlayerExchange;
					}
				}
				break;
			}
		case eState.eEditBuilding:
			{
				// Each building menu answer is handed to its own method. Answers not listed here
				// do nothing.
				CastleBuildingMenuController.eAnswor answer = m_BuildingMenu.GetAnswor() ;
				switch( answer )
				{
				case CastleBuildingMenuController.eAnswor.eDestruct:
					// 取り壊し.
					editBuildingDestruct() ;
					break ;
				case CastleBuildingMenuController.eAnswor.eExtention:
					// 拡張ボタン
					editBuildingExtention() ;
					break ;
				case CastleBuildingMenuController.eAnswor.eCancel:
					// 編集キャンセル
					editBuildingCancel() ;
					break ;
				case CastleBuildingMenuController.eAnswor.eInfo:
					//情報
					editBuildingInfo() ;
					break;
				case CastleBuildingMenuController.eAnswor.eMove:
					//移動
					editBuildingMove() ;
					break;
				case CastleBuildingMenuController.eAnswor.eAddStore:
					// 収容追加.
					if( editBuildingStore() == true ) return ; // Windowの展開を優先する.
					break;
				case CastleBuildingMenuController.eAnswor.eRangeSelection:
					// 範囲選択.
					editBuildingRangeSelection() ;
					break ;
				}
				if(m_BGMove.magnitude > 1.0f)
				{
					m_GridManager.Move( m_BGMove );
					OnDragBuilding( getBuildingObject().m_ColliderObject );
				}
				else
				{
					m_BGMove = Vector2.zero;
				}
			}
			break ;
		// 位置およびプレビュー表示終了
		case eState.eMoveBuilding:
			{
				// This state serves two inputs: the building menu while it is active, and
				// otherwise the rotation list window while that is active.
				if( m_BuildingMenu.gameObject.activeSelf == true )
				{
					CastleBuildingMenuController.eAnswor answerMoveBuilding = m_BuildingMenu.GetAnswor();
					switch( answerMoveBuilding )
					{
					case CastleBuildingMenuController.eAnswor.eCancel:
						buildMoveCancel() ;
						break ;
					case CastleBuildingMenuController.eAnswor.eOK:
						buildMoveDecide() ;
						break ;
					// eRotate moves the building to its next chip state, and the state stays
					// eMoveBuilding.
					case CastleBuildingMenuController.eAnswor.eRotate:
						// 向き反転させる.
						getBuildingObject().NextChipState();
						break ;
					}
				}
				else if( m_BuildingRotationWindow.activeSelf == true )
				{
					switch( m_BuildingRotationList.GetAnswer() )
					{
					// The rotation list's answer is reset after use, so the same cancel or OK is
					// not acted on again next call. With no answer, the list's display is
					// refreshed.
					case CastleBuildingMenuController.eAnswor.eCancel:
						buildMoveCancel() ;
						m_BuildingRotationList.ResetAnswer() ;
						break ;
					case CastleBuildingMenuController.eAnswor.eOK:
						buildMoveDecide() ;
						m_BuildingRotationList.ResetAnswer() ;
						break ;
					default:
						m_BuildingRotationList.UpdateDisp() ;
						break ;
					}
				}
				if(m_BGMove.magnitude > 1.0f)
				{
					m_GridManager.Move( m_BGMove );
					OnDragBuilding( getBuildingObject().m_ColliderObject );
				}
				else
				{
					m_BGMove = Vector2.zero;
				}
			}
			break ;
		//武将一覧表示の終了処理
		case eState.eCommanderDetail:
			// The commander list closes only on eBack. The state popped here was pushed when the
			// list was opened.
			CommanderDetailController.eAnswer detailAnswer = CommanderDetailController.Instance.GetAnswer();
			if( detailAnswer == CommanderDetailController.eAnswer.eBack )
			{
				eState back = m_StateStack.Pop();
				// Going back to the list reactivates the list object. Going back to main or friend
				// main shows the main object and replays the matching effect: the castle's saved
				// effectID for eMain, or m_FriendEffectID for eFriendMain. Any other popped state
				// leaves the commander list shown.
				if( back == eState.eList )
				{
					this.State = eState.eList;
					CommanderDetailController.Instance.Hide();
					m_List.gameObject.SetActive( true );
				}
				else if( back == eState.eMain || back == eState.eFriendMain )
				{
					this.State = back;
					CommanderDetailController.Instance.Hide();
					//城を表示
					m_MainObject.SetActive( true );
					
					if( m_State == eState.eMain )
					{
						m_GridManager.GetBGManager().SetEffectID( UserDataManager.Instance.GetSelectedCastleDataManager().effectID );
					}
					else if( m_State == eState.eFriendMain )
					{
						m_GridManager.GetBGManager().SetEffectID( m_FriendEffectID );
					}
					m_GridManager.GetBGManager().PlayEffect();
				}
			}
			break;
		//＜就任宝珠＞
		case eState.eWaitConfirmBuildingHouju:
			{
				// Closing returns to placement with the building menu shown again. Yes works out
				// the houju count from getBuildingCost, then either opens the shop prompt or
				// requests the exchange.
				CastleReduceTimeConfirmWindow.eAnswerState answerHouju = m_ReduceTimeConfirmWindow.GetAnswerState();
				if( answerHouju == CastleReduceTimeConfirmWindow.eAnswerState.eClose )
				{
					m_ReduceTimeConfirmWindow.Close();
					m_BGBarrier.DisableCollider();
					this.dispBuildingMenu();
					this.State = eState.eBuildPosSelect;
					
					CommonBlackBoardController.Instance.Hide();
				}
				else if( answerHouju == CastleReduceTimeConfirmWindow.eAnswerState.eYes )
				{
					m_ReduceTimeConfirmWindow.Close();
					
					//同期処理による遅延を防ぐためにローカルで買い物処理をする
					BuildingParam.Element building = BuildingParam.Get( getBuildingObject().GetID() );
					
					int cost = this.getBuildingCost();
					int needHoujuNum = BuildingUtil.CalcHoujuNumForBuilding( cost );
					
					//宝玉足りない
					if( needHoujuNum > UserDataManager.Instance.GetPlayerDataManager().ryo )
					{
						ConfirmWindow.Instance.SetSubTitle("宝玉不足");
						ConfirmWindow.Instance.SetText("宝玉が足りません。\nお店で購入しますか？");
						ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
						ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
						ConfirmWindow.Instance.Open();
						
						//元となる状態を記録しておく
						m_StateStack.Push( m_State );
						
						this.State = eState.eWaitConfirmJumpRyoShop;
					}
					else
					{
						LoadingIndicater.Instance.Activate(true);
						KickPlayerExchangeForBuilding( cost, needHoujuNum );
						
						this.State = eState.eWaitPlayerExchange;
					}
				}
			}
			break;
		//宝玉購入失敗用の状態（宝玉一覧ボタンむり→戻る）
		case eState.eWaitErrorBuildingShortRyo:
			{
				// On No, the popped state must be eStartBuildBegin or eBuildPosSelect for the
				// screen to return to placement. On Yes, a popped eWaitConfirmExtension reopens
				// the extension window, and the placement states return with houju use turned on.
				ConfirmWindow.eAnswer answerShortRyoForBuilding = ConfirmWindow.Instance.GetAnswer();
				if( answerShortRyoForBuilding == ConfirmWindow.eAnswer.eNo )
				{
					ConfirmWindow.Instance.Close();
					
					//ここで失敗だった場合の状態戻し・開放処理する
					eState back = m_StateStack.Pop();
					if( back == eState.eStartBuildBegin || back == eState.eBuildPosSelect )
					{
						CommonBlackBoardController.Instance.Hide();
						m_BGBarrier.DisableCollider();
						this.dispBuildingMenu();
						this.State = eState.eBuildPosSelect;
					}
				}
				else if( answerShortRyoForBuilding == ConfirmWindow.eAnswer.eYes )
				{
					ConfirmWindow.Instance.Close();
					
					//ここで失敗だった場合の状態戻し・開放処理する
					eState back = m_StateStack.Pop();
					if( back == eState.eWaitConfirmExtension )
					{
						m_BuildExtentionConfirmWindow.Open();
						this.State = eState.eWaitConfirmExtension;
					}
					else if( back == eState.eStartBuildBegin || back == eState.eBuildPosSelect )
					{
						CommonBlackBoardController.Instance.Hide();
						m_BGBarrier.DisableCollider();
						m_BuildingMenu.SetUseHouju( true );
						this.dispBuildingMenu();
						this.State = eState.eBuildPosSelect;
					}
				}
			}
			break;
		case eState.eWaitConfirmExtension:
			{
				// The extension cost comes from the BuildingParam entry whose ID is one above the
				// building's current ID. If that cost is above the zeni held, the houju confirm
				// window opens instead and this call returns.
				BuildExtentionConfirmWindow.eAnswerState answer = m_BuildExtentionConfirmWindow.GetAnswerState();
				bool isRyoDecide = false;
				if( answer == BuildExtentionConfirmWindow.eAnswerState.eRyo )
				{
					BuildingParam.Element nextBuilding = BuildingParam.Get( getBuildingObject().GetID()+1 );
					if( nextBuilding.m_Cost > UserDataManager.Instance.GetPlayerDataManager().zeni )
					{
						m_BuildExtentionConfirmWindow.Close();
						
						m_ReduceTimeConfirmWindow.SetupData( getBuildingObject(), CastleReduceTimeConfirmWindow.eDispState.eExtention );
						m_ReduceTimeConfirmWindow.Open();
						m_BuildExtentionConfirmWindow.Close();
						this.State = eState.eWaitConfirmExtensionHouju;
						return;
					}
					
					// お金を支払って拡張.
					UserDataManager.Instance.GetPlayerDataManager().zeni -= nextBuilding.m_Cost ;
					m_EstateDisp.UpdateDisp();
					
					getBuildingObject().StartExtension();
					SoundManager.Instance.PlaySe( 3, 1.0f, 1.0f ) ;

					isRyoDecide = true;
					if( TutorialMainManager.Instance != null )
					{
						//次のチュートリアルへ
						TutorialMainManager.Instance.gotoNextState();
					}
				}
				// A close without paying also sets the flag, so both outcomes leave through the
				// shared exit below.
				if( answer == BuildExtentionConfirmWindow.eAnswerState.eClose )
				{
					getBuildingObject().SetSelected(false);
					isRyoDecide = true;
				}
				if( isRyoDecide == true )
				{
					CommonBlackBoardController.Instance.Hide();
					m_BuildExtentionConfirmWindow.Close();
					//選択状態を元に戻しておく(遅延処理のせいで拡張を実行していないと建物情報をすぐに開放しても一瞬見えていたので)
					eState back = m_StateStack.Pop();
					// The popped state decides how the screen looks on return. eMain fades all
					// buttons out and uses sprite A_02; anything else uses A_03 and shows the
					// parameters.
					if( back == eState.eMain )
					{
						FadeAllButton(false);
						m_SpriteView.spriteName = "UI_main_button_A_02";
					}
					else
					{
						m_SpriteView.spriteName = "UI_main_button_A_03";
						FadeParam(true) ;
					}
					
					FadeMainViewButton( false );
					
					m_NextState = back;
					
					this.State = eState.eWaitTween;
					clearBuildingList();
					
					m_BGBarrier.DisableCollider();
					CastleStorehouse.Instance.Disp();
				}
				break;
			}
		//＜拡張宝珠＞
		case eState.eWaitConfirmExtensionHouju:
			{
				CastleReduceTimeConfirmWindow.eAnswerState answer = m_ReduceTimeConfirmWindow.GetAnswerState();
				// Closing the houju window goes back to the extension window, not the main screen.
				if( answer == CastleReduceTimeConfirmWindow.eAnswerState.eClose )
				{
					m_ReduceTimeConfirmWindow.Close();
					m_BuildExtentionConfirmWindow.Open();
					this.State = eState.eWaitConfirmExtension;
				}
				else if( answer == CastleReduceTimeConfirmWindow.eAnswerState.eYes )
				{
					m_ReduceTimeConfirmWindow.Close();
					
					//同期処理による遅延を防ぐためにローカルで買い物処理をする
					BuildingParam.Element nextBuilding = BuildingParam.Get( getBuildingObject().GetID()+1 );
					
					// The houju for an extension are computed from the next level's cost. When
					// they are short, the state is pushed so the shop flow can return here.
					int needHoujuNum = BuildingUtil.CalcHoujuNumForBuilding( nextBuilding.m_Cost );
					
					//宝玉足りない
					if( needHoujuNum > UserDataManager.Instance.GetPlayerDataManager().ryo )
					{
						ConfirmWindow.Instance.SetSubTitle("宝玉不足");
						ConfirmWindow.Instance.SetText("宝玉が足りません。\nお店で購入しますか？");
						ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
						ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
						ConfirmWindow.Instance.Open();
						
						//元となる状態を記録しておく
						m_StateStack.Push( m_State );
						
						this.State = eState.eWaitConfirmJumpRyoShop;
					}
					else
					{
						//宝玉で買い物してからコールバック
						LoadingIndicater.Instance.Activate(true);
						KickPlayerExchangeForExtention( nextBuilding.m_Cost, needHoujuNum );
						
						this.State = eState.eWaitPlayerExchange;
					}
				}
				
				break;
			}
		//確認用
		case eState.eWaitConfirmExtentionBuildingStore:
			{
				//建物収納拡張
				UseGemConfirmWindow.eAnswerState answerGem = UseGemConfirmWindow.Instance.GetAnswerState();
				// Closing the gem window brings back the building's edit menu in eEditBuilding.
				if( answerGem == UseGemConfirmWindow.eAnswerState.eClose )
				{
					m_UIBarrier.SetActive( false );
					UseGemConfirmWindow.Instance.Close();
					
					CommonBlackBoardController.Instance.Hide();
					m_BuildingMenu.Disp( getBuildingObject(), true );
					this.State = eState.eEditBuilding;
				}
				else if( answerGem == UseGemConfirmWindow.eAnswerState.eYes )
				{
					UseGemConfirmWindow.Instance.Close();
					// In these checks, element 2 of bldgStorage acts as the ceiling for extra
					// capacity and element 0 as the gem price. Reaching the ceiling shows an
					// error, clears the selection and returns.
					if( GlobalData.GetInstance().playerGet.extraBldgStorCapacity >= GlobalData.GetInstance().playerLogin.bldgStorage[2] )
					{
						// 追加収容数が上限に達しているので、これ以上増えないことを表示する.
						ErrorWindow.Instance.SetText( "これ以上建物倉庫を\n拡張できません。" );
						ErrorWindow.Instance.Open();
						
						State = eState.eWaitErrorWindow;
						getBuildingObject().SetSelected( false );
						clearBuildingList();
						return ;
					}
					
					// With too few gems, this state is pushed and the shop prompt opens.
					// eWaitConfirmJumpRyoShop and the shop states later pop it to reopen this
					// window.
					if( UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().playerLogin.bldgStorage[0] )
					{
						// 建物倉庫拡張ウインドウで図鑑ボタン同様に宝玉が足りないので、宝玉購入へ.
						ConfirmWindow.Instance.SetText( "宝玉が足りません。\nお店で購入しますか？" );
						ConfirmWindow.Instance.SetSubTitle( "宝玉不足" );
						ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes ) ;
						ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo ) ;
						ConfirmWindow.Instance.Open();
						
						m_StateStack.Push( m_State );
						
						this.State = eState.eWaitConfirmJumpRyoShop ;
						return ;
					}
					// The request runs with the loading indicator on, and the state stays
					// unchanged until its callback fires. The callback goes back to the edit menu
					// whether or not an error happened.
					LoadingIndicater.Instance.Activate( true );
					GameServer.Player.Increase_Building_Storage_Capacity(
						new Callback( (RDHBase rd) =>
					    {
							LoadingIndicater.Instance.Deactivate() ;
							if( rd.IsErrorHappened() == true )
							{
								// エラー発生
							}
							else
							{
								RDHPlayerIncrease_Building_Storage_Capacity	rdhLot = (RDHPlayerIncrease_Building_Storage_Capacity)rd ;
								GameServer.eResult code = (GameServer.eResult)rdhLot.resultCode ;
								
								// Storage extras are updated for any response without an error.
								// The capacity and gem count change only when the result code is
								// SUCCESS.
								GlobalData.GetInstance().UpdateStorageExtra( rdhLot.bldgStorage);
								
								if( code == GameServer.eResult.SUCCESS )
								{
									// 正常終了時のみ更新されるパラメータ.
									RDHTypes.Player	playerGet = GlobalData.GetInstance().playerGet ;
									playerGet.extraBldgStorCapacity		= rdhLot.extraBldgStorCapacity ;
									GlobalData.GetInstance().playerGet = playerGet ;
									// The gem count is rebuilt from the two parts in the response;
									// for example, 30 limited plus 70 unlimited gives 100.
									UserDataManager.Instance.GetPlayerDataManager().ryo = rdhLot.limitedRyo + rdhLot.unlimitedRyo ;

									m_EstateDisp.UpdateDisp();
								}
							}
							m_UIBarrier.SetActive( false );
							UseGemConfirmWindow.Instance.Close();
							CommonBlackBoardController.Instance.Hide();
							m_BuildingMenu.Disp( getBuildingObject(), true );
							this.State = eState.eEditBuilding;
						}
							
					), GameServer.eRetry.DialogCancel, null ) ; // (追加収容数の増加処理)<リトライなし>
				}
				break;
			}
		//＜取り壊し確認＞
		case eState.eWaitConfirmDestruct:
			{
				// Yes and Close take the same exit below; only Yes pays out and starts the
				// demolition.
				BuildDestructConfirmWindow.eAnswerState answer = m_BuildDestructConfirmWindow.GetAnswerState();
				//取り壊しが行われてなくても結果は同じ
				if( answer == BuildDestructConfirmWindow.eAnswerState.eYes || answer == BuildDestructConfirmWindow.eAnswerState.eClose )
				{
					m_BuildDestructConfirmWindow.Close();
					
					if( answer == BuildDestructConfirmWindow.eAnswerState.eYes )
					{
						// 実際に取り壊しに入る.
						BuildingParam.Element building = BuildingParam.Get( getBuildingObject().GetID() );
						LevelParam.Element level = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level );
						// If the refund would push zeni past the level's trade_max, a second
						// confirmation opens and the state is not popped yet. For example, 9,000
						// zeni plus a 2,000 refund makes 11,000, which is above a limit of 10,000.
						if( UserDataManager.Instance.GetPlayerDataManager().zeni + building.m_DestroyCost > level.trade_max )
						{
							// 既存の建物などによって取壊し金が貰えないレベルの時はwindowを表示
							m_BuildDestructConfirmWindow.Close();
							
							ConfirmWindow.Instance.SetText( "取壊しで両を回収すると\n所持限界を超えます。\n超えた分は切り捨てられますが、\nそれでも取り壊しますか？" );
							ConfirmWindow.Instance.SetSubTitle( "取壊し確認" );
							ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
							ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
							ConfirmWindow.Instance.Open();
							
							this.State = eState.eWaitConfirmOverLimitRyoForDestruct ;
							return;
						}
						// The refund is added before the destroy effect is registered and
						// demolition starts.
						UserDataManager.Instance.GetPlayerDataManager().AddZeni( building.m_DestroyCost );
						m_EstateDisp.UpdateDisp();
						
						// 取り壊しエフェクト終了イベントの登録.
						playBuildingDestroyEffect() ;
						
						// 取り壊す.
						getBuildingObject().StartDestruct();
					}
					else if( answer == BuildDestructConfirmWindow.eAnswerState.eClose )
					{
						// 取り壊しに入らなかった場合のキャンセル演出.
						// 取り壊しキャンセルは他にも色々あって不参加の場合は選ばれ直すことになるので、ここでの演出になる.
						destroyBuildingDestroyEffect() ;
						
						// 選択中リセット.
						getBuildingObject().SetSelected( false );
					}
					
					//選択状態を元に戻しておく(遅延処理のせいで取り壊しを実行していないと建物情報をすぐに開放しても一瞬見えていたので)
					eState back = m_StateStack.Pop();
					// The return look follows the popped state: eMain uses A_02 and fades all
					// buttons, and anything else uses A_03 and shows the parameters.
					if( back == eState.eMain )
					{
						FadeAllButton(false);
						m_SpriteView.spriteName = "UI_main_button_A_02";
					}
					else
					{
						m_SpriteView.spriteName = "UI_main_button_A_03";
						FadeParam(true) ;
					}
					FadeMainViewButton( false );
					
					m_NextState = back;
					
					this.State = eState.eWaitTween;
					clearBuildingList();
					
					m_BGBarrier.DisableCollider();
					CommonBlackBoardController.Instance.Hide();
					CastleStorehouse.Instance.Disp();
				}
			}
			break;
		case eState.eWaitConfirmOverLimitRyoForDestruct:
			{
				// No cancels the demolition and drops its effect; Yes pays out and demolishes
				// despite the limit. Either answer takes the same exit, which pops the state
				// pushed before the first confirmation.
				ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer() ;
				bool isDecideBuildingDestruct = false ;
				if( answer == ConfirmWindow.eAnswer.eNo )
				{
					isDecideBuildingDestruct = true ;
					
					// 選択中リセット.
					getBuildingObject().SetSelected( false );
					
					// 取り壊しエフェクトを破棄する.
					destroyBuildingDestroyEffect() ;
				}
				else if( answer == ConfirmWindow.eAnswer.eYes )
				{
					isDecideBuildingDestruct = true ;
					
					BuildingParam.Element building = BuildingParam.Get( getBuildingObject().GetID() );
					UserDataManager.Instance.GetPlayerDataManager().AddZeni( building.m_DestroyCost );
					m_EstateDisp.UpdateDisp();

					// 取り壊しエフェクト終了イベントの登録.
					playBuildingDestroyEffect() ;
					
					// 取り壊す.
					getBuildingObject().StartDestruct();
				}
				
				if( isDecideBuildingDestruct == true )
				{
					ConfirmWindow.Instance.Close();
					
					//選択状態を元に戻しておく(遅延処理のせいで取り壊しを実行していないと建物情報をすぐに開放しても一瞬見えていたので)
					eState back = m_StateStack.Pop();
					if( back == eState.eMain )
					{
						FadeAllButton( false );
						m_SpriteView.spriteName = "UI_main_button_A_02";
					}
					else
					{
						m_SpriteView.spriteName = "UI_main_button_A_03";
						FadeParam( true ) ;
					}
					
					FadeMainViewButton( false );
					
					m_NextState = back;
					
					this.State = eState.eWaitTween;
					clearBuildingList();
					
					m_BGBarrier.DisableCollider();
					CommonBlackBoardController.Instance.Hide();
					CastleStorehouse.Instance.Disp();
				}
			}
			break;
			//建物情報終了待ち
		case eState.eWaitBuildingInfo:
			{
				CastleBuildingInfoWindow.eAnswerState state = m_BuildingInfoWindow.GetAnswerState();
				// Closing the building info window clears the selection and returns to the popped
				// state through eWaitTween.
				if( state == CastleBuildingInfoWindow.eAnswerState.eClose )
				{
					m_BuildingInfoWindow.Close();
					getBuildingObject().SetSelected(false);
					
					//選択状態を元に戻しておく(遅延処理のせいで減らし中に閉じて一瞬建物情報が見えるのを防ぐ)
					eState back = m_StateStack.Pop();
					
					if( back == eState.eMain )
					{
						FadeAllButton(false);
						m_SpriteView.spriteName = "UI_main_button_A_02";
					}
					else
					{
						m_SpriteView.spriteName = "UI_main_button_A_03";
						FadeParam(true) ;
					}
					
					FadeMainViewButton( false );
					
					m_NextState = back;
					
					this.State = eState.eWaitTween;
					clearBuildingList();
					
					m_BGBarrier.DisableCollider();
					CommonBlackBoardController.Instance.Hide();
					CastleStorehouse.Instance.Disp();
				}
			}
			break;
			// 時間減らし確定してからコンファーム入る.
		case eState.eReduceTime:
			{
				// With an empty building list this state does nothing. The building counts as
				// finished if it no longer exists or is idle, which ends the reduce-time menu even
				// without an answer.
				if ( isBuildingListEmpty() ) break;
				bool isEnd = false;
				// 建物を外から非表示にされたら消えているので、有り得ないけど、強制的に終了させる.
				if ( m_BuildingObjectManager.IsExistObject( getBuildingObject() ) == false
				    || getBuildingObject().GetState() == BuildingObject.eState.eIdle ) isEnd = true;
				
				switch( m_BuildingMenu.GetAnswor() )
				{
				// Info and reduce time both hide the menu and return at once. The stack is left
				// untouched so the next window can pop it.
				case CastleBuildingMenuController.eAnswor.eInfo:
					//情報
					// 減らし表示を抜けて、城マークへ.情報
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
					m_BGBarrier.EnableCollider();
					m_BuildingInfoWindow.SetupData( getBuildingObject().GetBuildingData() );
					m_BuildingInfoWindow.Open();
					this.State = eState.eWaitBuildingInfo;
					m_BuildingMenu.Hide();
					return;
				case CastleBuildingMenuController.eAnswor.eReduceTime:
					// 時間減らし表示.
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
					m_BGBarrier.EnableCollider();
					m_ReduceTimeConfirmWindow.SetupData( getBuildingObject(), CastleReduceTimeConfirmWindow.eDispState.eReduceTime );
					m_ReduceTimeConfirmWindow.Open();
					this.State = eState.eWaitConfirmReduceTime;
					m_BuildingMenu.Hide();
					
					if( TutorialMainManager.Instance != null )
					{
						//次のチュートリアルへ
						TutorialMainManager.Instance.gotoNextState();
					}
					return;
				case CastleBuildingMenuController.eAnswor.eCancel:
					isEnd = true;
					break;
				}
				// When the menu ends, the highlight is cleared only if the building still exists.
				// The popped state is then restored through eWaitTween.
				if( isEnd == true )
				{
					if( m_BuildingObjectManager.IsExistObject( getBuildingObject() ) == true )
					{
						// 選択中リセット.
						getBuildingObject().SetHilighted( false );
					}
					
					// 外部から建物が消されても大丈夫なようにここの状態で戻す.
					eState back = m_StateStack.Pop();
					if( back == eState.eMain )
					{
						this.FadeAllButton(false);
						m_SpriteView.spriteName = "UI_main_button_A_02";
					}
					else
					{
						m_SpriteView.spriteName = "UI_main_button_A_03";
						FadeParam( true ) ;
					}
					FadeMainViewButton( false );
					m_NextState = back;
					this.State = eState.eWaitTween;
					
					m_BuildingMenu.Hide();
					
					clearBuildingList();
					m_GridManager.HideLine();
					CastleStorehouse.Instance.Disp();
				}
				else
				{
					break;
				}
			}
			break;
		case eState.eWaitConfirmReduceTime:
			{
				bool isEnd = false;
				// 建物を外から非表示にされたら消えているので、有り得ないけど、強制的に終了させる.
				if ( m_BuildingObjectManager.IsExistObject( getBuildingObject() ) == false 
				    || getBuildingObject().GetState() == BuildingObject.eState.eIdle ) isEnd = true;
				// isHaveApi records that a server request was started, which changes how the
				// window ends below.
				bool isHaveApi = false;
				
				CastleReduceTimeConfirmWindow.eAnswerState answer = m_ReduceTimeConfirmWindow.GetAnswerState();
				if( answer == CastleReduceTimeConfirmWindow.eAnswerState.eYes )
				{
					//宝玉に余裕があるかをさらにチェック
					int reduceTimeHoujuNum = 0;
					
					// The houju cost is based on the extension time when the building is waiting
					// on an extension, and on the building time otherwise.
					if( getBuildingObject().GetState() == BuildingObject.eState.eWaitExtention )
					{
						//拡張の場合は拡張の方の時間を宝珠に変換
						reduceTimeHoujuNum = BuildingUtil.CalcHoujuNumForReduceTime( (int)getBuildingObject().CalcExtentionTime() );
					}
					else
					{
						//建物本体の建築の場合は建物本体の時間を宝珠に変換
						reduceTimeHoujuNum = BuildingUtil.CalcHoujuNumForReduceTime( (int)getBuildingObject().CalcBuildingTime() );
					}
					
					//宝玉足りない
					if( reduceTimeHoujuNum > UserDataManager.Instance.GetPlayerDataManager().ryo )
					{
						//宝玉足りないので失敗
						ConfirmWindow.Instance.SetSubTitle("宝玉不足");
						ConfirmWindow.Instance.SetText("宝玉が足りません。\nお店で購入しますか？");
						ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
						ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
						ConfirmWindow.Instance.Open();
	
						m_ReduceTimeConfirmWindow.Close();
						
						//元となる状態を記録しておく
						m_StateStack.Push( m_State );
						
						this.State = eState.eWaitConfirmJumpRyoShop;
						
						return;
					}
					else
					{
						// Outside the tutorial, the exchange is requested. During the tutorial no
						// request is made, and ryo is reduced locally by the tutorial's
						// dispBuildTime.
						if ( TutorialMainManager.Instance == null )
						{
							if( getBuildingObject().GetState() == BuildingObject.eState.eWaitExtention )
							{
								//拡張の場合は拡張の方の時間を宝珠に変換して支払い
								KickPlayerExchangeForReduceTime( (int)getBuildingObject().CalcExtentionTime(), reduceTimeHoujuNum );
							}
							else
							{
								//建物本体の建築の場合は建物本体の時間を宝珠に変換して支払い
								KickPlayerExchangeForReduceTime( (int)getBuildingObject().CalcBuildingTime(), reduceTimeHoujuNum );
							}
							
							isHaveApi = true;
						}
						else
						{
							// チュートリアル中は特別な処理をしないが、総合ダイアログが開いている.
							// チュートリアルの総合ダイアログを閉じると焦りアイコンが消える演出がおかしいので、回避.
							m_ReduceTimeConfirmWindow.Close();
							UserDataManager.Instance.GetPlayerDataManager().ryo -= (int)TutorialMainManager.Instance.dispBuildTime ;
							m_EstateDisp.UpdateDisp();
						}
					}
					
					isEnd = true;

					if( TutorialMainManager.Instance != null )
					{
						//チュートリアルで次へ
						TutorialMainManager.Instance.gotoNextState();
					}
				}
				else if( answer == CastleReduceTimeConfirmWindow.eAnswerState.eClose )
				{
					isEnd = true;
				}
				
				// With a pending request, the state goes to eWaitTownReduceTime, which does
				// nothing here, and the stack is left as it is. Otherwise the popped state is
				// restored through eWaitTween.
				if( isEnd == true )
				{
					// 減らすウインドウ終了.
					CommonBlackBoardController.Instance.Hide();
					CastleStorehouse.Instance.Disp();
					
					// 外部から建物が消されても大丈夫なようにここの状態で戻す.
					if( m_BuildingObjectManager.IsExistObject( getBuildingObject() ) == true )
					{
						getBuildingObject().SetHilighted(false);
					}

					//API処理をただちに始める場合とそうでない場合が存在してそれぞれ処理が分断されているので
					//Noやキャンセルの場合はメインに戻すが、YESの場合はメインに戻すことはしない
					if( isHaveApi == true )
					{
						//API処理実行へ
						this.State = eState.eWaitTownReduceTime;
						m_ReduceTimeConfirmWindow.Close();
						LoadingIndicater.Instance.Activate( true );
					}
					else
					{
						eState back = m_StateStack.Pop();
						if( back == eState.eMain )
						{
							this.FadeAllButton(false);
							m_SpriteView.spriteName = "UI_main_button_A_02";
						}
						else
						{
							m_SpriteView.spriteName = "UI_main_button_A_03";
							FadeParam( true ) ;
						}
						FadeMainViewButton( false );
						m_NextState = back;
						this.State = eState.eWaitTween;
						
						clearBuildingList();
						m_GridManager.HideLine();
						
						m_ReduceTimeConfirmWindow.Close();
						
						m_BGBarrier.DisableCollider();
					}
				}
			}
			break;
		case eState.eLocation:
			// The location screen is stepped on each call. On eEnd the blackboard is hidden, and
			// the exit waits until the blackboard reports eHide, which may take several calls.
			m_LocationManager.UpdateMain();
			if( m_LocationManager.GetState() == LocationManager.eState.eEnd )
			{
				// プレイヤー情報表示
				m_EstateDisp.UpdateDisp() ;
				
				// 黒板非表示
				if( CommonBlackBoardController.Instance.GetState() == CommonBlackBoardController.eState.eDisp )
				{
					CommonBlackBoardController.Instance.Hide();
				}

				if( CommonBlackBoardController.Instance.GetState() == CommonBlackBoardController.eState.eHide )
				{
					UpdateBadge() ;
					m_BGBarrier.DisableCollider();
					m_NextState = eState.eMain;
					this.State = eState.eWaitTween;
					SetBalloonBattleActive(true);
				}
			}
			break;
		case eState.eWaitErrorWindow:
			// After the error button is pressed, a popped eMapView returns to the map view with
			// sprite A_03. Any other popped state returns to main with A_02.
			if ( ErrorWindow.Instance.IsPushButton() == true )
			{
				CommonBlackBoardController.Instance.Hide();
				m_UIBarrier.SetActive( false );
				ErrorWindow.Instance.Close();
				this.State = eState.eWaitTween;
				eState back = m_StateStack.Pop();
				if( back == eState.eMapView )
				{
					//城見設定もどす
					m_SpriteView.spriteName = "UI_main_button_A_03";
					m_NextState = eState.eMapView;
					FadeParam( true );
				}
				else
				{
					FadeAllButton( false );
					m_SpriteView.spriteName = "UI_main_button_A_02";
					m_NextState = eState.eMain;
				}
				FadeMainViewButton( false );
			}
			break;
		case eState.eWaitConfirmAdult:
			{
				ChargeConfirmWindow.eAnswerState answer = ChargeConfirmWindow.Instance.GetAnswerState() ;
				// Close or No pops the state that led to the charge check and reopens that state's
				// window. A state not listed here only hides the blackboard.
				if ( answer == ChargeConfirmWindow.eAnswerState.eClose || answer == ChargeConfirmWindow.eAnswerState.eNo )
				{
					ChargeConfirmWindow.Instance.Close() ;
					
					eState state = m_StateStack.Pop();
					m_UIBarrier.SetActive( false );
					if( state == eState.eWaitConfirmBuildingHouju )
					{
						m_ReduceTimeConfirmWindow.Open();
						this.State = eState.eWaitConfirmBuildingHouju;
					}
					else if( state == eState.eWaitConfirmExtensionHouju )
					{
						m_ReduceTimeConfirmWindow.Open();
						this.State = eState.eWaitConfirmExtensionHouju;
					}
					else if( state == eState.eWaitConfirmReduceTime )
					{
						m_ReduceTimeConfirmWindow.Open();
						this.State = eState.eWaitConfirmReduceTime;
					}
					else if( state == eState.eWaitConfirmBGHouju )
					{
						m_ReduceTimeConfirmWindow.Open();
						this.State = eState.eWaitConfirmBGHouju;
					}
					else if( state == eState.eWaitConfirmEffectHouju )
					{
						m_ReduceTimeConfirmWindow.Open();
						this.State = eState.eWaitConfirmEffectHouju;
					}
					else if( state == eState.eWaitConfirmExtentionBuildingStore )
					{
						UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eBuildingStoreLimitIncleaseForTown );
						UseGemConfirmWindow.Instance.Open();
						this.State = eState.eWaitConfirmExtentionBuildingStore;
					}
					else
					{
						CommonBlackBoardController.Instance.Hide();
					}
				}
				else if( answer == ChargeConfirmWindow.eAnswerState.eYes )
				{
					// Yes saves the adult flag when its box is checked, then opens the gem shop
					// with false.
					if( ChargeConfirmWindow.Instance.IsCheckedAdult() == true )
					{
						LocalSaveDataManager.Instance.GetSystemData().adult = true ;
						LocalSaveDataManager.Instance.SaveSystem() ;
					}
					ChargeConfirmWindow.Instance.Close() ;
					OpenRyoShop( false );
					m_UIBarrier.SetActive( false );
				}
				// Whichever branch ran above, once the charge window reports closed the state is
				// set to eMain.
				if( ChargeConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					this.State = eState.eMain;
				}
			}
			break;
		case eState.eWaitShopGetList:
			{
				CommonChargeMenu.eAnswerState answer = CommonChargeMenu.Instance.GetAnswerState() ;
				// eReady opens the shop menu. eError pops the saved state, refreshes the estate
				// display and reopens the confirm window that state needs.
				if( answer == CommonChargeMenu.eAnswerState.eReady )
				{
					CommonChargeMenu.Instance.Setup();
					CommonChargeMenu.Instance.Open();

					this.State = eState.eWaitRyoShop;
				}
				else if( answer == CommonChargeMenu.eAnswerState.eError )
				{
					//レスポンスが失敗だった場合
					eState state = m_StateStack.Pop();
					this.State = state;
					
					// 正常に我楽多数を取れなかったので、画面表示を修正
					m_EstateDisp.Setup() ;
					
					//元に戻す
					if( state == eState.eWaitConfirmReduceTime )
					{
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
						m_ReduceTimeConfirmWindow.SetupData( getBuildingObject(), CastleReduceTimeConfirmWindow.eDispState.eReduceTime );
						m_ReduceTimeConfirmWindow.Open();
					}
					else if( state == eState.eWaitConfirmBuildingHouju )
					{
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
						m_ReduceTimeConfirmWindow.SetupData( getBuildingObject(), CastleReduceTimeConfirmWindow.eDispState.eBuilding );
						m_ReduceTimeConfirmWindow.Open();
					}
					else if( state == eState.eWaitConfirmExtensionHouju )
					{
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
						m_ReduceTimeConfirmWindow.SetupData( getBuildingObject(), CastleReduceTimeConfirmWindow.eDispState.eExtention );
						m_ReduceTimeConfirmWindow.Open();
					}
					else if( state == eState.eWaitConfirmBGHouju )
					{
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
						m_ReduceTimeConfirmWindow.SetupData( m_SelectedBGID );
						m_ReduceTimeConfirmWindow.Open();
					}
					else if( state == eState.eWaitConfirmEffectHouju )
					{
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
						m_ReduceTimeConfirmWindow.SetupData( m_SelectedEffectID );
						m_ReduceTimeConfirmWindow.Open();
					}
					else
					{
						CommonBlackBoardController.Instance.Hide();
					}
				}
			}
			break;
		case eState.eWaitRyoShop:
			{
				CommonChargeMenu.eAnswerState answerChargeMenu = CommonChargeMenu.Instance.GetAnswerState();
				// Leaving the shop pops the saved state, refreshes the estate display and reopens
				// that state's window behind the blackboard. The building case uses
				// openBuildingConfirmWindow instead of setting up the window here.
				if( answerChargeMenu == CommonChargeMenu.eAnswerState.eBack )
				{
					CommonChargeMenu.Instance.Close();
					
					//状態戻し
					eState state = m_StateStack.Pop();
					this.State = state;
					
					// 画面表示を更新
					m_EstateDisp.Setup() ;
					
					//元に戻す
					if( state == eState.eWaitConfirmReduceTime )
					{
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
						m_ReduceTimeConfirmWindow.SetupData( getBuildingObject(), CastleReduceTimeConfirmWindow.eDispState.eReduceTime );
						m_ReduceTimeConfirmWindow.Open();
					}
					else if( state == eState.eWaitConfirmBuildingHouju )
					{
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
						openBuildingConfirmWindow();
					}
					else if( state == eState.eWaitConfirmExtensionHouju )
					{
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
						m_ReduceTimeConfirmWindow.SetupData( getBuildingObject(), CastleReduceTimeConfirmWindow.eDispState.eExtention );
						m_ReduceTimeConfirmWindow.Open();
					}
					else if( state == eState.eWaitConfirmBGHouju )
					{
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
						m_ReduceTimeConfirmWindow.SetupData( m_SelectedBGID );
						m_ReduceTimeConfirmWindow.Open();
					}
					else if( state == eState.eWaitConfirmEffectHouju )
					{
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
						m_ReduceTimeConfirmWindow.SetupData( m_SelectedEffectID );
						m_ReduceTimeConfirmWindow.Open();
					}
					else if( state == eState.eWaitConfirmExtentionBuildingStore )
					{
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
						UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eBuildingStoreLimitIncleaseForTown );
						UseGemConfirmWindow.Instance.Open();
					}
				}
			}
			break;
		case eState.eWaitConfirmJumpRyoShop:
			{
				//宝玉不足ダイアログから進んできて、宝玉をすでに買う状態か、状態を戻して終了するかのどちらか
				ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer() ;
				// Yes opens the shop with true and leaves the stack for the shop states to pop. No
				// pops the stack here and reopens the matching window.
				if( answer == ConfirmWindow.eAnswer.eYes )
				{
					ConfirmWindow.Instance.Close();
					OpenRyoShop( true );
				}
				else if( answer == ConfirmWindow.eAnswer.eNo )
				{
					eState state = m_StateStack.Pop();
					if( state == eState.eWaitConfirmBuildingHouju )
					{
						ConfirmWindow.Instance.Close();
						m_ReduceTimeConfirmWindow.Open();
						this.State = eState.eWaitConfirmBuildingHouju;
					}
					else if( state == eState.eWaitConfirmExtensionHouju )
					{
						ConfirmWindow.Instance.Close();
						m_ReduceTimeConfirmWindow.Open();
						this.State = eState.eWaitConfirmExtensionHouju;
					}
					else if( state == eState.eWaitConfirmReduceTime )
					{
						ConfirmWindow.Instance.Close();
						m_ReduceTimeConfirmWindow.Open();
						this.State = eState.eWaitConfirmReduceTime;
					}
					else if( state == eState.eWaitConfirmBGHouju )
					{
						ConfirmWindow.Instance.Close();
						m_ReduceTimeConfirmWindow.Open();
						this.State = eState.eWaitConfirmBGHouju;
					}
					else if( state == eState.eWaitConfirmEffectHouju )
					{
						ConfirmWindow.Instance.Close();
						m_ReduceTimeConfirmWindow.Open();
						this.State = eState.eWaitConfirmEffectHouju;
					}
					else if( state == eState.eWaitConfirmExtentionBuildingStore )
					{
						ConfirmWindow.Instance.Close();
						UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eBuildingStoreLimitIncleaseForTown );
						UseGemConfirmWindow.Instance.Open();
						this.State = eState.eWaitConfirmExtentionBuildingStore;
					}
					else
					{
						// For any other popped state the screen goes back to main. State is set to
						// eMain and then to eWaitTween, so the later assignment is the one that
						// stays, with m_NextState set to eMain.
						CommonBlackBoardController.Instance.Hide();
						ConfirmWindow.Instance.Close();
						this.State = eState.eMain;
						
						getBuildingObject().SetHilighted(false);
						FadeAllButton(false);
						FadeMainViewButton( false );
						m_SpriteView.spriteName = "UI_main_button_A_02";
						m_NextState = eState.eMain;
						this.State = eState.eWaitTween;
						
						clearBuildingList();
						m_BGBarrier.DisableCollider();
					}
				}
			}
			break;
		// These waiting states do nothing in this method.
		case eState.eWaitTownReduceTime:
			break;
		case eState.eWaitTownVisit:
			break;
		case eState.eWaitLikeSend:
			break;

		// Once the background has loaded, an eBGPreview target shows the background menu and
		// enters the preview. Any other target fades the buttons and leaves through eWaitTween
		// toward m_NextState.
		case eState.eWaitLoadBG:
			// 背景のロード待ち
			if ( m_GridManager.GetBGManager().IsLoading() ) return;
			
			LoadingIndicater.Instance.Deactivate();
			m_UIBarrier.SetActive( false );
			
			if( m_NextState == eState.eBGPreview )
			{
				//背景プレビュー時
				m_BuildingMenu.Disp( m_SelectedBGID );
				m_bBuildSelectEnable = true;
				this.CloseList(true);
				
				FadeAllButton( true );
				FadeMainViewButton( true );
				this.State = m_NextState;
			}
			else
			{
				FadeAllButton( false );
				FadeMainViewButton( false );
				m_SpriteView.spriteName = "UI_main_button_A_02";
				this.State = eState.eWaitTween;
			}
			break;
		case eState.eWaitSelectDirection:
			BuildDirectionSelectWindow.eAnswerState answerDirectionSelect = m_BuildDirectionSelectWindow.GetAnswerState();
			// Closing without a choice and pushing a direction both clear the selection and return
			// to main through eWaitTween. Only ePushed applies the chosen chip state first.
			if ( answerDirectionSelect == BuildDirectionSelectWindow.eAnswerState.eClose )
			{
				getBuildingObject().SetSelected( false );
				clearBuildingList();
				m_BuildDirectionSelectWindow.Close();
				FadeAllButton(false);
				FadeMainViewButton( false );
				m_SpriteView.spriteName = "UI_main_button_A_02";
				this.State = eState.eWaitTween;
				m_NextState = eState.eMain;
			}
			else if ( answerDirectionSelect == BuildDirectionSelectWindow.eAnswerState.ePushed )
			{
				// 向き指定決定.
				getBuildingObject().SetChipState( m_BuildDirectionSelectWindow.GetAnswerDirection() );

				// 選択中リセット
				getBuildingObject().SetSelected( false );
				clearBuildingList();
				m_BuildDirectionSelectWindow.Close();
				
				FadeAllButton(false);
				FadeMainViewButton( false );
				m_SpriteView.spriteName = "UI_main_button_A_02";
				this.State = eState.eWaitTween;
				m_NextState = eState.eMain;
			}
			break;
		case eState.eWaitScrollDirection:
			m_ScrollDirectionController.UpdateMain();
			// eEnd refreshes the missions, badge, player panel, estate and quest balloon, and
			// hides the blackboard. eUpdatePlayerState refreshes only the panels and the badge.
			CastleScrollDirectionController.eAnswer scrollDirectionAnswer = m_ScrollDirectionController.GetAnswer();
		
			if( scrollDirectionAnswer == CastleScrollDirectionController.eAnswer.eEnd )
			{
				UserDataManager.Instance.GetMissionManager().CreateMissionList();
				UserDataManager.Instance.GetMissionManager().RegularJudge();
				UpdateBadge() ;
				m_PlayerInfo.UpdateDisp( m_BuildingObjectManager.GetCastleObject().GetID() );
				m_EstateDisp.UpdateDisp();
				m_BalloonQuest.Setup();
				CommonBlackBoardController.Instance.Hide() ;
			}
			else if( scrollDirectionAnswer == CastleScrollDirectionController.eAnswer.eUpdatePlayerState )
			{
				//実績ボーナスの時のみ通る
				m_PlayerInfo.UpdateDisp( m_BuildingObjectManager.GetCastleObject().GetID() );
				m_EstateDisp.UpdateDisp();
				UpdateBadge() ;
			}
			
			
			// The exit test relies on the enum order: any blackboard state at or after eHide ends
			// the scroll wait.
			if( CommonBlackBoardController.Instance.GetState() >= CommonBlackBoardController.eState.eHide )
			{
				//演出終わったら終了する
				this.State = eState.eMain;
				m_UIBarrier.SetActive( false );
			}
			break;
		// Chip states are reverted once per request. The move to m_NextState then waits until the
		// right, view, left and bottom button tweens and the list tween have all stopped.
		case eState.eWaitTween:
			// メインに戻るとき回転させていた建築物を正位置に戻す
			if ( m_bRevertChipState )
			{
				BuildingObject.AllRevertChipState();
				m_bRevertChipState	= false ;
			}

			// Tween終了待ち
			if ( m_bRightButtonTween == false
				 && m_bViewButtonTween == false
				 && m_bLeftButtonTween == false
				 && m_bBottomButtonTween == false
				 && m_List.IsTweening() == false 
			   )
			{
				this.State = m_NextState;
				// Going to eList hides the main castle object.
				if ( m_NextState == eState.eList )
				{
					m_MainObject.SetActive( false );
				}

				if( m_bPlayStoreInTween )
				{
					// The store-in tween is reset before it plays so it restarts from the
					// beginning, and it runs only once per request.
					ResetTween( m_StoreInObject, true, 50 );
					PlayTween( m_StoreInObject, true, 50 );
					
					m_bPlayStoreInTween = false;
				}
			}
			break;
		case eState.eWaitLordSelectLoadAnim:
			//すでに読み込めているので次へ
			if( LoadAnimManager.Instance.IsEndFadeIn() == true )
			{
				m_MoveState = 27;
				this.State = eState.eOtherScene;
			}
			break;
		case eState.eWaitCastleSelectLoadAnim:
			//すでに読み込めているので次へ
			if( LoadAnimManager.Instance.IsEndFadeIn() == true )
			{
				m_MoveState = 29;
				this.State = eState.eOtherScene;
			}
			break;
		case eState.eWaitFriendCastleErrorWindow:
			// エラー101受けたときの処理待ち(101時状態、オープン)
			if ( ErrorWindow.Instance.IsPushButton() == true )
			{
				CommonBlackBoardController.Instance.Hide();
				m_UIBarrier.SetActive( false );
				ErrorWindow.Instance.Close();

				// 城データがない場合は送った土地所有者一覧からやり直しで復帰.
				this.OpenList();
				this.State = eState.eWaitFriendCastleErrorWindow;
			}
			if ( m_List.GetWindowState() == CommonWindowController.eWindowState.eOpen )
			{
				// オープンした.
				m_List.Setup(m_List.GetState(), false);
				LoadingIndicater.Instance.Deactivate();
				LoadAnimManager.Instance.FadeOut() ;
				this.State = eState.eList;
			}
			break;
		case eState.eWaitFriendChangeCastleErrorWindow:
			// 配置リプレースエラーの時の用の状態.
			this.waitFriendChangeCastleErrorWindow() ;
			break;
		case eState.eWaitFriendSpecialityLoadAnim:
			//すでに読み込めているので次へ
			if( LoadAnimManager.Instance.IsEndFadeIn() == true )
			{
				m_MoveState = 31;
				this.State = eState.eOtherScene;
			}
			break;
		case eState.eWaitFriendErrorWindow:
			// リスト復帰時にエラーがあったので、待つ
			if ( ErrorWindow.Instance.IsPushButton() == true )
			{
				CommonBlackBoardController.Instance.Hide();
				m_UIBarrier.SetActive( false );
				ErrorWindow.Instance.Close();
				
				this.State = eState.eFriendMain;
			}
			break;
		case eState.eWaitJampBattleMessage:
			{
				var answer = ConfirmWindow.Instance.GetAnswer() ;
				// Yes copies the CPU battle's AI level, factor types and BGM numbers into
				// BattleEntryInfo and stops the castle effect. It then sets m_MoveState, starts a
				// fade-in and returns to eMain.
				if (answer == ConfirmWindow.eAnswer.eYes)
				{
					cpu_battle_list.Element element = cpu_battle_list.Get((cpu_battle_list.eID)BattleEntryInfo.regulation.battle_id);
					BattleEntryInfo.enemyAILevel = element.m_Intelligence;
					BattleEntryInfo.enemyFactorTypeID = element.m_enemyFactorTypeID;
					BattleEntryInfo.playerFactorTypeID = element.m_playerFactorTypeID;
					// 合戦場へ移動する前に城のエフェクトを止める.
					m_GridManager.GetBGManager().StopEffect();
					BattleEntryInfo.settingBGMnumber = element.m_setBGMnumber;
					BattleEntryInfo.playBGMnumber = element.m_playBGMnumber;
					
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
					m_UIBarrier.SetActive(false);
					m_MoveState = 37;
					LoadAnimManager.Instance.FadeIn() ;
					this.State = eState.eMain;
				}
				else if(answer ==  ConfirmWindow.eAnswer.eNo)
				{
					// No keeps the same window open but switches its text to ask about leaving the
					// CPU battle.
					ConfirmWindow.Instance.SetSubTitle(GameMessage.eID.BattleCPUConfirm04);
					ConfirmWindow.Instance.SetText(GameMessage.eID.BattleCPUConfirm05);
					this.State = eState.eWaitConfirmExitCPU;
				}
			}
			break;
		case eState.eWaitConfirmExitCPU:
			{
				var answer = ConfirmWindow.Instance.GetAnswer() ;
				// Yes clears the battle entry, saves, and reloads the entry data before showing
				// the battle balloon again. No puts the jump question back.
				if (answer == ConfirmWindow.eAnswer.eYes)
				{
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
					m_UIBarrier.SetActive(false);
					
					BattleEntryInfo.Clear(true);
					LocalSaveDataManager.Instance.Save(0);
					BattleEntryInfo.LoadFromPlayerData();
					
					SetBalloonBattleActive(true);
					this.State = eState.eMain;
				}
				else if(answer ==  ConfirmWindow.eAnswer.eNo)
				{
					ConfirmWindow.Instance.SetText("合戦に参戦中です。\n合戦場に移動しますか？");
					ConfirmWindow.Instance.SetSubTitle("確認");
					this.State = eState.eWaitJampBattleMessage;
				}
			}
			break;
		case eState.eWaitSearchListLoadAnim:
			//すでに読み込めているので次へ
			if( LoadAnimManager.Instance.IsEndFadeIn() == true )
			{
				m_MoveState = 43;
				this.State = eState.eOtherScene;
			}
			break;
		// The search battle and range-selection states below are handled by their own methods.
		case eState.eLoginCheckSearchBattle:
			loginCheckSearchBattle() ;
			break;
		case eState.eLoginSearchBattleConfirm:
			loginSearchBattleConfirm() ;
			break;
		case eState.eOnClickCheckSearchBattle:
			onClickCheckSearchBattle() ;
			break;
		case eState.eOnClickSearchBattleConfirm:
			onClickSearchBattleConfirm() ;
			break ;
			// 範囲選択処理.
		case eState.eRangeSelection:
			rangeSelection();
			break ;
		case eState.eRangeSelectionMoveBuilding:
			rangeSelectMoveBuilding() ;
			break;
		case eState.eWaitConfirmInvalidBuildingDestroy:
			waitConfirmInvalidBuildingDestroy() ;
			break ;
		case eState.eWaitConfirmDestructRangeSelection:
			waitConfirmDestructRangeSelection() ;
			break ;
		case eState.eWaitConfirmOverLimitRyoForDestructRangeSelection:
			waitConfirmOverLimitRyoForDestructRangeSelection() ;
			break ;
		case eState.eWaitBuildingDestructFade:
			waitBuildingDestructFade() ;
			break ;
		case eState.eWaitBuildingDestructEffect:
			waitBuildingDestructEffect() ;
			break ;
		case eState.eCheckRangeSelectStore:
			checkRangeSelectStore() ;
			break;
		case eState.eWaitConfirmInvalidBuildingStore:
			waitConfirmInvalidBuildingStore() ;
			break;
		case eState.eWaitConfirmRangeSelectStore:
			waitConfirmRangeSelectStore() ;
			break;
		case eState.eRangeSelectStoreShopFlow:
			rangeSelectStoreShopFlow() ;
			break;
		case eState.eWaitRangeSelectStoreInclease:
			break;
		case eState.eStoreError:
			storeError() ;
			break;
		case eState.eStoreErrorRetry:
			storeErrorRetry() ;
			break;
		case eState.eStartBuildBegin:
			startBuildBegin() ;
			break;
		case eState.eStartBuildBuilding:
			// 建築中は何もしない.
			break;
		case eState.eStartBuildEnd:
			startBuildEnd() ;
			break;
		case eState.eWaitPlayerExchangeBuildEnd:
			waitPlayerExchangeBuildEnd() ;
			break;
		case eState.eWaitSpecialityLoadAnim:
			//すでに読み込めているので次へ
			if( LoadAnimManager.Instance.IsEndFadeIn() == true )
			{
				m_MoveState = 31;
				this.State = eState.eOtherScene;
			}
			break;
		}
		// The mission build-end check runs only when UserDataManager has an instance and the
		// switch was left without a return.
		if( UserDataManager.Instance != null )
		{
			UserDataManager.Instance.GetMissionManager().CheckBuildEnd() ;
		}
		// The destroy effect registered by the demolition cases is updated here on every call that
		// reaches the end of the method.
		updateBuildingDestroyEffect() ;
	}
}
