/*
 * Submits the current unit's decided move as a Wait action. Init aborts when no unit is selected,
 * and in debug battle mode against a human it stays in WaitCheckingDest. Otherwise, with
 * m_noKickAPI set, it calls VSCPU_Setact directly and completes the unit's turn steps itself. The
 * default path goes through KickSetAct, and both paths register BattleSetActCallback for the
 * reply.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class BattleMainManager : MonoBehaviour
{
	partial class PROC_OnClickDecideDest : ProcessBase
	{
		eLocalState m_localState;
		BattleUnit m_unit;
		/// <summary>
		/// Set only through the constructor. PROC_MoveUnit passes true after a forced stop in a vs
		/// CPU battle.
		/// </summary>
		bool m_noKickAPI;
		int m_candiateIndex;

		public PROC_OnClickDecideDest( bool nokick = false )
		{
			m_noKickAPI = nokick;
			m_candiateIndex = 0;
		}

		protected override void Init()
		{
			m_localState = eLocalState.WaitCheckingDest;

			m_unit = s_battleMgr.GetCurrentUnit();
			if ( m_unit == null )
			{
				Abort();
				return;
			}

			if ( debugBattleMode && BattleEntryInfo.vsCPU == false )
			{
				m_localState = eLocalState.WaitCheckingDest;
				return;
			}

			if ( m_noKickAPI == true )
			{
				// This path marks checking finished at once and runs the turn-end steps here:
				// commandability off, icon tween stopped, Save(true), hit info cleared, the map
				// refreshed at night, and tower selection disabled under the Occupy rule.
				m_localState = eLocalState.FinishedChecking;

				RDHTypes.ActData data = new RDHTypes.ActData();
				data.act = (int)GameServer.eAct.Wait;
				s_battleMgr.VSCPU_Setact( new GameServer.Callback(BattleSetActCallback), s_battleMgr.playerID, m_unit.deckID, BattleEntryInfo.battleFieldId, m_unit.currentAction.tracks, data, turn );


				m_unit.enteredMove = true;
				s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);

				s_battleMgr.PushProc( new PROC_UnselectUnit(false, true) );
				s_battleMgr.DispTurnUI();
				s_battleMgr.SetPlayerCommandable( m_unit, false );
				s_battleMgr.GetIconManager().StopTweenAnime( m_unit, false );
				s_battleMgr.Save(true);

				m_unit.ClearHitInfo();

				if ( BattleEntryInfo.regulation.environment == (int)GameServer.eBattleEnvironment.Night )
				{
					s_battleMgr.UpdateVisibleMap( s_battleMgr.ownCorps );
				}

				if ( BattleEntryInfo.regulation.rule == (int)GameServer.eBattleRule.Occupy )
				{
					s_battleMgr.GetUnitManager().SelectionEnableTowers(false);	// 守りの陣の城門防衛の城門選択不可設定
				}
			}
			else
			{
				KickSetAct();
			}
		}

		private void KickSetAct()
		{
			// The loading indicator is shown before dispatch. The request goes to the tutorial,
			// the CPU opponent or the server, in that order of priority, each with
			// m_unit.currentAction.tracks and a Wait act. Only the server call passes a retry mode
			// and a list of result codes.
			LoadingIndicater.Instance.Activate(true);

			RDHTypes.ActData data = new RDHTypes.ActData();
			data.act = (int)GameServer.eAct.Wait;
			if ( TutorialMainManager.Instance != null )
			{
				BattleMainManager.Tutorial_Setact( new GameServer.Callback(BattleSetActCallback), s_battleMgr.playerID, m_unit.deckID, BattleEntryInfo.battleFieldId, m_unit.currentAction.tracks, data, turn );
			}
			else if ( BattleEntryInfo.vsCPU == true )
			{
				s_battleMgr.VSCPU_Setact( new GameServer.Callback(BattleSetActCallback), s_battleMgr.playerID, m_unit.deckID, BattleEntryInfo.battleFieldId, m_unit.currentAction.tracks, data, turn );
			}
			else
			{
				GameServer.Battle.Setact( new GameServer.Callback(BattleSetActCallback),
				                    m_unit.deckID, BattleEntryInfo.battleFieldId, m_unit.currentAction.tracks, data, turn, GameServer.eRetry.DialogRetry, new List<GameServer.eResult>()
				{
					GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED,
					GameServer.eResult.BATTLE_UNIT_MOVE_FAILED,
					GameServer.eResult.BATTLE_SKILL_POINT_SHORTAGE,
					GameServer.eResult.BATTLE_TURN_ENDED
				});
			}
		}
	}
}
