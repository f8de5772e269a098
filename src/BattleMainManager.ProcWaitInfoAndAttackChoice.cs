/*
 * Nested process objects of the battle manager that handle command-menu clicks: sending a move or
 * wait decision to the server and handling the reply, the wait confirmation, unit info and
 * queued-action display, opening the attack list, choosing an attack type and target, and
 * cancelling. Each one derives from ProcessBase and is queued with s_battleMgr.PushProc. Each
 * reports its phase through state and, where overridden, isFinished, polls modal windows in
 * ExecLocal and tidies the UI in Abort. They share data through the static s_battleMgr (current
 * unit and target, selectAttackType, m_NoMoveAttack, turnHistories), and many of them queue a
 * follow-up process. For example, cancelling an attack queues the attack process again, chosen
 * from the stored selectAttackType.
 */
using System;
using UnityEngine;
using static GameServer;
using Debug = UnityEngine.Debug;

public partial class BattleMainManager : MonoBehaviour {

	private partial class PROC_OnClickDecideDest : ProcessBase {
		private enum eLocalState{
			Setup,
			WaitCheckingDest,
			Error,
			FinishedChecking,
		}

		/// <summary>
		/// Handles the server reply to the set-act request. A network error is passed to the
		/// manager and the method returns early without touching m_localState, so isFinished keeps
		/// its previous value. Otherwise the state becomes FinishedChecking before the switch, and
		/// only a failed move sets it back to Error so that ExecLocal goes on to poll the confirm
		/// window.
		/// </summary>
		public void BattleSetActCallback(RDHBase rdBase) {
			LoadingIndicater.Instance.Deactivate();

			// The loading indicator is hidden before this check, so it is cleared on both the
			// error path and the success path.
			if (rdBase.IsErrorHappened()) {
				s_battleMgr.SetError(rdBase.GetNetErrorMsg());
				return;
			}
			GameServer.eResult resultCode;

			RDHBattleSetact result = (RDHBattleSetact)rdBase;
			resultCode = (eResult)result.resultCode;

			string msg = string.Empty;
			string log = msg;

			// Builds a debug-only log of the result code and of each affected player's damage and
			// troop values. The log has no effect on game flow.
			msg = log + "リザルトコード " + result.resultCode + ":" + resultCode.ToDebugString() + "\n";
			if (result.actResult != null){
				foreach (RDHTypes.ActResult r in result.actResult) {
					msg += "対象プレイヤーID:" + r.playerId + "\n";
					msg += "　　ダメージ:" + r.damage + "\n";
					msg += "　　MAX兵力:" + r.hp + "\n";
					msg += "　　残り兵力:" + r.remainHp + "\n";
				}
			}
			Debug.Log(msg);

			m_localState = eLocalState.FinishedChecking;
			switch(resultCode){
			// The battlefield is already closed to new entries, so the battle is ended instead of
			// applying the action.
			case eResult.BATTLE_FIELD_ENTRY_CLOSEED:
				s_battleMgr.FinishBattle();
				break;

			case eResult.SUCCESS:
				// The unit is marked as moved, which is the flag PROC_OnClickInfo reads to stop
				// showing the movable area for this unit.
				m_unit.enteredMove = true;

				s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
				s_battleMgr.PushProc(new PROC_UnselectUnit(false,true));
				s_battleMgr.DispTurnUI();
				s_battleMgr.SetPlayerCommandable(m_unit, false);
				s_battleMgr.GetIconManager().StopTweenAnime(m_unit, false);

				// In PvP the state is saved and the unit's hit flags are cleared. Against the CPU
				// both steps are skipped.
				if (!BattleEntryInfo.vsCPU) {
					s_battleMgr.Save();
					// 攻撃ヒットフラグを消す
					m_unit.ClearHitInfo();
				}

				//	フォグオブウォー有り
				if (BattleEntryInfo.regulation.environment == (int)GameServer.eBattleEnvironment.Night) {
					// マップ情報更新処理
					// 視界情報を渡す
					s_battleMgr.UpdateVisibleMap(s_battleMgr.ownCorps);
				}

				//	進軍無し
				if (BattleEntryInfo.regulation.rule == (int)GameServer.eBattleRule.Occupy) {

					// Under the Occupy rule, towers are made unselectable once the move has been
					// confirmed.
					s_battleMgr.GetUnitManager().SelectionEnableTowers(false);
				}

				break;

			case eResult.BATTLE_UNIT_MOVE_FAILED:

				// Another unit took the destination. Outside the tutorial the player is asked,
				// through a confirm window over the blackboard, whether to fetch the turn info
				// again. Inside the tutorial the process is simply aborted.
				m_localState = eLocalState.Error;

				if(TutorialMainManager.Instance == null){

					CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
					ConfirmWindow.Instance.SetSubTitle(GameMessage.eID.BattleOverlappedPos);
					ConfirmWindow.Instance.SetText(GameMessage.eID.BattleConfirmOverlappedPos);
					ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
					ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
					ConfirmWindow.Instance.Open();
				} else {

					Abort();
				}

				break;

			// A skill-point shortage and any other result code both abort the process, which
			// undoes the move through endProc.
			case eResult.BATTLE_SKILL_POINT_SHORTAGE:

				Abort();

				break;

			default:
				{
					Abort();
				}
				break;
			}
		}

