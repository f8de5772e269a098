/*
 * Resumes the main tutorial from saved progress. StartProc reads a saved step through
 * GetPlayerDataState, which picks one of several per-section progress fields on the player data
 * according to m_startState. A switch then maps that step onto a resume point, usually the first
 * step of its section. Most branches also reset zeni, kome and ryo to fixed amounts, and some
 * clear castle buildings or battle entries. Finally the chosen state is entered through
 * gotoNextState, the estate display is refreshed, and the storehouse is hidden for early states.
 */
using UnityEngine;

public partial class TutorialMainManager : MonoBehaviour
{
	/// <summary>
	/// States are grouped by section, and most steps inside a section restart at that section's
	/// first step. A few branches choose between two targets by looking at the card count, the
	/// castle load ID, the retry flag or the battle clear flags. GetPlayerDataState reads
	/// m_startState, so that field decides which saved field is used here.
	/// </summary>
	public void
	StartProc( )
	{
		m_Mode = eMode.Proc;
		
		// The switch keys only on this saved value, never on the current m_State, except in the
		// default case.
		eState s = GetPlayerDataState();

		// This is taken before the switch overwrites ryo. It therefore holds the ryo that was
		// saved when the tutorial resumed, not the reset amount.
		m_InitialRyo = UserDataManager.Instance.GetPlayerDataManager().ryo;

		// This is local wall-clock time, taken once per StartProc call.
		tutorialStartTime = System.DateTime.Now;

		// The mission is looked up once so the mission and input-info branches can add its reward
		// to their base amounts. When it is null, those branches leave zeni and kome unchanged but
		// still set ryo.
		MissionParam.Element mission = MissionParam.Get( MissionParam.eID.eMission_00001 );

		// Only the branches that call PlayBgm restart music. Prologue, ABDownloading,
		// Chapter03_END and the battle-clear skip leave it stopped.
		SoundManager.Instance.StopBgm( 1.0f );
		// This is set to true only by the branches that want the guide effect. The prologue, the
		// mission reset, the retry path, ABDownloading and Chapter03_END leave it false.
		m_bGGAppearEffect = false;

		switch (s)
		{
		case eState.eLoad:
		// eLoad and any prologue step restart from the first prologue explanation. The balance
		// becomes 1500 zeni, no kome and the full INIT_RYO.
		case eState.ePrologue_00_Explanation:			case eState.ePrologue_001_Explanation:		case eState.ePrologue_002_Explanation:		case eState.ePrologue_003_Explanation:
		case eState.ePrologue_01_FadeOut:				case eState.ePrologue_02_Explanation:		case eState.ePrologue_03_Explanation:		case eState.ePrologue_031_Explanation:	
			UserDataManager.Instance.GetPlayerDataManager().zeni = 1500;
			UserDataManager.Instance.GetPlayerDataManager().kome = 0;
			UserDataManager.Instance.GetPlayerDataManager().ryo = (int)INIT_RYO;

			m_State = eState.ePrologue_00_Explanation;
			break;
			
		// Any gacha step replays the gacha section from its start with the same opening balance as
		// the prologue.
		case eState.eGacha_00_Explanation:				case eState.eGacha_01_TouchBattle:			case eState.eGacha_02_TouchGacha:			case eState.eGacha_03_Explanation:
		case eState.eGacha_04_TouchRGacha:				case eState.eGacha_05_TouchYes:				case eState.eGacha_06_TouchClose:
			UserDataManager.Instance.GetPlayerDataManager().zeni = 1500;
			UserDataManager.Instance.GetPlayerDataManager().kome = 0;
			UserDataManager.Instance.GetPlayerDataManager().ryo = (int)INIT_RYO;
			
			m_bGGAppearEffect = true;
			m_State = eState.eGacha_00_Explanation;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;
		case eState.eGacha_07_Explanation:
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			// This count decides whether the gacha section is replayed. With 1 card, the player
			// replays gacha with the full INIT_RYO. With 2 or more cards, ryo becomes INIT_RYO
			// minus 500 and the tutorial moves on to the internal-affairs section.
			if( UserDataManager.Instance.GetCardManager().GetCardNum() < 2 ){
				UserDataManager.Instance.GetPlayerDataManager().zeni = 1500;
				UserDataManager.Instance.GetPlayerDataManager().kome = 0;
				UserDataManager.Instance.GetPlayerDataManager().ryo = (int)INIT_RYO;
				
				m_bGGAppearEffect = true;
				m_State = eState.eGacha_00_Explanation;
			} else {
				UserDataManager.Instance.GetPlayerDataManager().zeni = 1500;
				UserDataManager.Instance.GetPlayerDataManager().kome = 0;
				UserDataManager.Instance.GetPlayerDataManager().ryo = (int)( INIT_RYO - 500 );
				
				m_bGGAppearEffect = true;
				m_State = eState.eIAffairs_00_Explanation;
			}
			break;

		case eState.eIAffairs_00_Explanation:			case eState.eIAffairs_01_TouchIcon:			case eState.eIAffairs_02_Explanation:		case eState.eIAffairs_03_Explanation:	  
		case eState.eIAffairs_04_Explanation:			case eState.eIAffairs_05_TouchGG:			case eState.eIAffairs_06_Explanation:		case eState.eIAffairs_07_TouchDecision:	
		case eState.eIAffairs_08_TouchYes:				case eState.eIAffairs_10_DispScroll:		
			UserDataManager.Instance.GetPlayerDataManager().zeni = 1500;
			UserDataManager.Instance.GetPlayerDataManager().kome = 0;
			UserDataManager.Instance.GetPlayerDataManager().ryo = (int)( INIT_RYO  - 500 );
			
			m_bGGAppearEffect = true;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			// A loadManageID of 0 restarts internal affairs from its first step. Any other value
			// skips ahead to the farm section with the same balance.
			if( UserDataManager.Instance.GetSelectedCastleDataManager().loadManageID == 0 ){
				m_State = eState.eIAffairs_00_Explanation;
			} else {
				m_State = eState.eMakeFarm_00_Explanation;
			}
			break;

		case eState.eMakeFarm_00_Explanation:			case eState.eMakeFarm_00_TouchShop:			case eState.eMakeFarm_01_TouchFood:			case eState.eMakeFarm_02_TouchFarm:	
		case eState.eMakeFarm_03_TouchDecision:	
		case eState.eReduceTime_000_ZoomToFarm:			case eState.eReduceTime_00_Explanation:		case eState.eReduceTime_01_TouchFarm:		case eState.eReduceTime_011_TouchExtension:
		case eState.eReduceTime_012_TouchOK:			case eState.eReduceTime_013_Explanation:	case eState.eReduceTime_014_TouchFarm:		case eState.eReduceTime_02_TouchRT:			case eState.eReduceTime_03_TouchRyo: 			case eState.eReduceTime_04_Explanation: 			case eState.eReduceTime_05_GetKomeRyo:	
			UserDataManager.Instance.GetPlayerDataManager().zeni = 1500;
			UserDataManager.Instance.GetPlayerDataManager().kome = 0;
			UserDataManager.Instance.GetPlayerDataManager().ryo = (int)( INIT_RYO  - 500 );
			
			m_bGGAppearEffect = true;
			// Buildings on the selected castle are cleared before the restart. Resuming anywhere
			// in the farm or reduce-time steps therefore replays both sections from the farm
			// explanation.
			UserDataManager.Instance.GetSelectedCastleDataManager().ClearBuilding();

			m_State = eState.eMakeFarm_00_Explanation;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;
            
		case eState.eRequestFriend_00_TouchYes:			case eState.eRequestFriend_01_Explanation:	case eState.eRequestFriend_02_LevelUp:		case eState.eMakeJointly_00_Explanation:	
		case eState.eMakeJointly_01_TouchShop:			case eState.eMakeJointly_02_TouchCommerce:	case eState.eMakeJointly_03_TouchGoldMine:	case eState.eMakeJointly_04_TouchYes:		case eState.eMakeJointly_041_Explanation:	case eState.eMakeJointly_05_TouchPartner:
		case eState.eMakeJointly_06_TouchSelect:		case eState.eMakeJointly_07_TouchDecision:	case eState.eMakeJointly_071_Explanation:	case eState.eMakeJointly_08_Explanation:
			// This branch leaves zeni, kome and ryo untouched.
			m_bGGAppearEffect = true;
			m_State = eState.eMakeJointly_00_Explanation;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;
		case eState.eCollect_00_Explanation:			case eState.eCollect_01_TouchRiceHouse:		case eState.eCollect_02_TouchMoneyHouse:	case eState.eCollect_03_Explanation:
			UserDataManager.Instance.GetPlayerDataManager().zeni = 300;
			UserDataManager.Instance.GetPlayerDataManager().kome = 0;
			// Ryo here is INIT_RYO minus 515, which is 15 below the farm sections. Zeni drops to
			// 300.
			UserDataManager.Instance.GetPlayerDataManager().ryo = INIT_RYO - 500 - 15;

			m_bGGAppearEffect = true;
			m_State = eState.eCollect_00_Explanation;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;
		case eState.eMission_00_DispDummyMissionScroll:	case eState.eMission_01_DispMissionScroll:	case eState.eMission_02_Explanation:	case eState.eMission_03_TouchMission:		case eState.eMission_04_DispDetail:			
			// The mission section restarts with 500 zeni, 200 kome and INIT_RYO minus 515. The
			// guide effect stays off.
			UserDataManager.Instance.GetPlayerDataManager().zeni = 500;
			UserDataManager.Instance.GetPlayerDataManager().kome = 200;
			UserDataManager.Instance.GetPlayerDataManager().ryo = INIT_RYO  - 500 - 15;

			m_State = eState.eMission_00_DispDummyMissionScroll;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;

		case eState.eGPS_00_OpenReport:				case eState.eGPS_01_Explanation:			case eState.eGPS_02_TouchGPS:			case eState.eGPS_03_DispWindow:		    	
		case eState.eGPS_031_Explanation:			case eState.eGPS_04_GetZeni:				case eState.eGPS_05_GetSpecial:			case eState.eGPS_051_GetBuilding:			case eState.eGPS_052_GetReward:		case eState.eGPS_053_TouchConfirm:
		case eState.eGPS_06_LevelUp:				case eState.eGPS_061_Explanation:			case eState.eGPS_07_Explanation:
			m_bGGAppearEffect = true;
			m_State = eState.eGPS_00_OpenReport;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;
		case eState.eMission_05_GetReward:			case eState.eMission_06_Confirm:			case eState.eMission_07_LevelUp:			case eState.eMission_08_Explanation:	
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			// A set m_bRetryAPI is consumed here, and the mission section replays from the dummy
			// scroll. Otherwise the reward is added and the tutorial moves on to input info. For
			// example, a reward of 100 zeni and 50 rice gives 600 zeni and 250 kome.
			if( m_bRetryAPI ){
				UserDataManager.Instance.GetPlayerDataManager().zeni = 500;
				UserDataManager.Instance.GetPlayerDataManager().kome = 200;
				UserDataManager.Instance.GetPlayerDataManager().ryo = INIT_RYO  - 500 - 15;
				
				m_State = eState.eMission_00_DispDummyMissionScroll;
				m_bRetryAPI = false;
			}else{
				if( mission != null ){
					UserDataManager.Instance.GetPlayerDataManager().zeni = 500 + mission.m_RewardZeni;
					UserDataManager.Instance.GetPlayerDataManager().kome = 200 + mission.m_RewardRice;
				}
				UserDataManager.Instance.GetPlayerDataManager().ryo = INIT_RYO  - 500 - 15;

				m_bGGAppearEffect = true;
				m_State = eState.eInputInfo_00_Explanation;
			}
			break;

		case eState.eInputInfo_021_SelectCorps:		case eState.eInputInfo_022_Explanation:	
		case eState.eInputInfo_00_Explanation:		case eState.eInputInfo_01_InputName:		case eState.eInputInfo_011_Explanation:		case eState.eInputInfo_012_InputPref:		case eState.eInputInfo_013_waitProfileEntry:		case eState.eInputInfo_014_waitAskAppVersion:
		case eState.eInputInfo_02_Explanation:		case eState.eInputInfo_03_AskInviteID:		case eState.eInputInfo_04_InputInviteID:	case eState.eInputInfo_05_Explanation:
			// The same reward-inclusive balance as the non-retry mission path is applied, so
			// resuming inside input info shows the mission reward as already received.
			if( mission != null ){
				UserDataManager.Instance.GetPlayerDataManager().zeni = 500 + mission.m_RewardZeni;
				UserDataManager.Instance.GetPlayerDataManager().kome = 200 + mission.m_RewardRice;
			}
			UserDataManager.Instance.GetPlayerDataManager().ryo = INIT_RYO  - 500 - 15;
						
			m_bGGAppearEffect = true;
			m_State = eState.eInputInfo_00_Explanation;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;

		case eState.eInputInfo_06_LevelUp:			case eState.eInputInfo_07_Explanation:
			// Late input-info steps go straight to eABDownloading. Currencies, music and the guide
			// flag are not touched.
			m_State = eState.eABDownloading;
			break;
			
		case eState.eFriendCastle_00_Explanation:	    case eState.eFriendCastle_01_TouchFriendIcon:		case eState.eFriendCastle_011_TouchFriendList:	case eState.eFriendCastle_02_TouchFriend:	case eState.eFriendCastle_03_TouchGoOnTrip:
		case eState.eFriendCastle_04_Explanation:	    case eState.eFriendCastle_041_SetPref:
			m_bGGAppearEffect = true;
			m_State = eState.eFriendCastle_00_Explanation;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;
			
		case eState.eCastleSelect_00_Explanation:		case eState.eCastleSelect_01_TouchCastleIcon:		case eState.eCastleSelect_02_Explanation:	case eState.eCastleSelect_03_TouchUpdate:	case eState.eCastleSelect_04_Explanation:
		case eState.eCastleSelect_05_TouchMove:			case eState.eCastleSelect_06_TouchYes:				case eState.eCastleSelect_07_Explanation:
			m_bGGAppearEffect = true;
			m_State = eState.eCastleSelect_00_Explanation;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;
			
		case eState.eChapter02_END:				
		case eState.eUnitEdit_00_Explanation:		case eState.eUnitEdit_001_AskStartTutorial:	
		case eState.eUnitEdit_002_Explanation:		case eState.eUnitEdit_0021_TouchBattle:		case eState.eUnitEdit_0022_TouchBTable:		case eState.eUnitEdit_003_Explanation:
		case eState.eUnitEdit_01_Explanation:		case eState.eUnitEdit_02_TouchEdit:			case eState.eUnitEdit_03_Explanation:		case eState.eUnitEdit_04_TouchBusho:	case eState.eUnitEdit_041_TouchBusho:	case eState.eUnitEdit_05_TouchReturn:
		case eState.eBattleTable_00_Explanation:		case eState.eBattleTable_01_TouchBattle:			case eState.eBattleTable_02_TouchTable:		case eState.eBattleTable_03_Explanation:	case eState.eBattleTable_04_TouchList:		case eState.eBattleTable_05_TouchCorps:
		case eState.eBUnitSelect_00_Explanation:		case eState.eBUnitSelect_01_TouchUnit:			case eState.eBUnitSelect_02_TouchDecision:	case eState.eBUnitSelect_03_TouchYes:
		case eState.eHelperSelect_00_Explanation:		case eState.eHelperSelect_01_TouchButton:		case eState.eHelperSelect_02_TouchHelper:	case eState.eHelperSelect_03_TouchYes:
		case eState.eBattle_00_Explanation:				case eState.eBattle_001_Explanation:		case eState.eBattle_0011_CenteringUnit:
		case eState.eBattle_002_Explanation:		case eState.eBattle_01_Explanation:			case eState.eBattle_02_TouchPlayerUnit:		case eState.eBattle_03_Explanation:
		case eState.eBattle_04_TouchMovePos:			case eState.eBattle_05_Explanation:			case eState.eBattle_06_TouchWaitCommand:	case eState.eBattle_07_TouchYes:		
		case eState.eBattle_08_Explanation:				case eState.eBattle_09_EnemyMove:			case eState.eBattle_10_Explanation:			case eState.eBattle_11_TouchPlayerUnit:
		case eState.eBattle_12_TouchMovePos:			case eState.eBattle_13_Explanation:			case eState.eBattle_14_TouchAttackCommand:	case eState.eBattle_15_TouchAttackTarget:
		case eState.eBattle_16_TouchYes:				case eState.eBattle_161_Explanation:		case eState.eBattle_1611_Explanation:		case eState.eBattle_1612_TouchHelper:
		case eState.eBattle_1613_TouchMovePos:			case eState.eBattle_1614_TouchWait:			case eState.eBattle_1615_TouchAuto:
		case eState.eBattle_162_TouchTurnEnd:			case eState.eBattle_1621_Explanation:
		case eState.eBattle_17_Explanation:			    case eState.eBattle_18_AttackEnemy:			
		case eState.eBattle_19_Explanation:				case eState.eBattle_20_Explanation:			case eState.eBattle_21_TouchEnemyUnit:		    case eState.eBattle_22_Explanation:	
		case eState.eBattle_24_EnemyMove:				case eState.eBattle_25_Explanation:			        case eState.eBattle_26_TouchPlayerUnit:	
		case eState.eBattle_27_TouchMovePos:			case eState.eBattle_30_Explanation:			case eState.eBattle_31_TouchSkillCommand:	case eState.eBattle_32_TouchSkillUse:
		case eState.eBattle_33_Explanation:			    case eState.eBattle_34_EnemyAttack:			
		case eState.eBattle_35_Explanation:				case eState.eBattle_36_TouchPlayerUnit:		case eState.eBattle_37_TouchMovePos:		case eState.eBattle_39_TouchAttackCommand:
		case eState.eBattle_40_TouchAttackTarget:		case eState.eBattle_41_TouchYes:											
		{
			// If cpuBattleClear exists and its entry at index 999 is true, the whole battle block
			// is skipped to eChapter03_END. Nothing is saved and no music starts. The break inside
			// the braces leaves the switch.
			bool[] clear = UserDataManager.Instance.GetPlayerDataManager().cpuBattleClear;
			if( clear != null && clear[999] ){
				m_State = eState.eChapter03_END;
				break;
			}

			m_bGGAppearEffect = true;
			m_State = eState.eUnitEdit_00_Explanation;
			// The order is Clear, StoreToPlayerData, then Save(0) on LocalSaveDataManager. Moving
			// either of the later calls ahead of Clear would store or save the entry info before
			// it is cleared.
			BattleEntryInfo.Clear( true );
			BattleEntryInfo.StoreToPlayerData();
			LocalSaveDataManager.Instance.Save( 0 );
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
		}
			break;

		case eState.eBattle_42_Explanation:				case eState.eBattle_43_DispWinEffect:		case eState.eBattle_44_TouchReturnCastle:
		case eState.eChapter03_END:
			// The closing battle steps and eChapter03_END itself all resolve to eChapter03_END,
			// without music or the guide effect.
			m_State = eState.eChapter03_END;
			break;
			
		// Single-step sections such as this one, the special busho pair, the warehouse and search
		// resume at their own first step and reset no currency.
		case eState.eUnitEnpower_04_Explanation:
			m_bGGAppearEffect = true;
			m_State = eState.eUnitEnpower_04_Explanation;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;
			
		case eState.eSpecialBusho_00_Explanation:		case eState.eSpecialBusho_01_Explanation:
			m_bGGAppearEffect = true;
			m_State = eState.eSpecialBusho_00_Explanation;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;

		case eState.eWareHouse_00_Explanation:
			m_bGGAppearEffect = true;
			m_State = eState.eWareHouse_00_Explanation;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;
		case eState.eSearch_00_Explanation:
			m_bGGAppearEffect = true;
			m_State = eState.eSearch_00_Explanation;
			SoundManager.Instance.PlayBgm( 4, 1.0f, 1.0f, 1.0f );
			break;

		// Here m_State keeps whatever value it already had, and it is still decremented and passed
		// to gotoNextState below.
		default:
			break;
		}

		// The chosen state is stepped back by one value before gotoNextState runs. These two lines
		// belong together, so changing either one alters which state is entered.
		m_State--;
		this.gotoNextState();
		// This runs after the currency rewrites above, so the estate display picks up the new
		// zeni, kome and ryo.
		CastleMainManager.Instance.m_EstateDisp.UpdateDisp();
		
		//	倉庫を隠しておく
		if( m_State <= eState.eGPS_052_GetReward ){
			// The test compares enum values, so it covers every eState declared up to
			// eGPS_052_GetReward. Reordering the enum changes which resumes hide the storehouse.
			CastleStorehouse.Instance.Hide();
		}
		// The background panel is disabled last, after the state change and the display updates.
		this.DisableBGPanel();
	}

