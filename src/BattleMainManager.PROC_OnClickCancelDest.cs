/*
 * Cancels the current unit's tentative move in Init. The unit's cell is captured before
 * CancelMoving so icon offsets are recomputed for both cells. The command and skill windows are
 * hidden, the unit's status is shown, and PROC_OnClickMove is pushed.
 */
using UnityEngine;

public partial class BattleMainManager : MonoBehaviour
{
	class PROC_OnClickCancelDest : ProcessBase
	{

		public PROC_OnClickCancelDest( )
		{
		}
		
		protected override void Init()
		{
			BattleUnit unit = s_battleMgr.GetCurrentUnit();
			Vector2 pos = unit.GetGridPos();
			s_battleMgr.HideAttackRange(true);
			unit.CancelMoving();
			s_battleMgr.SetOffsetBattleIcon_TargetPos( unit, pos, BATTLEICON_OFFSET_X );
			s_battleMgr.SetOffsetBattleIcon_TargetPos( unit, unit.GetGridPos(), BATTLEICON_OFFSET_X );


			s_battleMgr.HideRootCommandList();
			s_battleMgr.HideSkillInfoWindow(true);
			s_battleMgr.DispUnitStatus( unit );

			s_battleMgr.PushProc( new PROC_OnClickMove() );
		}
		
		public override eState state
		{
			get{ return eState.WaitTentativeMove; }
		}
	}
}
