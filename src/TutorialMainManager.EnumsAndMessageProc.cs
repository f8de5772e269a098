/*
 * Defines the tutorial's step, mode and direction enums. It also holds helpers that save the
 * current step into player data, detect the end of a character message, and switch a front barrier
 * according to which dialogs are open. SetPlayerDataState picks one of several per-feature
 * progress fields from the step the run started at and then saves locally. CharaMessageProc and
 * WaitCallAPIProc only read window states and act on them.
 */
using UnityEngine;

public partial class TutorialMainManager : MonoBehaviour
{
	/// <summary>
	/// Listed clockwise from up, with values 0 to 3.
	/// </summary>
	private enum eDir
	{
		up,
		right,
		down,
		left
	}

	public enum eMode
	{
		Idle,
		Scaling,
		Scope,
		Proc
	}

	/// <summary>
	/// Tutorial steps in play order, grouped by prefix. Members count up from 0 implicitly, so each
	/// prefix forms one contiguous range, and SetPlayerDataState's range checks depend on that.
	/// Step numbers are written into player data as ints, so inserting, removing or reordering a
	/// member shifts every later value.
	/// </summary>
	public enum eState
	{
		eLoad,
		ePrologue_00_Explanation,
		ePrologue_001_Explanation,
		ePrologue_002_Explanation,
		ePrologue_003_Explanation,
		ePrologue_01_FadeOut,
		ePrologue_02_Explanation,
		ePrologue_03_Explanation,
		ePrologue_031_Explanation,
		eGacha_00_Explanation,
		eGacha_01_TouchBattle,
		eGacha_02_TouchGacha,
		eGacha_03_Explanation,
		eGacha_04_TouchRGacha,
		eGacha_05_TouchYes,
		eGacha_06_TouchClose,
		eGacha_07_Explanation,
		eIAffairs_00_Explanation,
		eIAffairs_01_TouchIcon,
		eIAffairs_02_Explanation,
		eIAffairs_03_Explanation,
		eIAffairs_04_Explanation,
		eIAffairs_05_TouchGG,
		eIAffairs_06_Explanation,
		eIAffairs_07_TouchDecision,
		eIAffairs_08_TouchYes,
		eIAffairs_10_DispScroll,
		eMakeFarm_00_Explanation,
		eMakeFarm_00_TouchShop,
		eMakeFarm_01_TouchFood,
		eMakeFarm_02_TouchFarm,
		eMakeFarm_03_TouchDecision,
		eReduceTime_000_ZoomToFarm,
		eReduceTime_00_Explanation,
		eReduceTime_01_TouchFarm,
		eReduceTime_011_TouchExtension,
		eReduceTime_012_TouchOK,
		eReduceTime_013_Explanation,
		eReduceTime_014_TouchFarm,
		eReduceTime_02_TouchRT,
		eReduceTime_03_TouchRyo,
		eReduceTime_04_Explanation,
		eReduceTime_05_GetKomeRyo,
		eInputInfo_021_SelectCorps,
		eInputInfo_022_Explanation,
		/// <summary>
		/// Like every member, these placeholders take up numbers; removing them would shift every
		/// later value.
		/// </summary>
		eDummy_02,
		eDummy_03,
		eDummy_04,
		eDummy_05,
		eDummy_06,
		eDummy_07,
		eDummy_08,
		eDummy_09,
		eDummy_10,
		eRequestFriend_00_TouchYes,
		eRequestFriend_01_Explanation,
		eRequestFriend_02_LevelUp,
		eCollect_00_Explanation,
		eCollect_01_TouchRiceHouse,
		eCollect_02_TouchMoneyHouse,
		eCollect_03_Explanation,
		eMission_00_DispDummyMissionScroll,
		eMission_01_DispMissionScroll,
		eMission_02_Explanation,
		eMission_03_TouchMission,
		eMission_04_DispDetail,
		eMission_05_GetReward,
		eMission_06_Confirm,
		eMission_07_LevelUp,
		eMission_08_Explanation,
		eGPS_00_OpenReport,
		eGPS_01_Explanation,
		eGPS_02_TouchGPS,
		eGPS_03_DispWindow,
		eGPS_031_Explanation,
		eGPS_04_GetZeni,
		eGPS_05_GetSpecial,
		eGPS_051_GetBuilding,
		eGPS_052_GetReward,
		eGPS_053_TouchConfirm,
		eGPS_06_LevelUp,
		eGPS_061_Explanation,
		eGPS_07_Explanation,
		eChapter01_END,
		eInputInfo_00_Explanation,
		eInputInfo_01_InputName,
		eInputInfo_011_Explanation,
		eInputInfo_012_InputPref,
		eInputInfo_013_waitProfileEntry,
		eInputInfo_014_waitAskAppVersion,
		eInputInfo_02_Explanation,
		eInputInfo_03_AskInviteID,
		eInputInfo_04_InputInviteID,
		eInputInfo_05_Explanation,
		eInputInfo_06_LevelUp,
		eInputInfo_07_Explanation,
		eInputInfo_051_SelectRetry,
		eCollect2_01_TouchHouse,
		eCollect2_011_Explanation,
		eCollect2_02_LevelUp,
		eFriendCastle_00_Explanation,
		eFriendCastle_01_TouchFriendIcon,
		eFriendCastle_011_TouchFriendList,
		eFriendCastle_02_TouchFriend,
		eFriendCastle_03_TouchGoOnTrip,
		eFriendCastle_04_Explanation,
		eFriendCastle_041_SetPref,
		eFriendCastle_042_Explanation,
		eFriendCastle_05_TouchSpecialty,
		eFriendCastle_06_TouchItem,
		eFriendCastle_07_TouchConfirm,
		eFriendCastle_08_TouchClose,
		eFriendCastle_09_TouchReturn,
		eFriendCastle_10_LevelUp,
		eFriendCastle_11_Explanation,
		eUnitEnpower_00_Explanation,
		eUnitEnpower_001_TouchBattle,
		eUnitEnpower_002_TouchEnpower,
		eUnitEnpower_003_Explanation,
		eUnitEnpower_01_TouchBase,
		eUnitEnpower_02_Explanation,
		eUnitEnpower_03_TouchEsa,
		eUnitEnpower_031_TouchEsa2,
		eUnitEnpower_04_Explanation,
		eUnitEnpower_05_TouchDecision,
		eUnitEnpower_051_Explanation,
		eUnitEnpower_06_Explanation,
		eUnitEnpower_07_Explanation,
		eCastleSelect_00_Explanation,
		eCastleSelect_01_TouchCastleIcon,
		eCastleSelect_02_Explanation,
		eCastleSelect_03_TouchUpdate,
		eCastleSelect_04_Explanation,
		eCastleSelect_05_TouchMove,
		eCastleSelect_06_TouchYes,
		eCastleSelect_07_Explanation,
		eChapter02_END,
		eUnitEdit_00_Explanation,
		eUnitEdit_001_AskStartTutorial,
		eUnitEdit_002_Explanation,
		eUnitEdit_0021_TouchBattle,
		eUnitEdit_0022_TouchBTable,
		eUnitEdit_003_Explanation,
		eUnitEdit_01_Explanation,
		eUnitEdit_02_TouchEdit,
		eUnitEdit_03_Explanation,
		eUnitEdit_04_TouchBusho,
		eUnitEdit_041_TouchBusho,
		eUnitEdit_05_TouchReturn,
		eBattleTable_00_Explanation,
		eBattleTable_01_TouchBattle,
		eBattleTable_02_TouchTable,
		eBattleTable_03_Explanation,
		eBattleTable_04_TouchList,
		eBattleTable_05_TouchCorps,
		eBUnitSelect_00_Explanation,
		eBUnitSelect_01_TouchUnit,
		eBUnitSelect_02_TouchDecision,
		eBUnitSelect_03_TouchYes,
		eHelperSelect_00_Explanation,
		eHelperSelect_01_TouchButton,
		eHelperSelect_02_TouchHelper,
		eHelperSelect_03_TouchYes,
		eBattle_00_Explanation,
		eBattle_001_Explanation,
		eBattle_0011_CenteringUnit,
		eBattle_002_Explanation,
		eBattle_01_Explanation,
		eBattle_02_TouchPlayerUnit,
		eBattle_03_Explanation,
		eBattle_04_TouchMovePos,
		eBattle_05_Explanation,
		eBattle_06_TouchWaitCommand,
		eBattle_07_TouchYes,
		eBattle_08_Explanation,
		eBattle_09_EnemyMove,
		eBattle_10_Explanation,
		eBattle_11_TouchPlayerUnit,
		eBattle_12_TouchMovePos,
		eBattle_13_Explanation,
		eBattle_14_TouchAttackCommand,
		eBattle_15_TouchAttackTarget,
		eBattle_16_TouchYes,
		eBattle_161_Explanation,
		eBattle_1611_Explanation,
		eBattle_1612_TouchHelper,
		eBattle_1613_TouchMovePos,
		eBattle_1614_TouchWait,
		eBattle_1615_TouchAuto,
		eBattle_162_TouchTurnEnd,
		eBattle_1621_Explanation,
		eBattle_17_Explanation,
		eBattle_18_AttackEnemy,
		eBattle_19_Explanation,
		eBattle_20_Explanation,
		eBattle_21_TouchEnemyUnit,
		eBattle_22_Explanation,
		eBattle_24_EnemyMove,
		eBattle_25_Explanation,
		eBattle_26_TouchPlayerUnit,
		eBattle_27_TouchMovePos,
		eBattle_30_Explanation,
		eBattle_31_TouchSkillCommand,
		eBattle_32_TouchSkillUse,
		eBattle_33_Explanation,
		eBattle_34_EnemyAttack,
		eBattle_35_Explanation,
		eBattle_36_TouchPlayerUnit,
		eBattle_37_TouchMovePos,
		eBattle_39_TouchAttackCommand,
		eBattle_40_TouchAttackTarget,
		eBattle_41_TouchYes,
		eBattle_42_Explanation,
		eBattle_43_DispWinEffect,
		eBattle_44_TouchReturnCastle,
		eBattle_45_BattleEnd,
		eChapter03_END,
		eUnitEdit2_00_Explanation,
		eUnitEdit2_01_TouchBattle,
		eUnitEdit2_02_TouchEdit,
		eUnitEdit2_03_Explanation,
		eUnitEdit2_04_TouchNext,
		eUnitEdit2_05_Explanation,
		eUnitEdit2_06_TouchBusho,
		eBattleTable2_00_Explanation,
		eBattleTable2_01_TouchBattle,
		eBattleTable2_02_TouchTable,
		eBattleTable2_03_Explanation,
		eBattleTable2_04_TouchList,
		eBattleTable2_05_TouchCorps,
		eBUnitSelect2_00_Explanation,
		eBUnitSelect2_01_TouchUnit,
		eBUnitSelect2_02_TouchUnit2,
		eBUnitSelect2_03_TouchDecision,
		eBUnitSelect2_04_TouchYes,
		eBattle2_00_Explanation,
		eBattle2_01_Explanation,
		eBattle2_02_EnemyMove,
		eBattle2_03_Explanation,
		eBattle2_04_TouchPlayerUnit00,
		eBattle2_05_TouchMovePos,
		eBattle2_06_TouchWaitCommand,
		eBattle2_07_TouchYes,
		eBattle2_08_Explanation,
		eBattle2_09_TouchPlayerUnit01,
		eBattle2_10_TouchMovePos,
		eBattle2_11_Explanation,
		eBattle2_12_TouchBuildCommand,
		eBattle2_13_TouchOK,
		eBattle2_14_Explanation,
		eBattle2_15_EnemyMove,
		eBattle2_16_Explanation,
		eBattle2_17_DispWinEffect,
		eBattle2_18_TouchReturnCastle,
		eCastle_00_Explanation,
		eSpecialBusho_00_Explanation,
		eSpecialBusho_01_Explanation,
		eWareHouse_00_Explanation,
		eSearch_00_Explanation,
		eMakeJointly_00_Explanation,
		eMakeJointly_01_TouchShop,
		eMakeJointly_02_TouchCommerce,
		eMakeJointly_03_TouchGoldMine,
		eMakeJointly_04_TouchYes,
		eMakeJointly_041_Explanation,
		eMakeJointly_05_TouchPartner,
		eMakeJointly_06_TouchSelect,
		eMakeJointly_07_TouchDecision,
		eMakeJointly_071_Explanation,
		eMakeJointly_08_Explanation,
		/// <summary>
		/// These two are fixed explicitly, so they keep their numbers however many steps come
		/// before them. The implicit run must stay below 496, or a step would share
		/// eABDownloading's value.
		/// </summary>
		eABDownloading = 496,
		eEnd = 512
	}