		/// <summary>
		/// Only does work in the Error state. The confirm window is polled on every call, and while
		/// it has no answer the state stays Error, which keeps the process unfinished.
		/// </summary>
		protected override void ExecLocal() {
			switch(m_localState){
			case eLocalState.Error:
				ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
				switch(answer) {
				// Yes: the move is undone, the window and blackboard are closed, and the turn info
				// is requested again with the confirm prompt and the turn-change effect turned off
				// through the two manager flags.
				case ConfirmWindow.eAnswer.eYes:
					endProc();
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();

					m_localState = eLocalState.FinishedChecking;

					s_battleMgr.m_notConfirm = true;
					s_battleMgr.m_noChangeTurnEff = true;
					s_battleMgr.GetTurnInfo();
					break;
				// No: the same cleanup as Yes, but the turn info is not fetched again.
				case ConfirmWindow.eAnswer.eNo:
					endProc();
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();	
					
					m_localState = eLocalState.FinishedChecking;
					break;
				}
				break;
			}
		}

		/// <summary>
		/// Shared cleanup for a cancelled or failed decision. It returns to grid selection and
		/// queues an unselect process. Outside the tutorial it also cancels the unit's pending
		/// move.
		/// </summary>
		private void endProc() {
			s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
			s_battleMgr.PushProc(new PROC_UnselectUnit(true,true));

			s_battleMgr.DispTurnUI();
			s_battleMgr.GetIconManager().StopTweenAnime(m_unit, false);

			if(TutorialMainManager.Instance == null && m_unit != null){

				// The grid position is read before CancelMoving, so the battle-icon offset is
				// reapplied at both the position before the cancel and the position after it.
				Vector2 gridPos = m_unit.GetGridPos();
				m_unit.CancelMoving();

				m_unit.ClearHitInfo();
		        s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, gridPos, BATTLEICON_OFFSET_X);
                s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, m_unit.GetGridPos(), BATTLEICON_OFFSET_X);
			}
		}

		/// <summary>
		/// Runs the base abort and the move cleanup. If the overlap confirm window is still opening
		/// or open, it is force-closed together with the blackboard. Setting FinishedChecking last
		/// makes isFinished true whichever state the process was in.
		/// </summary>
		override public void Abort() {
			base.Abort();
			endProc();
			
			if(m_localState == eLocalState.Error){
				if(ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eInitOpening ||
				   ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpening ||
				   ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen
				   ) {

					ConfirmWindow.Instance.ForceClose();
					CommonBlackBoardController.Instance.Hide();
				}
			}

			m_localState = eLocalState.FinishedChecking;
		}

		override public eState state
		{
			get{
				return eState.Main;
			}
		}

		/// <summary>
		/// True only in FinishedChecking. Setup, WaitCheckingDest and Error all keep the process
		/// alive.
		/// </summary>
		override public bool isFinished
		{
			get{
				return m_localState == eLocalState.FinishedChecking;
			}
		}
	}


	/// <summary>
	/// Handles the Wait command, optionally after asking the player to confirm. Both the confirmed
	/// path and the direct path queue PROC_OnClickDecideDest(false) to send the decision.
	/// </summary>
	private class PROC_OnClickWait : ProcessBase {
		private enum eLocalState{
			Confirm,
			WaitCheckingDest,
			FinishedChecking,
		}
		private eLocalState m_localState;

		public PROC_OnClickWait() {
		}
		/// <summary>
		/// The confirm window is skipped when the player has opted out of it (waitNotConfirm) or
		/// when the battle is against the CPU. In that case the decision is queued at once and the
		/// process finishes during Init.
		/// </summary>
		protected override void Init() {
			s_battleMgr.HideSkillInfoWindow(true);
			// 出発前の待機確定の確認
			if(!UserDataManager.Instance.GetPlayerDataManager().waitNotConfirm && !BattleEntryInfo.vsCPU){

				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				WaitConfirmWindow.Instance.SetSubTitle(GameMessage.eID.BattleConfirmWait01);
				WaitConfirmWindow.Instance.SetText(GameMessage.eID.BattleConfirmWait02);
				WaitConfirmWindow.Instance.SetYesButtonText(WaitConfirmWindow.eButtonText.eYes);
				WaitConfirmWindow.Instance.SetNoButtonText(WaitConfirmWindow.eButtonText.eNo);
				WaitConfirmWindow.Instance.Open();
				s_battleMgr.m_rootCommandList.SetActive(false);
				m_localState = eLocalState.Confirm;
			} else {

				// This direct path matches the Yes branch of ExecLocal: queue the decision, hide
				// the unit UI, switch to Object selection and finish.
				s_battleMgr.PushProc(new PROC_OnClickDecideDest(false));

				UnselectUnit();

				s_battleMgr.ChangeSelectionMode(eSelectionMode.Object);
				m_localState = eLocalState.FinishedChecking;
			}

			//チュートリアル
			if(TutorialMainManager.Instance != null){
				// The tutorial is advanced in both branches, whether or not the confirm window was
				// shown.
				TutorialMainManager.Instance.gotoNextState();
			}
		}

		/// <summary>
		/// Polls the wait confirm window while in Confirm. With no answer yet, the state stays
		/// Confirm and the process stays unfinished.
		/// </summary>
		protected override void ExecLocal() {
			switch(m_localState){
			case eLocalState.Confirm:
				WaitConfirmWindow.eAnswer answer = WaitConfirmWindow.Instance.GetAnswer();
				switch(answer) {
				case WaitConfirmWindow.eAnswer.eYes:
					WaitConfirmWindow.Instance.Close();

					// The "don't ask again" checkbox is saved on both Yes and No, so either answer
					// can turn off future prompts.
					if(WaitConfirmWindow.Instance.IsChecked()){
						UserDataManager.Instance.GetPlayerDataManager().waitNotConfirm = true;
					}

					CommonBlackBoardController.Instance.Hide();

					s_battleMgr.PushProc(new PROC_OnClickDecideDest(false));
					UnselectUnit();
					

					s_battleMgr.ChangeSelectionMode(eSelectionMode.Object);
					m_localState = eLocalState.FinishedChecking;
					break;
				// No: the wait is not sent. PROC_WaitAfterMove is queued and the root command
				// list, hidden in Init, is shown again.
				case WaitConfirmWindow.eAnswer.eNo:
					WaitConfirmWindow.Instance.Close();

					if(WaitConfirmWindow.Instance.IsChecked()){
						UserDataManager.Instance.GetPlayerDataManager().waitNotConfirm = true;
					}

					CommonBlackBoardController.Instance.Hide();	

					s_battleMgr.PushProc(new PROC_WaitAfterMove());

					m_localState = eLocalState.FinishedChecking;

					s_battleMgr.m_rootCommandList.SetActive(true);
					break;
				}
				break;
			}
		}

		private void UnselectUnit(){
			s_battleMgr.HideMovableArea(true);
			s_battleMgr.HideUnitStatus();
			s_battleMgr.HideRootCommandList();
			
			s_battleMgr.HideUnitStatus();
		}

		override public bool isFinished
		{
			get
			{
				return m_localState == eLocalState.FinishedChecking;
			}
		}
		override public eState state 
		{
			get{
				return eState.WaitMoveDecision;
			}
		}

		/// <summary>
		/// Hides the blackboard and closes the wait window immediately, whether or not either was
		/// shown.
		/// </summary>
		override public void Abort() {
			base.Abort();
			CommonBlackBoardController.Instance.Hide();
			WaitConfirmWindow.Instance.CloseImmediate();
		}
	}

	/// <summary>
	/// Shows a unit's status. For an unmoved unit it also draws the movable area, and for one of
	/// the player's units that has already moved it displays the action queued for this turn.
	/// </summary>
	private class PROC_OnClickInfo : ProcessBase {
		/// <summary>
		/// Runs at construction, before Init: stores whether the info was opened from the command
		/// list and shows the status panel.
		/// </summary>
		public PROC_OnClickInfo(bool callByCommand){
			s_battleMgr.waitState = callByCommand;
			s_battleMgr.DispUnitStatus();
		}
		/// <summary>
		/// The range and the queued action are only shown for a selected unit whose icon alpha is
		/// exactly 1.0 and which is not a FoodStorehouse or Strategist.
		/// </summary>
		protected override void Init() {
			s_battleMgr.HideRootCommandList();
			s_battleMgr.HideSkillInfoWindow(true);

			// 移動済み味方に対してステータスを表示する場合は、移動可能範囲は表示しない(0827)
			if(s_battleMgr.m_battleUnit != null &&
				s_battleMgr.GetIconManager().Get(s_battleMgr.m_battleUnit.userID,s_battleMgr.m_battleUnit.deckID).alpha == 1.0f && //透明は表示にしない 
			   s_battleMgr.m_battleUnit.UnitType != BattleUnit.eUnitType.FoodStorehouse &&
			   s_battleMgr.m_battleUnit.UnitType != BattleUnit.eUnitType.Strategist){
			
				if(!s_battleMgr.m_battleUnit.enteredMove &&
				   !s_battleMgr.m_battleUnit.enteredAction){

					// bUseTarget is true only at night for an enemy-corps unit, and is passed to
					// DispMovableArea.
					bool bUseTarget = false;
					if(BattleEntryInfo.regulation.environment == (int)GameServer.eBattleEnvironment.Night
						&& s_battleMgr.m_battleUnit.corps == BattleMainManager.Instance.enemyCorps){
						bUseTarget = true;
					}

					s_battleMgr.DispMovableArea(false, bUseTarget);
				} else if(s_battleMgr.m_battleUnit.corps == s_battleMgr.ownCorps) {
					// 移動済み
					// 敵にはサーバーへ攻撃予定情報を問い合わせないように
					if(BattleEntryInfo.vsCPU){
						// Against the CPU no server request is made. The callback is called with
						// null and reads only the locally stored turn history.
						CallbackGetTurnInfo(null);
					} else {
						GameServer.Battle.Getturninfo(CallbackGetTurnInfo, BattleEntryInfo.battleFieldId, eRetry.DialogRetryAll);
						LoadingIndicater.Instance.Activate();
					}
				}
			}
		}

		/// <summary>
		/// Records the server's turn history if one was returned, then looks up this unit's action
		/// for the current turn and shows it as a message over the icon. If the unit was deselected
		/// while the request was pending, nothing happens. If the message is already shown, the
		/// process aborts, and Abort clears the message, so a second request hides it.
		/// </summary>
		private void CallbackGetTurnInfo(RDHBase rdBase){
			LoadingIndicater.Instance.Deactivate();
			
			if(s_battleMgr.m_battleUnit == null){
				return;
			}
			BattleUnitIcon icon = s_battleMgr.GetIconManager().Get(s_battleMgr.m_battleUnit.userID,s_battleMgr.m_battleUnit.deckID);
			if(icon.IsActMessageDisp()) {
				Abort();
				return;
			}

			if(rdBase != null){

				//エラー発生
				if (rdBase.IsErrorHappened()) {
					s_battleMgr.SetError(rdBase.GetNetErrorMsg());
					return;
				}
				//サーバーの情報を取得
				RDHBattleGetturninfo result = (RDHBattleGetturninfo)rdBase;
				
				// turnHistories is indexed by the turn number from the server. A missing entry is
				// created first, and its fields are overwritten only when the reply carries a
				// history.
				int turn = result.turn;
				if(s_battleMgr.turnHistories[turn] == null){
					s_battleMgr.turnHistories[turn] = new BattleEntryInfo.TurnHistory();
				}
				if (result.history != null){					
					s_battleMgr.turnHistories[turn].actions = result.history;
					s_battleMgr.turnHistories[turn].east_hp = result.east_hp;
					s_battleMgr.turnHistories[turn].west_hp = result.west_hp;
					s_battleMgr.turnHistories[turn].initial_towers = result.initial_towers;
					s_battleMgr.turnHistories[turn].initial_units = result.initial_units;
				}
			}
			// Runs on both the server path and the null (CPU) path. If no action is recorded for
			// this unit in this turn, nothing is shown.
			RDHTypes.ActData data = s_battleMgr.GetTurnAct(s_battleMgr.m_battleUnit.userID,s_battleMgr.m_battleUnit.deckID,s_battleMgr.turnCount);
			if(data != null){

				Color color = Color.yellow;
				string message = string.Empty;
				switch(data.act)
				{

				case (int)GameServer.eAct.Wait:
					message = " 待機 ";
					// The channels are divided by 255, so this color is (1, 0.592, 0). Wait and
					// Attack share it, and Skill uses plain yellow. An act value not listed leaves
					// an empty message in yellow.
					color = new Color(255.0f/255.0f, 151.0f/255.0f, 0.0f);
					break;
					
				case (int)GameServer.eAct.Attack:
					message = " 攻撃 ";
					color = new Color(255.0f/255.0f, 151.0f/255.0f, 0.0f);
					break;
					
				case (int)GameServer.eAct.Skill:
					message = "スキル発動";
					color = Color.yellow;
					
					// A skill action also stores its target cell (data.x, data.y) on the unit.
					s_battleMgr.m_battleUnit.skillTargetPos = new Vector2(data.x, data.y);
					
					break;
				}

				icon.SetActMessage(message, color);
				icon.m_MessageWindow.color = Color.white; //アクション確定は赤すぎた

				// Centers the camera on the unit whose action is being shown.
				s_battleMgr.PushProc(new PROC_GridFocusing(s_battleMgr.m_battleUnit.GetGridPos(), 0.5f, 0.1f, UNIT_CENTERING_SEC));
			}
		}

		override public eState state 
		{
			get{
				return eState.WaitInfo;
			}
		}

		/// <summary>
		/// Removes the action message from the unit and resets its icon. Both steps read
		/// s_battleMgr.m_battleUnit.
		/// </summary>
		override public void Abort() {
			base.Abort();

			s_battleMgr.m_battleUnit.UnDispActMessage();
			
			BattleUnitIcon icon = s_battleMgr.GetIconManager().Get(s_battleMgr.m_battleUnit.userID,s_battleMgr.m_battleUnit.deckID);
			icon.ResetMessage();
		}
}

	/// <summary>
	/// Shows the detail window for the current unit over the blackboard. It does not override
	/// isFinished, so when it ends is decided by ProcessBase.
	/// </summary>
	private class PROC_OnClickUnitInfo : ProcessBase {
		public PROC_OnClickUnitInfo() {
		}
		protected override void Init() {			
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
			s_battleMgr.HideSkillInfoWindow(true);
			s_battleMgr.HideRootCommandList();

			s_battleMgr.DispUnitDetailWindow(s_battleMgr.GetCurrentUnit(), false);
		}

		override public eState state 
		{
			get{
				return eState.WaitUnitInfo;
			}
		}
	}

	/// <summary>
	/// Opens the attack command list: hides the root commands and the attack range, then switches
	/// to grid selection.
	/// </summary>
	private class PROC_OnClickAttackList : ProcessBase {
		public PROC_OnClickAttackList() {
		}
		protected override void Init() {
			s_battleMgr.HideRootCommandList();
			s_battleMgr.HideAttackRange(true);
			s_battleMgr.DispAttackCommandList();
			s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
		}

		override public eState state 
		{
			get{
				return eState.WaitAttackSelection;
			}
		}
	}

	/// <summary>
	/// Backs out of the attack list to the full root command list and plays the bottom-button tween
	/// again.
	/// </summary>
	private class PROC_OnClickCancelSelectionOfAttack : ProcessBase {
		public PROC_OnClickCancelSelectionOfAttack() {
		}
		protected override void Init() {

			s_battleMgr.HideAttackCommandList();
			s_battleMgr.DispRootCommandList(eCommandType.All);
			PlayTween(s_battleMgr.m_bottomButtons,true,TWGRP_D_Buttons);
			s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
		}

		override public eState state 
		{
			get{
				return eState.WaitCommand;
			}
		}
	}

	/// <summary>
	/// 攻撃コマンド選択
	/// </summary>
	private class PROC_OnClickAttackBase : ProcessBase {
		/// <summary>
		/// Set by each subclass constructor before Init runs. When true, Init redraws the attack
		/// range for the newly chosen attack type.
		/// </summary>
		protected bool m_updateAttackRange;
		public PROC_OnClickAttackBase(){
		}
		/// <summary>
		/// Shared Init for every attack type. It closes both command lists and the skill info
		/// window, and clears any skill-attack data left on the current unit. It then optionally
		/// redraws the range and switches to selecting units inside the attack range.
		/// </summary>
		protected override void Init() {
			s_battleMgr.HideRootCommandList();
			s_battleMgr.HideAttackCommandList();

			s_battleMgr.HideSkillInfoWindow(true);
			//スキル攻撃情報の初期化
			if(s_battleMgr.GetCurrentUnit().battleSkillParam != null){
				s_battleMgr.GetCurrentUnit().battleSkillParam = null;
			}
			// 遠隔攻撃用
			if(m_updateAttackRange){
				// The avoidance check is on only for close-range attacks. PROC_SelectTargetUnit
				// computes the same flag, so range display and target validation agree.
				bool isAvoidanceCheck = s_battleMgr.selectAttackType == eAttackType.CloseRangeAttack ? true: false;
				s_battleMgr.DispAttackRange(isAvoidanceCheck);
			}

			s_battleMgr.ChangeSelectionMode(eSelectionMode.UnitOnAttackRange);

			//チュートリアル
			if(TutorialMainManager.Instance != null){
				TutorialMainManager.Instance.gotoNextState();
			}
		}

		override public eState state 
		{
			get{
				return eState.WaitAttackTargetSelection;
			}
		}
	}

	private class PROC_OnClickCloseRangeAttack : PROC_OnClickAttackBase {
		/// <summary>
		/// The shared selectAttackType is written as soon as the object is constructed, before it
		/// is pushed. PROC_OnClickCancelAttack later reads this value.
		/// </summary>
		public PROC_OnClickCloseRangeAttack(bool updateAttackRange) {
			s_battleMgr.selectAttackType = eAttackType.CloseRangeAttack;
			m_updateAttackRange = updateAttackRange;
		}
	}

	private class PROC_OnClickRushAttack : PROC_OnClickAttackBase {
		public PROC_OnClickRushAttack(bool updateAttackRange) {
			s_battleMgr.selectAttackType = eAttackType.RushAttack;
			m_updateAttackRange = updateAttackRange;
		}
	}

	private class PROC_OnClickShootBowAttack : PROC_OnClickAttackBase {
		public PROC_OnClickShootBowAttack(bool updateAttackRange) {
			s_battleMgr.selectAttackType = eAttackType.ShootBowAttack;
			m_updateAttackRange = updateAttackRange;
		}
	}

	private class PROC_OnClickShootGunAttack : PROC_OnClickAttackBase {
		public PROC_OnClickShootGunAttack(bool updateAttackRange) {
			s_battleMgr.selectAttackType = eAttackType.ShootGunAttack;
			m_updateAttackRange = updateAttackRange;
		}
	}

	private class PROC_OnClickNinjaAttack : PROC_OnClickAttackBase {
		public PROC_OnClickNinjaAttack(bool updateAttackRange) {
			s_battleMgr.selectAttackType = eAttackType.NinjaAttack;
			m_updateAttackRange = updateAttackRange;
		}
	}

	private class PROC_OnClickGunHorseAttack : PROC_OnClickAttackBase {
		public PROC_OnClickGunHorseAttack(bool updateAttackRange) {
			s_battleMgr.selectAttackType = eAttackType.GunCavalryAttack;
			m_updateAttackRange = updateAttackRange;
		}
	}


	/// <summary>
	/// Cancels a chosen attack target. The UI returns either to unit selection or to choosing a
	/// target for the same attack type.
	/// </summary>
	private class PROC_OnClickCancelAttack : ProcessBase {
		public PROC_OnClickCancelAttack() {
		}
		protected override void Init() {
			s_battleMgr.HideDecideCancelCommand();
			s_battleMgr.HideUnitStatus(s_battleMgr.GetCurrentUnit());
			s_battleMgr.HideTargetUnitStatus();
			s_battleMgr.HideBattleAnimeIcon();

			// The 3-way DL mark, hidden by PROC_SelectTargetUnit, is shown again only when
			// hiddenUIMode is below ThreeWayDL.
			if(s_battleMgr.hiddenUIMode < ehiddenUIType.ThreeWayDL){
				PlayTween(s_battleMgr.m_3wayDLMark.gameObject,true,TWGRP_3wayDLMark);
			}

			if(s_battleMgr.m_NoMoveAttack){
				s_battleMgr.HideAttackRange(true);
				// 移動せずに攻撃に入った場合、攻撃確定をやめると、移動不可になる
				s_battleMgr.PushProc(new PROC_SelectUnit(s_battleMgr.GetCurrentUnit(),true,true));
			} else {
				// The current target is shown as a candidate again, and the attack process
				// matching selectAttackType is queued with updateAttackRange true so the range is
				// redrawn. An attack type not listed queues nothing.
				s_battleMgr.GetCurrentTargetUnit().CallUpMembers();
				s_battleMgr.GetCurrentTargetUnit().SetTargetDisp(true);
				s_battleMgr.GetIconManager().SetTargetDisp(s_battleMgr.GetCurrentTargetUnit(), true);

				switch(s_battleMgr.selectAttackType)
				{
				case eAttackType.CloseRangeAttack:
					s_battleMgr.PushProc(new PROC_OnClickCloseRangeAttack(true));
					break;
				case eAttackType.RushAttack:
					s_battleMgr.PushProc(new PROC_OnClickRushAttack(true));
					break;
				case eAttackType.ShootBowAttack:
					s_battleMgr.PushProc(new PROC_OnClickShootBowAttack(true));
					break;
				case eAttackType.ShootGunAttack:
					s_battleMgr.PushProc(new PROC_OnClickShootGunAttack(true));
					break;
				case eAttackType.NinjaAttack:
					s_battleMgr.PushProc(new PROC_OnClickNinjaAttack(true));
					break;
					
				case eAttackType.GunCavalryAttack:
					s_battleMgr.PushProc(new PROC_OnClickGunHorseAttack(true));
					break;
				}
			}
			// The target and m_NoMoveAttack are cleared only after the branch above has used them,
			// so this has to stay at the end.
			s_battleMgr.SetCurrentTargetUnit(null);
			s_battleMgr.m_NoMoveAttack = false;
		}

		override public eState state 
		{
			get{
				return eState.WaitCommand;
			}
		}
	}

	private partial class PROC_SelectTargetUnit : ProcessBase {
		private enum eLocalState{
			Setup,
			WaitUnitCentering,
			WaitCommand,
		}
		private eLocalState m_localState;
		private BattleUnit m_unit;
		private BattleUnit m_target;
		private ProcessBase m_focusProc;
		private bool m_attackEnable = false;


		/// <summary>
		/// unit is the attacker and target is the unit the player picked. Both are used in Init.
		/// </summary>
		public PROC_SelectTargetUnit(BattleUnit unit, BattleUnit target) {
			m_unit = unit;
			m_target = target;
		}
		/// <summary>
		/// If the pick is not a valid attack target, Init goes straight to WaitCommand and nothing
		/// changes. Otherwise it moves the target markers from the previous target to the new one,
		/// shows both status panels, turns the attacker toward the target and starts centering the
		/// camera on the target.
		/// </summary>
		protected override void Init() {
			bool isAvoidanceCheck = s_battleMgr.selectAttackType == eAttackType.CloseRangeAttack ? true: false;
			// 対象のグリッドをフォーカスするのは、対象が攻撃範囲内にいる場合に限った。
			if(s_battleMgr.CheckAttackTarget(m_unit, m_target, isAvoidanceCheck)){

				s_battleMgr.HideRootCommandList();
				s_battleMgr.ChangeSelectionMode(eSelectionMode.UnitOnAttackRange);
				
				BattleUnit prevUnit = s_battleMgr.GetCurrentTargetUnit();
				if(prevUnit != null)
				{
					prevUnit.SetTargetDisp(false);
					s_battleMgr.GetIconManager().SetTargetDisp(prevUnit, false);
					s_battleMgr.GetIconManager().SetDamageGageDisp(prevUnit, false);
				}
				
				m_target.SetTargetDisp(true,true);
				s_battleMgr.GetIconManager().SetTargetDisp(m_target, true, true);
				s_battleMgr.GetIconManager().SetAlpha(m_target,1.0f);
				
				s_battleMgr.SetCurrentTargetUnit(m_target);
				// Passes the new target and an alpha of 0.0 to SetDispWithoutTarget.
				s_battleMgr.SetDispWithoutTarget(m_target, 0.0f);
				
				s_battleMgr.DispUnitStatus(m_unit, false);
				s_battleMgr.DispTargetUnitStatus(m_target, true);
				s_battleMgr.DispBattleAnimeIcon();

				PlayTween(s_battleMgr.m_3wayDLMark.gameObject,false,TWGRP_3wayDLMark);

				// The direction is taken in background coordinates as target minus attacker, so
				// the attacker faces the target.
				Vector2 dir = s_battleMgr.m_GridManager.GridPosToBGPos(m_target.GetGridPos()) - s_battleMgr.m_GridManager.GridPosToBGPos(m_unit.GetGridPos());
				m_unit.SetDirection(GridManager.GetDirection(dir));

				s_battleMgr.GetCurrentTargetUnit().PlaySelectSe();
				
				// The focusing process is kept locally and not queued. ExecLocal drives it by
				// calling its Exec directly.
				m_focusProc = new PROC_GridFocusing(s_battleMgr.GetCurrentTargetUnit().GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC);
				m_localState = eLocalState.WaitUnitCentering;
				m_attackEnable =true ;
				
			} else{
				m_localState = eLocalState.WaitCommand;
				m_attackEnable =false ;
			}
		}

		/// <summary>
		/// Advances the camera focus on each call. When it finishes, the decide/cancel commands and
		/// the bottom buttons are shown and the state moves to WaitCommand, which ends the process.
		/// </summary>
		protected override void ExecLocal() {
			switch(m_localState){
			case eLocalState.WaitUnitCentering:
				if(m_focusProc == null){
					break;
				}
				if(m_focusProc.isFinished){
				    s_battleMgr.DispDecideCancelCommand(true, true, TWGRP_DecideCancelCommandList_UP);
					PlayTween(s_battleMgr.m_bottomButtons,true,TWGRP_D_Buttons);
					m_localState = eLocalState.WaitCommand;
				} else {
					m_focusProc.Exec();
				}
				break;
			}
		}

		/// <summary>
		/// True once WaitCommand is reached, either right away for an invalid target or after the
		/// camera has finished centering.
		/// </summary>
		override public bool isFinished
		{
			get{
				return m_localState == eLocalState.WaitCommand;
			}
		}
	}
}