	/// <summary>
	/// Returns the saved progress value to resume from. tutorialState is the default, and when
	/// m_startState falls in one of the listed section ranges, that section's own field replaces
	/// it. The range tests compare enum values, so they depend on eState's declaration order and
	/// include every state declared between the bounds.
	/// </summary>
	public eState GetPlayerDataState()
	{
		eState state = (eState)UserDataManager.Instance.GetPlayerDataManager().tutorialState;

		// The branches are tested in order and only the first match applies. For example, an
		// m_startState of eGPS_02_TouchGPS reads gpsTutorialState, while any state outside every
		// listed range keeps tutorialState.
		if( m_startState >= eState.eGPS_01_Explanation && m_startState <= eState.eGPS_07_Explanation ){
			state = (eState)UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState;
		} else if( m_startState >= eState.eMakeJointly_00_Explanation && m_startState <= eState.eMakeJointly_08_Explanation ){
			state = (eState)UserDataManager.Instance.GetPlayerDataManager().makeJointlyTutorialState;
		} else if( m_startState >= eState.eFriendCastle_00_Explanation && m_startState <= eState.eFriendCastle_04_Explanation ){
			state = (eState)UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState;
		} else if( m_startState == eState.eUnitEnpower_04_Explanation ){
			state = (eState)UserDataManager.Instance.GetPlayerDataManager().enpowerTutorialState;
		} else if( m_startState >= eState.eCastleSelect_00_Explanation && m_startState <= eState.eCastleSelect_07_Explanation )	{
			state = (eState)UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState;
		}  else if( m_startState >= eState.eSpecialBusho_00_Explanation && m_startState <= eState.eSpecialBusho_01_Explanation ){
			state = (eState)UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState;
		} else if( m_startState == eState.eWareHouse_00_Explanation ){
			state = (eState)UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState;
		} else if( m_startState == eState.eSearch_00_Explanation ){
			state = (eState)UserDataManager.Instance.GetPlayerDataManager().searchTutorialState;
		}
		// The stored int is cast to eState without a range check. A value that matches no case in
		// StartProc falls to its default branch.
		return state;
	}
}