	/// <summary>
	/// The field written is chosen by m_startState, the step this run began at, not by the current
	/// step. A run that starts inside a feature's range therefore keeps writing to that feature's
	/// field as it advances. Example: a run started at eGPS_02_TouchGPS that has reached
	/// eGPS_04_GetZeni stores eGPS_04_GetZeni's number in gpsTutorialState. Checks go in order and
	/// the first match wins; local data is saved with argument 0 after each call.
	/// </summary>
	private void SetPlayerDataState()
	{
		if (m_startState >= eState.eGPS_00_OpenReport && m_startState <= eState.eGPS_07_Explanation)
		{
			UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState = (int)m_State;
		}
		else if (m_startState >= eState.eMakeJointly_00_Explanation && m_startState <= eState.eMakeJointly_08_Explanation)
		{
			UserDataManager.Instance.GetPlayerDataManager().makeJointlyTutorialState = (int)m_State;
		}
		else if (m_startState >= eState.eFriendCastle_00_Explanation && m_startState <= eState.eFriendCastle_11_Explanation)
		{
			UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState = (int)m_State;
		}
		else if (m_startState == eState.eUnitEnpower_04_Explanation)
		{
			UserDataManager.Instance.GetPlayerDataManager().enpowerTutorialState = (int)m_State;
		}
		else if (m_startState >= eState.eCastleSelect_00_Explanation && m_startState <= eState.eCastleSelect_07_Explanation)
		{
			UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState = (int)m_State;
		}
		else if (m_startState >= eState.eSpecialBusho_00_Explanation && m_startState <= eState.eSpecialBusho_01_Explanation)
		{
			UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState = (int)m_State;
		}
		else if (m_startState == eState.eWareHouse_00_Explanation)
		{
			UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState = (int)m_State;
		}
		else if (m_startState == eState.eSearch_00_Explanation)
		{
			UserDataManager.Instance.GetPlayerDataManager().searchTutorialState = (int)m_State;
		}
		else
		{
			UserDataManager.Instance.GetPlayerDataManager().tutorialState = (int)m_State;
		}
		LocalSaveDataManager.Instance.Save(0);
	}

