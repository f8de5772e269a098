/*
 * Prepares the screen after a unit has moved, then waits for the camera to center on it. Init
 * hides the status, attack, skill and movable-area UI and shows the full root command list. It
 * also clears the unit's battleSkillParam, hides the icons of towers on the unit's cell and starts
 * a PROC_GridFocusing on that cell. ExecLocal steps the focus each frame until it finishes, and
 * reaching WaitCommand makes isFinished true.
 */
using UnityEngine;

public partial class BattleMainManager : MonoBehaviour
{
	class PROC_WaitAfterMove : ProcessBase
	{
		enum eLocalState
		{
			WaitUnitCentering = 0,
			WaitCommand,
		}

		eLocalState		m_localState;
		ProcessBase m_focusProc;

		public PROC_WaitAfterMove( )
		{
		}

		protected override void Init()
		{
			s_battleMgr.HideUnitSkill();
			s_battleMgr.HideUnitStatus(true);
			s_battleMgr.HideDecideCancelCommand();
			s_battleMgr.HideAttackCommandList();
			s_battleMgr.HideTargetUnitStatus(false);
			s_battleMgr.HideSkillInfoWindow(true);
			s_battleMgr.HideMovableArea(true);
			s_battleMgr.HideMessageHandle();

			s_battleMgr.DispRootCommandList(eCommandType.All);

			if ( s_battleMgr.GetCurrentUnit().battleSkillParam != null )
			{
				s_battleMgr.GetCurrentUnit().battleSkillParam = null;					// 援護モードを解除
			}
            
			// Only towers at the current unit's cell are hidden; other units listed there keep
			// their icons.
			var hitUnitList = s_battleMgr.GetUnitManager().GetUnitList(s_battleMgr.GetCurrentUnit().GetGridPos(), false);
			foreach (var hitUnit in hitUnitList)
			{
				if (hitUnit.UnitType == BattleUnit.eUnitType.Tower)
				{
					s_battleMgr.GetIconManager().SetAlpha(hitUnit, 0);
				}
			}

			BattleMainManager.PlayTween(s_battleMgr.m_bottomButtons, true, TWGRP_D_Buttons);

			s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);

			m_focusProc = new PROC_GridFocusing(s_battleMgr.GetCurrentUnit().GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC);
			m_localState = eLocalState.WaitUnitCentering;
		}

		protected override void ExecLocal()
		{
			switch( m_localState )
			{
			case eLocalState.WaitUnitCentering:
				// Nothing advances while m_focusProc is null.
				if( m_focusProc == null) return;

				if (m_focusProc.isFinished)
				{
					// 移動したユニットが中心に移動完了
					m_localState = eLocalState.WaitCommand;
				}
				else
				{
					// センタリング中
					m_focusProc.Exec();
				}
				break;
			}
		}

		public override bool isFinished
		{
			get{ return ( m_localState == eLocalState.WaitCommand ); }
		}

		public override eState state
		{
			get{ return eState.WaitAfterMove; }
		}
	}
}
