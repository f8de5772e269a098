/*
 * Moves the tutorial forward by one step and runs the setup for the step it enters. gotoNextState
 * increases the shared enum field m_State by one, so the tutorial follows the enum's declaration
 * order. It then passes the new state to SetPlayerDataState before the switch runs that state's
 * case. Many cases call InitState with a per-state number. Others point the circle scope at a
 * control through nextTouchablePos, nextTouchableSize and StartCircleScope, or dim the screen and
 * open a character message, and several start server requests through the Kick methods. Some cases
 * call gotoNextState again or overwrite m_State, so a single call can pass through several states
 * in a row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class TutorialMainManager : MonoBehaviour {

    /// <summary>
    /// Every call, including the recursive calls made inside the switch, moves m_State forward
    /// exactly one enum value. The exceptions are the 512 cap below and cases that assign m_State
    /// themselves.
    /// </summary>
    public void gotoNextState()
	{
		// The increment only happens while the numeric value is below 512. For example, 511
		// becomes 512, and any later call keeps 512 and runs that state's case again.
		if((int)m_State < 512)
			m_State++;
		
		// This runs after the increment and before the switch, so it sees the state being entered.
		// When a case skips ahead by recursing, it runs once more for each skipped state.
		SetPlayerDataState();

		// A state value with no case below gets only the increment and SetPlayerDataState, with no
		// setup.
		switch(m_State){
		case eState.ePrologue_00_Explanation:
			{
				// The black fade object is shown fully opaque at the very start.
				// ePrologue_01_FadeOut later plays its TweenAlpha.
				m_fadeBlack.gameObject.SetActive(true);
				m_fadeBlack.alpha = 1.0f;

				//カードマネージャー初期化(カードリストに初期カードを追加する)
				UserDataManager.Instance.GetCardManager().AddDefaultCard();

				// The save happens after AddDefaultCard, so the starting cards are already in the
				// local save data.
				LocalSaveDataManager.Instance.Save(0);

				InitState(true,0);
			}
			break;
		case eState.ePrologue_001_Explanation:
			{
				// Hides the castle screen's mine UI, friend UI and player-info panel while the
				// prologue explanations run.
				CastleMainManager.Instance.m_MineUI.SetActive(false);
				CastleMainManager.Instance.m_FriendUI.SetActive(false);
				CastleMainManager.Instance.m_PlayerInfo.gameObject.SetActive(false);

				// Like most explanation steps, this one only calls InitState, here with 15.
				InitState(true,15);
			}
			break;
		case eState.ePrologue_002_Explanation:
			{
				m_BigGG.SetActive(false);
				// The town BGM is started on the same step that hides m_BigGG.
				SoundManager.Instance.PlayBgm((int)clsCommonDefine.eBgmIdx.TownDayTest);

				// Message steps follow one pattern: store the id in m_charaMesIndex, call SetUp,
				// then Open. SetUp has to come before Open so the window opens with this message.
				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1003_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
			}
			break;
		case eState.ePrologue_003_Explanation:
			{
				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1004_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
			}
			break;
		case eState.ePrologue_01_FadeOut:
			{
				// The wait count is set directly here rather than through InitState.
				waitCnt = 150;
				
				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1005_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();

				m_fadeBlack.gameObject.SetActive(true);
				// Plays the fade object's TweenAlpha forward. The object is activated first
				// because it may have been hidden since the opening step.
				m_fadeBlack.GetComponent<TweenAlpha>().Play(true);
			}
			break;
        case eState.ePrologue_02_Explanation:
			{
				//城の再構築
				CastleMainManager.Instance.GetGridManager().m_ScalingPanel.transform.localScale = new Vector3( 1.7f, 1.7f, 1f);
				// Fades out the BGM over 1.0 seconds while the castle is rebuilt from the save
				// data.
				SoundManager.Instance.StopBgm(1.0f);

				CastleMainManager.Instance.SetCastleDataFromSaveData();
				//CherryBlossomsの削除
                DeleteCherryBlossomsEffect();
				//コメを0に
				UserDataManager.Instance.GetPlayerDataManager().zeni = 1500;
				UserDataManager.Instance.GetPlayerDataManager().kome = 0;
				// UpdateDisp is called after both values change. Without it, the estate display
				// would keep showing the old amounts.
				CastleMainManager.Instance.m_EstateDisp.UpdateDisp();
				// Hides the storehouse view while the castle is being rebuilt.
				CastleStorehouse.Instance.Hide();

				InitState(true,45);
			}
			break;
		case eState.ePrologue_03_Explanation:
			{
                InitState(true,15);
            }
            break;
		case eState.ePrologue_031_Explanation:
			{
				m_BigGG.SetActive(false);
				SoundManager.Instance.PlayBgm((int)clsCommonDefine.eBgmIdx.Battle);
                // Dims the screen before the battle BGM message opens, then reports progress with
                // KickTutorialProgress.
                DispBlackEffect();


				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1008_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false);
				CharaMessage.Instance.Open();
				KickTutorialProgress();
			}
			break;
		case eState.eGacha_00_Explanation:
			{
                // Starts the request for the gacha rewards list. The front barrier and loading
                // indicator stay up while it runs, and this case does not call InitState.
                KickGetFlyingGetGachaRewardsList();

                m_BarrierFront.SetActive(true);
                LoadingIndicater.Instance.Activate(true);
            }
			break;
		case eState.eGacha_01_TouchBattle:
			{
                // The battle button is enabled before its position is read for the scope.
                CastleMainManager.Instance.EnableBattleButton();
				nextTouchablePos = CastleMainManager.Instance.m_ButtonBattle.transform.position;
				// SCOPE_END_SIZE is indexed by the numeric value of m_State, so the array needs an
				// entry at every state value that aims the scope. The scope is square, with the
				// same size on x and y.
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;

		case eState.eGacha_02_TouchGacha:
			{
				InitState(true,10);
			}
			break;
		
		case eState.eGacha_03_Explanation:
			{
				InitState(true,10);
			}
			break;

		case eState.eGacha_04_TouchRGacha:
			{
				// Targets the second button, index 1, of the gacha shop's button array.
				nextTouchablePos = ShopGachaManager.Instance.m_ButtonArray[1].transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;

		case eState.eGacha_05_TouchYes:
			{
				InitState(true,0);
			}
			break;

		case eState.eGacha_06_TouchClose:
			{
				// Recolours the confirm window's close button white only when the button exists.
				if(ShopGachaManager.Instance.m_ConfirmWindow.m_ButtonClose != null)
				{
					this.SetObjectColor(ShopGachaManager.Instance.m_ConfirmWindow.m_ButtonClose.gameObject,Color.white);
				}
				// Subtracts 500 ryo from whatever the player currently holds.
				// eReduceTime_014_TouchFarm instead sets an absolute amount.
				UserDataManager.Instance.GetPlayerDataManager().ryo -= 500;
				InitState(true,10);
			}
			break;
		case eState.eGacha_07_Explanation:
			{
				// The front barrier goes up and the high barrier comes down before the gacha
				// request is kicked with the first entry of m_gacha_id.
				m_BarrierFront.gameObject.SetActive(true);
				m_BarrierHi.gameObject.SetActive(false);
				KickGetFlyingGetGacha((int)m_gacha_id[0]);	
				//通信インジケータ起動
				LoadingIndicater.Instance.Activate(true);

				// Both the gacha request and the progress report are kicked in the same step. No
				// InitState is called here.
				KickTutorialProgress();
			}
			break;

		case eState.eIAffairs_00_Explanation:
			{
				InitState(true,15);
			}
			break;

		case eState.eIAffairs_01_TouchIcon:
			{
				nextTouchablePos = CastleMainManager.Instance.m_ButtonLord.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;
		case eState.eIAffairs_02_Explanation:
			{
				InitState(true,15);
			}
			break;

		case eState.eIAffairs_03_Explanation:
			{
				InitState(true,0);
			}
			break;

		case eState.eIAffairs_04_Explanation:
			{
				// No setup of its own. The recursive call advances once more, and if the next
				// value is also a skipping case, recursion continues again.
				gotoNextState();
			}
			break;

		case eState.eIAffairs_05_TouchGG:
			{
				// The scope is hidden, with false, before being aimed at the first lord icon.
				HideCircleScope(false);
				// Targets the first entry of the lord icon list.
				nextTouchablePos = LordSelectManager.Instance.m_IconList.m_ButtonIconArray[0].transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();					
			}
			break;

		case eState.eIAffairs_06_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1017_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				// The scope is hidden after the message opens, so only the character message is in
				// focus for this explanation.
				HideCircleScope(false);
			}
			break;

		case eState.eIAffairs_07_TouchDecision:
			{
				nextTouchablePos = LordSelectManager.Instance.m_ButtonDecide.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;

		case eState.eIAffairs_08_TouchYes:
			{
				
				InitState(true,0);
			}
			break;


		case eState.eIAffairs_10_DispScroll:
			{
				// Restores the No button of the shared confirm window to white after earlier steps
				// tinted it.
				SetObjectColor(ConfirmWindow.Instance.m_ButtonNo,Color.white);
				// Passes true here, unlike most cases, which pass false to HideCircleScope.
				HideCircleScope(true);				
				// The wait count of 10 is set directly, and progress is reported in the same step.
				waitCnt = 10;
				KickTutorialProgress();
			}
			break;


		case eState.eMakeFarm_00_Explanation:
			{
				InitState(true,15);
			}
			break;
		case eState.eMakeFarm_00_TouchShop:
			{
				nextTouchablePos = CastleMainManager.Instance.m_ButtonShop.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;

		case eState.eMakeFarm_01_TouchFood:
			{
				InitState(true,0);
			}
			break;

		case eState.eMakeFarm_02_TouchFarm:
			{
				InitState(true,0);
			}
			break;
		case eState.eMakeFarm_03_TouchDecision:
			{
				InitState(true,20);
			}
			break;

		case eState.eReduceTime_000_ZoomToFarm:
			{
				// The building-position selection is ended before the zoom starts, so the zoom
				// happens after placement finishes.
				CastleMainManager.Instance.EndSelectBuildingPos();				
				// Zooms to 3.0, centred 38 units below the grid target on y.
				// eReduceTime_05_GetKomeRyo later returns to 1.7 around the same centre.
				StartScaling(3.0f, new Vector2(GRID_TARGET_POS_X,GRID_TARGET_POS_Y - 38.0f ), false);	//田んぼの位置に拡大表示
				InitState(true,0);
			}
			break;

		

		case eState.eReduceTime_00_Explanation:
			{
				// This step gets the largest InitState value of the reduce-time sequence, 150.
				InitState(true,150);
				// StartTime is set dispBuildTime seconds after now. For example, a dispBuildTime
				// of 60 puts StartTime one minute ahead.
				StartTime = DateTime.Now.AddSeconds((double)dispBuildTime);

			}
			break;
		case eState.eReduceTime_01_TouchFarm:
			{
				// Aims the scope at the object found at the unshifted grid target, not at the
				// centre used for the zoom.
				nextTouchablePos = CastleMainManager.Instance.GetObjectManager().GetObjectByGridPos(new Vector2(GRID_TARGET_POS_X,GRID_TARGET_POS_Y)).transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;
		case eState.eReduceTime_011_TouchExtension:
			{
				InitState(true,20);
			}
			break;
		case eState.eReduceTime_012_TouchOK:
			{
				// InitState runs first, then the extension window's close button is tinted gray
				// during the OK step. The next case turns it white again.
				InitState(true,0);
				if(CastleMainManager.Instance.m_BuildExtentionConfirmWindow.m_ButtonClose != null)
				{
					this.SetObjectColor(CastleMainManager.Instance.m_BuildExtentionConfirmWindow.m_ButtonClose.gameObject,Color.gray);
				}

				
			}
			break;
			
		case eState.eReduceTime_013_Explanation:
			{
				// Restores the close button tinted gray in the previous state, again only when the
				// button exists.
				if(CastleMainManager.Instance.m_BuildExtentionConfirmWindow.m_ButtonClose != null)
				{
					this.SetObjectColor(CastleMainManager.Instance.m_BuildExtentionConfirmWindow.m_ButtonClose.gameObject,Color.white);
				}
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1021_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;

		case eState.eReduceTime_014_TouchFarm:
			{
				// Sets ryo to INIT_RYO minus 500 as an absolute value, so the displayed balance is
				// the same whatever happened earlier. UpdateDisp then refreshes the estate
				// display.
				UserDataManager.Instance.GetPlayerDataManager().ryo = INIT_RYO - 500;
				CastleMainManager.Instance.m_EstateDisp.UpdateDisp();
				InitState(true,15);
			}
			break;
		case eState.eReduceTime_02_TouchRT:
			{
				InitState(true,20);
			}
			break;
		case eState.eReduceTime_03_TouchRyo:
			{
				InitState(true,0);
			}
			break;
		case eState.eReduceTime_04_Explanation:
			{
				// The time reduction is applied before the confirm window's back button is turned
				// white and the explanation message opens.
				CastleMainManager.Instance.ReduceTime_Proc();
				SetObjectColor(CastleMainManager.Instance.m_ReduceTimeConfirmWindow.m_BackButton.gameObject,Color.white);
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1022_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;

		case eState.eReduceTime_05_GetKomeRyo:
			{
				// Zooms back to 1.7, the grid scale set in ePrologue_02_Explanation, using the
				// same shifted centre as the 3.0 zoom.
				StartScaling(1.7f,new Vector2(GRID_TARGET_POS_X,GRID_TARGET_POS_Y - 38.0f ), false);	//田んぼの位置に拡大表示
				InitState(true,10);
				// Reports tutorial progress once the kome and ryo collection step begins.
				KickTutorialProgress();
			}
			break;
		case eState.eMakeJointly_00_Explanation:
			{
				InitState(true,10);
				// Hides the scope with true at the start of the joint-building sequence.
				HideCircleScope(true);
			}
			break;
		case eState.eMakeJointly_01_TouchShop:
			{
				// Aims at the same shop button as eMakeFarm_00_TouchShop.
				nextTouchablePos = CastleMainManager.Instance.m_ButtonShop.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;
		case eState.eMakeJointly_02_TouchCommerce:
			{
				InitState(true,0);
			}
			break;
		case eState.eMakeJointly_03_TouchGoldMine:
			{
				InitState(true,0);
			}
			break;
		case eState.eMakeJointly_04_TouchYes:
			{
				// The confirm window's text, sub-title and both button labels are all set before
				// Open, so the window opens with this content already in place.
				ConfirmWindow.Instance.SetText("一緒に建築する\n相手を選んでください。");
				ConfirmWindow.Instance.SetSubTitle("共同建築");
				ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
				ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);

				ConfirmWindow.Instance.Open();
				InitState(true,15);
			}
			break;
		// Empty case: entering this state only advances m_State and calls SetPlayerDataState.
		case eState.eMakeJointly_041_Explanation:
			{
			}
			break;
		case eState.eMakeJointly_05_TouchPartner:
			{
                // Hides the black board and turns the confirm window's No button white again
                // before the partner step.
                CommonBlackBoardController.Instance.Hide();
				this.SetObjectColor(ConfirmWindow.Instance.m_ButtonNo,Color.white);
				InitState(true,10);
			}
			break;
		case eState.eMakeJointly_06_TouchSelect:
			{
				
				InitState(true,10);
			}
			break;
		case eState.eMakeJointly_07_TouchDecision:
			{
				// The background panel is enabled before InitState for the decision step.
				EnableBGPanel();
				InitState(true,20);
			}
			break;
		// Like eMakeJointly_041, this state has no setup here.
		case eState.eMakeJointly_071_Explanation:

			break;
		case eState.eMakeJointly_08_Explanation:
			{
				// Refreshes the estate display so any change from the joint build is shown before
				// the explanation.
				CastleMainManager.Instance.m_EstateDisp.UpdateDisp();
				HideCircleScope(false);
				InitState(true,10);
			}
			break;
		case eState.eRequestFriend_00_TouchYes:
			{
				//友達申請アプリに飛べるかどうかチェック
				if(CastleMainManager.Instance.OpenFriendApp())
				{
					//飛べたらOKボタンの位置表示
					InitState(true,15);
				}
				else
				{
					//飛べなかったらそのまま次のステートに
					gotoNextState();
				}


			}
			break;
		case eState.eRequestFriend_01_Explanation:
			{
				InitState(true,10);
			}
			break;
		case eState.eRequestFriend_02_LevelUp:
			{
				InitState(true,15);
			}
			break;
		case eState.eCollect_00_Explanation:
			{
				DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1023_0000;
				// This message passes m_bGGAppearEffect as the third SetUp argument, where most
				// messages pass false.
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,m_bGGAppearEffect);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eCollect_01_TouchRiceHouse:
			{
				// The storehouse pool is cleared before Add(200, 200), so Disp shows only these
				// amounts.
				CastleStorehouse.Instance.ClearPool();
				CastleStorehouse.Instance.Add(200,200);
				CastleStorehouse.Instance.Disp();
				InitState(true,20);
			}
			break;
		case eState.eCollect_02_TouchMoneyHouse:
			{
				InitState(true,20);
			}
			break;
		case eState.eCollect_03_Explanation:
			{
				DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1024_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eMission_00_DispDummyMissionScroll:
			{
				// This state and eMission_02_Explanation have no setup and recurse straight into
				// the state after them.
				gotoNextState();
			}
			break;
		case eState.eMission_01_DispMissionScroll:
			{
				InitState(true,30);
			}
			break;
		case eState.eMission_02_Explanation:
			{
				gotoNextState();
			}
			break;
		case eState.eMission_03_TouchMission:
			{
				InitState(true,15);
			}
			break;
		case eState.eMission_04_DispDetail:
			{
				InitState(true,0);
				HideCircleScope(true);
			}
			break;
		case eState.eMission_05_GetReward:
			{
				InitState(true,0);
			}
			break;
		case eState.eMission_06_Confirm:
			{
				// Turns the right button's collider back on and makes both the right and close
				// buttons of the character window white.
				CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonRight.GetComponent<BoxCollider>().enabled = true;
				SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonRight.gameObject,Color.white);
				SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonClose.gameObject,Color.white);
				InitState(true,15);
			}
			break;
		case eState.eMission_07_LevelUp:
			{
				// Same restoration as eMission_06_Confirm, but this case then skips to the next
				// state instead of calling InitState.
				CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonRight.GetComponent<BoxCollider>().enabled = true;
				SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonRight.gameObject,Color.white);
				SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonClose.gameObject,Color.white);
				HideCircleScope(false);
				gotoNextState();
			}
			break;
		case eState.eMission_08_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1025_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
				KickTutorialProgress();
			}
			break;
		case eState.eGPS_00_OpenReport:
			{
				gotoNextState();
			}
			break;
		case eState.eGPS_01_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1030_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,m_bGGAppearEffect);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eGPS_02_TouchGPS:
			{
				InitState(true,30);
			}
			break;
		case eState.eGPS_03_DispWindow:
			{
				InitState(true,15);
			}
			break;
		case eState.eGPS_031_Explanation:
			{
				// Only hides the scope, with no InitState and no message.
				HideCircleScope(false);
			}
			break;
		case eState.eGPS_04_GetZeni:
			{
				InitState(true,15);
			}
			break;
		case eState.eGPS_05_GetSpecial:
			{
				InitState(true,15);
			}
			break;
		case eState.eGPS_051_GetBuilding:
			{
				InitState(true,10);
			}
			break;
		case eState.eGPS_052_GetReward:
			{
				InitState(true,10);
			}
			break;
		case eState.eGPS_053_TouchConfirm:
			{
				InitState(true,10);
			}
			break;
		case eState.eGPS_06_LevelUp:
			{
				// Turns the text of the right button of the location character window white at the
				// level-up step.
				CastleMainManager.Instance.m_LocationManager.m_CharaWindow.m_SpriteRightButtonText.color = Color.white;
				InitState(true,10);
			}
			break;
		case eState.eGPS_061_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1033_0000;
				// The message defaults to 1033 and switches to 1034 when m_bNotGetSpeciality is
				// set.
				if(m_bNotGetSpeciality)
				{
					m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1034_0000;
				}

				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eGPS_07_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1032_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eInputInfo_00_Explanation:
			{
				DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1026_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,m_bGGAppearEffect);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eInputInfo_01_InputName:
			{
				// The scope is hidden and the high barrier raised. isInitializeInProc and waitCnt
				// are then set directly instead of calling InitState.
				HideCircleScope(false);
				m_BarrierHi.SetActive(true);
				isInitializeInProc = true;
				waitCnt = 30;
				
			}
			break;
		case eState.eInputInfo_011_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1041_0004;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eInputInfo_012_InputPref:
			{
				HideCircleScope(false);
				m_BarrierHi.SetActive(true);
				// Shows the black board on the NguiHeightGame layer. The prefecture window is
				// pre-selected with m_newPref cast to AreaParam.ePref before it opens.
				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_PrefSelectWindow.SetSelectedPref((AreaParam.ePref)m_newPref);
				m_PrefSelectWindow.Open();
				waitCnt = 15;
				
			}
			break;
		case eState.eInputInfo_013_waitProfileEntry:
			{
				// The black board is hidden, then the loading indicator and front barrier come up
				// before the profile request. This case does not call InitState.
				CommonBlackBoardController.Instance.Hide();
				LoadingIndicater.Instance.Activate(true);
				m_BarrierFront.SetActive(true);

                //プレイヤー情報登録してもらう
                KickPlayerProfileSet();
              
			}
			break;
		case eState.eInputInfo_014_waitAskAppVersion:
			{
				LoadingIndicater.Instance.Activate(true);

				//アプリバージョンチェック
				KickCheckVersion();
				// The version check is kicked before InitState, with the smallest value in this
				// sequence, 5.
				InitState(true,5);
              
			}
			break;
		case eState.eInputInfo_02_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1074_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eInputInfo_021_SelectCorps:
			{
				HideCircleScope(false);
				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_BarrierHi.SetActive(true);
				// The corps window's text, sub-title and warning all come from GameMessage before
				// the window opens. The wait of 15 is set directly.
				m_CorpsSelectWindow.SetText( GameMessage.Get(GameMessage.eID.CorpsSelectText), GameMessage.Get(GameMessage.eID.CorpsSelectSubTitle) );
				m_CorpsSelectWindow.SetWarningText( GameMessage.Get(GameMessage.eID.CorpsSelectWarning) );
				m_CorpsSelectWindow.Open();
				
				waitCnt = 15;
				
			}
			break;
		case eState.eInputInfo_022_Explanation:
			{
				InitState(true,15);
			}
			break;
		case eState.eInputInfo_03_AskInviteID:
			{

				// Sets the same flag and 30-count wait as eInputInfo_01_InputName, without hiding
				// the scope or raising a barrier.
				isInitializeInProc = true;
				waitCnt = 30;

               
			}
			break;
        
		case eState.eInputInfo_04_InputInviteID:
			{
				HideCircleScope(false);
				m_BarrierHi.SetActive(true);
				// The invite window opens under the high barrier, and the wait of 15 is set
				// directly.
				m_InviteWindow.Open();
				waitCnt = 15;
			}
			break;
		case eState.eInputInfo_05_Explanation:
			{
				CommonBlackBoardController.Instance.Hide();

				//紹介コード入力時は即登録
				if(m_InvitaionCodeParam.code != null)
				{
					//通信インジケータ起動
					LoadingIndicater.Instance.Activate(true);

					//紹介コードを入力したユーザーの情報を取ってくる
					KickInvitationCode();
		
				}
				m_BarrierHi.SetActive(false);
				InitState(true,15);


			}
			break;
		// No setup; the state only advances m_State and calls SetPlayerDataState.
		case eState.eInputInfo_051_SelectRetry:
			{


			}
			break;
		case eState.eInputInfo_06_LevelUp:
			{
                
				InitState(true,45);
			}
			break;
		case eState.eInputInfo_07_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1029_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;

		case eState.eFriendCastle_00_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1040_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,m_bGGAppearEffect);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eFriendCastle_01_TouchFriendIcon:
			{
				// This state, eFriendCastle_011 and eFriendCastle_02 have no setup and each move
				// on at once through recursion.
				gotoNextState();
			}
			break;
		case eState.eFriendCastle_011_TouchFriendList:
			{
				gotoNextState();
			}
			break;

		case eState.eFriendCastle_02_TouchFriend:
			{
				gotoNextState();		
			}
			break;
		case eState.eFriendCastle_03_TouchGoOnTrip:
			{
                // The list controller at the eFriendTable slot is cast to
                // FriendTableListController. If a different type were stored there, the cast would
                // throw InvalidCastException.
                FriendTableListController ctrl = (FriendTableListController)CastleMainManager.Instance.m_List.m_ListControllerArray[(int)CastleListManager.eState.eFriendTable];
				ctrl.m_Balloon.Open();
				InitState(true,15);
			}
			break;
		case eState.eFriendCastle_04_Explanation:
			{
				InitState(true,15);
			}
			break;
		// This state and eFriendCastle_042 have no setup here.
		case eState.eFriendCastle_041_SetPref:
			{

			}
			break;

		case eState.eFriendCastle_042_Explanation:
			{
			}
			break;
		case eState.eFriendCastle_05_TouchSpecialty:
			{
				// Targets the object that holds the child BoxCollider of the speciality button,
				// not the button's root transform.
				nextTouchablePos = CastleMainManager.Instance.m_ButtonFriendSpeciality.GetComponentInChildren<BoxCollider>().gameObject.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;
		case eState.eFriendCastle_06_TouchItem:
			{
				InitState(true,15);
			}
			break;
		case eState.eFriendCastle_07_TouchConfirm:
			{
				InitState(true,15);
			}
			break;
		case eState.eFriendCastle_08_TouchClose:
			{
				gotoNextState();
			}
			break;
		case eState.eFriendCastle_09_TouchReturn:
			{
				InitState(true,15);
			}
			break;
		case eState.eFriendCastle_10_LevelUp:
			{
				// Skips the level-up step and moves straight on.
				gotoNextState();
			}
			break;
		case eState.eFriendCastle_11_Explanation:
			{

			}
			break;

		case eState.eUnitEnpower_04_Explanation:
			{
                // Casts the eBattleTop list controller and opens the enpower scene before waiting
                // with InitState(true, 30).
                ShopAndBattleTopListController ctrl = (ShopAndBattleTopListController)CastleMainManager.Instance.m_List.m_ListControllerArray[(int)CastleListManager.eState.eBattleTop];
				ctrl.OpenEnpowerScene();
				InitState(true,30);
			}
			break;
		case eState.eCastleSelect_00_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1045_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,m_bGGAppearEffect);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eCastleSelect_01_TouchCastleIcon:
			{
				// Scans from the last icon down and stops at the first one that is active and
				// shows its m_SpriteNew sprite. For example, with five icons where indices 1 and 3
				// qualify, idx ends at 3.
				int idx = CastleSelectManager.Instance.m_CastleIconList.m_ButtonIconArray.Length - 1;


				for(;idx >=0; idx--)
				{
					if(CastleSelectManager.Instance.m_CastleIconList.m_ButtonIconArray[idx].gameObject.activeSelf
					   && CastleSelectManager.Instance.m_CastleIconList.m_ButtonIconArray[idx].m_SpriteNew.gameObject.activeSelf)
					{
						break;
					}
				}

				nextTouchablePos = CastleSelectManager.Instance.m_CastleIconList.m_ButtonIconArray[idx].gameObject.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
				
			}
			break;
		case eState.eCastleSelect_02_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1046_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eCastleSelect_03_TouchUpdate:
			{
				// Aims the scope at the preview grid manager's object in the castle select screen.
				nextTouchablePos = CastleSelectManager.Instance.m_PreviewManager.m_GridManager.gameObject.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;
		case eState.eCastleSelect_04_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1047_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eCastleSelect_05_TouchMove:
			{
				// Uses the decide button's collider object as the target position.
				nextTouchablePos = CastleSelectManager.Instance.m_ButtonDecide.collider.gameObject.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;
		case eState.eCastleSelect_06_TouchYes:
			{
				InitState(true,0);
			}
			break;
		case eState.eCastleSelect_07_Explanation:
			{
				// Turns the No button's collider back on along with its white colour.
				// eBattle_17_Explanation does the same.
				ConfirmWindow.Instance.m_ButtonNo.GetComponent<BoxCollider>().enabled = true;
				SetObjectColor(ConfirmWindow.Instance.m_ButtonNo,Color.white);
				InitState(true,5);
			}
			break;


		case eState.eUnitEdit_00_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1050_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,m_bGGAppearEffect);
				CharaMessage.Instance.Open();
			}
			break;

		case eState.eUnitEdit_001_AskStartTutorial:
			{
				// Sets up and opens a confirm window asking whether to run the battle tutorial.
				// The wait of 10 is set directly.
				ConfirmWindow.Instance.SetSubTitle("確認");
				ConfirmWindow.Instance.SetText("合戦のチュートリアルを行いますか？");
				ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
				ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
				ConfirmWindow.Instance.Open();
				waitCnt = 10;
			}
			break;
		case eState.eUnitEdit_002_Explanation:
			{
				InitState(true,10);
			}
			break;
		case eState.eUnitEdit_0021_TouchBattle:
			{
				nextTouchablePos = CastleMainManager.Instance.m_ButtonBattle.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;
		case eState.eUnitEdit_0022_TouchBTable:
			{
				InitState(true,30);
			}
			break;
			

		case eState.eUnitEdit_003_Explanation:
			{
                // Opens the battle table scene from the eBattleTop controller and hides the scope
                // with true before waiting 30.
                ShopAndBattleTopListController ctrl = (ShopAndBattleTopListController)CastleMainManager.Instance.m_List.m_ListControllerArray[(int)CastleListManager.eState.eBattleTop];
				ctrl.OpenBattleTableScene();
				HideCircleScope(true);
				InitState(true,30);
			}
			break;
		case eState.eUnitEdit_01_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1050_0004;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;

		case eState.eUnitEdit_02_TouchEdit:
			{
				InitState(true,30);
			}
			break;

		

		case eState.eUnitEdit_03_Explanation:
			{
				InitState(true,10);
			}
			break;

		case eState.eUnitEdit_04_TouchBusho:
			{
				// Walks the displayed buttons with idx counting alongside. The same idx is used
				// into m_ButtonIconArray, so both arrays must list buttons in the same order.
				UnitEditListButtonController[] array = UnitEditManager.Instance.m_IconList.currentDispButtonArray;
				int idx = 0;
				foreach(UnitEditListButtonController ctrl in array)
				{
					// Each displayed button is cast to UnitEditIconListButtonController to read
					// its cardID.
					if( ((UnitEditIconListButtonController)ctrl).cardID == CardParam.eID.eCommander_01000_001)
					{
						nextTouchablePos = UnitEditManager.Instance.m_IconList.m_ButtonIconArray[idx].transform.position;
						nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
						StartCircleScope();
						// Stops at the first match. If no button has that cardID, no scope is
						// started in this state.
						break;
					}
					idx++;
				}
			}
			break;
		case eState.eUnitEdit_041_TouchBusho:
			{
				// Aims at the first icon, with no search by card.
				nextTouchablePos = UnitEditManager.Instance.m_IconList.m_ButtonIconArray[0].transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();


			}
			break;
		case eState.eUnitEdit_05_TouchReturn:
			{
				nextTouchablePos = UnitEditManager.Instance.m_ButtonDecide.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;

		case eState.eBattleTable_00_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1052_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;

		case eState.eBattleTable_01_TouchBattle:
			{
				nextTouchablePos = CastleMainManager.Instance.m_ButtonBattle.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;
		case eState.eBattleTable_02_TouchTable:
			{
				InitState(true,10);
			}
			break;
		case eState.eBattleTable_03_Explanation:
			{
				InitState(true,10);
			}
			break;
		case eState.eBattleTable_04_TouchList:
			{
				// Turns off list dragging and moves the list panel to layer 17 while the black
				// board shows. eBattleTable_05_TouchCorps restores layer 15 and dragging.
				BattleTableManager.Instance.m_List.m_DraggablePanel.enabled = false;
				BattleTableManager.Instance.m_List.m_DraggablePanel.gameObject.layer = 17;
                CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

				nextTouchablePos = BattleTableManager.Instance.m_List.m_ButtonArray[0].transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
				// m_bDispScope is cleared after StartCircleScope in this state.
				m_bDispScope = false;
			}
			break;
		case eState.eBattleTable_05_TouchCorps:
			{
				// Undoes eBattleTable_04_TouchList: dragging on, layer 15, black board hidden.
				BattleTableManager.Instance.m_List.m_DraggablePanel.enabled = true;
				BattleTableManager.Instance.m_List.m_DraggablePanel.gameObject.layer = 15;
                CommonBlackBoardController.Instance.Hide();
				

				nextTouchablePos = BattleTableManager.Instance.m_Info.m_ButtonEntry.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;

		case eState.eBUnitSelect_00_Explanation:
			{
				InitState(true,10);
			}
			break;
		case eState.eBUnitSelect_01_TouchUnit:
			{
				// Targets the top commander returned by the unit select manager.
				nextTouchablePos = BattleUnitSelectManager.Instance.GetTopCommander().transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;
		case eState.eBUnitSelect_02_TouchDecision:
			{
				nextTouchablePos = BattleUnitSelectManager.Instance.m_ButtonDecide.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
			}
			break;
		case eState.eBUnitSelect_03_TouchYes:
			{
				InitState(true,0);
			}
			break;
		case eState.eHelperSelect_00_Explanation:
			{
				this.SetObjectColor(ConfirmWindow.Instance.m_ButtonNo,Color.white);
				InitState(true,10);
			}
			break;
		case eState.eHelperSelect_01_TouchButton:
			{
				gotoNextState();				
			}
			break;
		case eState.eHelperSelect_02_TouchHelper:
			{
			}
			break;
		case eState.eHelperSelect_03_TouchYes:
			{
                FriendTableListController ctrl = (FriendTableListController)CastleMainManager.Instance.m_List.m_ListControllerArray[(int)CastleListManager.eState.eBattleHelperList];
				// InitState runs before the unit detail window's No button is tinted gray.
				// eBattle_00_Explanation makes a No button white again.
				InitState(true,5);
				this.SetObjectColor(ctrl.m_UnitDetailWindow.m_buttonNo.gameObject,Color.gray);
			}

			break;

		case eState.eBattle_00_Explanation:
			{
				InitState(true,1);
                // Reads the list controller at fixed index 38 and casts it to
                // FriendTableListController, then turns its detail window's No button white.
                FriendTableListController ctrl = (FriendTableListController)CastleMainManager.Instance.m_List.m_ListControllerArray[38];
				this.SetObjectColor(ctrl.m_UnitDetailWindow.m_buttonNo.gameObject,Color.white);
				CommonBlackBoardController.Instance.Hide();

			}
			break;
		case eState.eBattle_001_Explanation:
			{
				// m_playerUnit is captured here. Later battle cases use elements [0] and [1], so
				// at least two player units must exist and this state must run before them.
				m_playerUnit = BattleMainManager.Instance.GetPlayerUnit();
				nextTouchablePos = m_playerUnit[0].transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
				m_bSetArrow = true;
				// The scope layer is 17 while the arrow is shown. eBattle_02_TouchPlayerUnit and
				// eBattle_1615_TouchAuto set it to 19.
				this.SetScopeLayer(17);
				InitState(true,80);
			}
			break;
		case eState.eBattle_0011_CenteringUnit:
			{
				// Centres the view on the second player unit over 0.5.
				BattleMainManager.Instance.SetTargetGridCentering(m_playerUnit[1].GetGridPos() , 0.5f);

				InitState(true,15);
			}
			break;
		case eState.eBattle_002_Explanation:
			{
				nextTouchablePos = m_playerUnit[1].transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
				m_bSetArrow = true;
				InitState(true,10);
			}
			break;
		case eState.eBattle_01_Explanation:
			{
				
				List<BattleUnit> eastUnitList = null;
				// Picks the opposing side's list: westUnitList when the own corps is East,
				// otherwise eastUnitList. Despite its name, eastUnitList here holds the opponent's
				// units.
				if(BattleMainManager.Instance.ownCorps == BattleUtil.eCorps.East)
				{
					eastUnitList = BattleMainManager.Instance.GetUnitManager().westUnitList;
				}
				else
				{
					eastUnitList = BattleMainManager.Instance.GetUnitManager().eastUnitList;
				}

				// The units are copied into a new list, so sorting does not reorder the unit
				// manager's list.
				List<BattleUnit> sortUnitList = new List<BattleUnit>();
				foreach(BattleUnit unit in eastUnitList){
					sortUnitList.Add(unit);
				}
				// Sorts by ascending userID. For example, IDs 7, 3, 5 become 3, 5, 7, and
				// eBattle_15_TouchAttackTarget centres on m_enemyUnit[0], the lowest ID.
				sortUnitList.Sort(delegate(BattleUnit a, BattleUnit b) {
					return a.userID - b.userID;
				});
				m_enemyUnit = sortUnitList.ToArray();

				// Reset followed by Play(true) restarts the mark's scale tween from its beginning.
				// eBattle_02_TouchPlayerUnit then plays it with false.
				BattleMainManager.Instance.m_3wayDLMark.GetComponent<TweenScale>().Reset();
				BattleMainManager.Instance.m_3wayDLMark.GetComponent<TweenScale>().Play(true);

				nextTouchablePos = BattleMainManager.Instance.m_3wayDLMark.transform.position;
				
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
				
				m_bSetArrow = true;

				
				InitState(true,5);
			}
			break;
		case eState.eBattle_02_TouchPlayerUnit:
			{
				BattleMainManager.Instance.m_3wayDLMark.GetComponent<TweenScale>().Play(false);
				SetScopeLayer(19);

				BattleMainManager.Instance.SetTargetGridCentering(m_playerUnit[0].GetGridPos() , 0.5f);

				InitState(true,15);

			}
			break;

		case eState.eBattle_03_Explanation:
			{
				gotoNextState();
			}
			break;

		case eState.eBattle_04_TouchMovePos:
			{
				// For the West corps the y offset is negated. For example, an offset of (2, 3)
				// becomes (2, -3) before it is added to the first player unit's grid position.
				Vector2 offsetVec = new Vector2(STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_X,STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_Y);
				if(BattleMainManager.Instance.ownCorps == BattleUtil.eCorps.West)
				{
					offsetVec.y *= -1;
				}

				BattleMainManager.Instance.SetTargetGridCentering(m_playerUnit[0].GetGridPos() + offsetVec, 0.5f);

				InitState(true,15);
				
					
			}
			break;
		case eState.eBattle_05_Explanation:
			{
				// Jumps to eBattle_13_Explanation, and the recursive call then increments past it.
				// The state entered is the value after eBattle_13, and eBattle_13's own case is
				// not run by this path.
				m_State = eState.eBattle_13_Explanation;
				gotoNextState();
				
			}
			break;
		case eState.eBattle_14_TouchAttackCommand:
			{

				InitState(true,15);
			}
			break;

		case eState.eBattle_15_TouchAttackTarget:
			{
				// Depends on m_enemyUnit, which is filled in eBattle_01_Explanation.
				BattleMainManager.Instance.SetTargetGridCentering(m_enemyUnit[0].GetGridPos() , 0.5f);

				InitState(true,15);
			}
			break;

		case eState.eBattle_16_TouchYes:
			{
				InitState(true,30);
			}
			break;
		case eState.eBattle_161_Explanation:
			{
				// Removes the black effect before the scope is aimed at the auto button.
				HideBlackEffect();

				nextTouchablePos = BattleMainManager.Instance.m_buttonAuto.transform.position;
				nextTouchableSize = new Vector2(SCOPE_END_SIZE[(int)m_State],SCOPE_END_SIZE[(int)m_State]);
				StartCircleScope();
				m_bSetArrow = true;
				this.SetScopeLayer(17);
				InitState(true,30);
			}
			break;

		case eState.eBattle_1611_Explanation:
			{
				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1057_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,false);
				CharaMessage.Instance.Open();

				// Lowers the front barrier and turns on scope collision, so the message step waits
				// on the player's touch. No InitState is called.
				m_BarrierFront.SetActive(false);
				SetScopeCollision(true);

			}
			break;

		case eState.eBattle_1615_TouchAuto:
			{
				this.SetScopeLayer(19);
				InitState(true,15);
			}
			break;

		case eState.eBattle_162_TouchTurnEnd:
			{
				InitState(true,0);
			}
			break;
		
		case eState.eBattle_1621_Explanation:
			{
				SetObjectColor(ConfirmWindow.Instance.m_ButtonNo,Color.white);
				InitState(true,15);
			}
			break;


		case eState.eBattle_17_Explanation:
			{
				ConfirmWindow.Instance.m_ButtonNo.GetComponent<BoxCollider>().enabled = true;
				SetObjectColor(ConfirmWindow.Instance.m_ButtonNo,Color.white);
				InitState(true,30);

			}
			break;
		case eState.eBattle_18_AttackEnemy:
			{
				InitState(true,0);
			}
			break;
		case eState.eBattle_19_Explanation:
			{
				InitState(true,0);
			}
			break;

		case eState.eBattle_25_Explanation:
			{
				// 360 is one of the two largest InitState values in this file.
				// eBattle_34_EnemyAttack uses it too.
				InitState(true,360);
			}
			break;

		case eState.eBattle_26_TouchPlayerUnit:
			{
				InitState(true,30);

			}
			break;
		case eState.eBattle_27_TouchMovePos:
			{
				InitState(true,15);
			}
			break;
		case eState.eBattle_30_Explanation:
			{
				gotoNextState();
			}
			break;
		case eState.eBattle_31_TouchSkillCommand:
			{
				InitState(true,15);
			}
			break;
		case eState.eBattle_32_TouchSkillUse:
			{
				InitState(true,15);
			}
			break;
		case eState.eBattle_33_Explanation:
			{
				InitState(true,60);
			}
			break;

		case eState.eBattle_34_EnemyAttack:
			{
				InitState(true,360);
			}
			break;

		case eState.eBattle_41_TouchYes:
			{
				InitState(true,15);
			}
			break;

		case eState.eBattle_42_Explanation:
			{
				InitState(true,15);
			}
			break;

		case eState.eBattle_43_DispWinEffect:
			{
				InitState(true,20);
			}
			break;


		case eState.eBattle_44_TouchReturnCastle:
			{
				
				InitState(true,90);
			}
			break;

		case eState.eBattle_45_BattleEnd:
			{
				HideCircleScope(false);
				// Clears the battle entry info, stores it to the player data, then saves, in that
				// order, before moving on to the next state.
				BattleEntryInfo.Clear(true);
				BattleEntryInfo.StoreToPlayerData();
				LocalSaveDataManager.Instance.Save(0);

				gotoNextState();
			}
			break;

			
		case eState.eChapter03_END:
			{
				// This assignment leaves the value m_State already holds. tutorialState is then
				// written directly as an int, and the case ends without InitState.
				m_State = eState.eChapter03_END;
				UserDataManager.Instance.GetPlayerDataManager().tutorialState = (int)m_State;
			}
			break;
		case eState.eSpecialBusho_00_Explanation:
			{
				InitState(true,15);
			}
			break;
		case eState.eSpecialBusho_01_Explanation:
			{
				InitState(true,5);
			}
			break;
		case eState.eWareHouse_00_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1072_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,m_bGGAppearEffect);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eSearch_00_Explanation:
			{
                DispBlackEffect();

				m_charaMesIndex =  CharaMessageParam.eID.eCharaMessage_1073_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex,true,m_bGGAppearEffect);
				CharaMessage.Instance.Open();
				HideCircleScope(false);
			}
			break;
		case eState.eEnd:
			{
				// Runs the same clear, store and save sequence as eBattle_45_BattleEnd, but does
				// not advance any further.
				HideCircleScope(false);
				BattleEntryInfo.Clear(true);
				BattleEntryInfo.StoreToPlayerData();
				LocalSaveDataManager.Instance.Save(0);
			}
			break;
		
		}
	}
}