	/// <summary>
	/// Returns true only when the open character message reports eEnd. The answer is read only
	/// while that window is open, so a closed or closing window always yields false. isReset
	/// chooses CharaMessage.Reset instead of Close to end it, and the black effect is hidden in
	/// both cases.
	/// </summary>
	private bool CharaMessageProc(bool isReset)
	{
		bool result = false;
		if (CharaMessage.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
		{
			CharaMessage.eAnswer answer = CharaMessage.Instance.GetAnswer();
			if (answer == CharaMessage.eAnswer.eEnd)
			{
				if (isReset)
				{
					CharaMessage.Instance.Reset();
				}
				else
				{
					CharaMessage.Instance.Close();
				}
				result = true;
				HideBlackEffect();
			}
		}
		return result;
	}

	/// <summary>
	/// Turns m_BarrierFront off when a character message, confirm or error window is open, checked
	/// in that order, and back on when none is. The activeSelf checks skip redundant SetActive
	/// calls, except in the message branch, which sets the barrier on every call.
	/// </summary>
	private void WaitCallAPIProc()
	{
		if (CharaMessage.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
		{
			m_BarrierFront.SetActive(value: false);
		}
		else if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen || ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
		{
			if (m_BarrierFront.activeSelf)
			{
				m_BarrierFront.SetActive(value: false);
			}
		}
		else if (!m_BarrierFront.activeSelf)
		{
			m_BarrierFront.SetActive(value: true);
		}
	}
}
