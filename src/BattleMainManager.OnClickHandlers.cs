/*
 * Turns battle UI button clicks and map taps into procedure objects queued with PushProc, and
 * picks what to queue from m_state, m_mode and replayMode. Most command handlers first require the
 * command panel to be fully shown, then queue a fixed trio: a PROC_StateChange to the next state,
 * a PROC_GridFocusing on the acting unit's grid position, and the procedure that performs the
 * action. While a skill detail or skill decision is open, most commands queue a PROC_WaitAfterMove
 * instead of their own action. Map taps go through OnClickUnit, which first treats enemies that
 * are hidden from ownCorps as no unit, then dispatches by state.
 */
using UnityEngine;
using System.Security.Cryptography;
public partial class BattleMainManager : MonoBehaviour
{
	/// <summary>
	/// Walks every cell row by row and restyles the map object there from the influence data:
	/// ePlain2 shows an attack area, eAreaWhite a move area, and eNone the normal look. Other IDs
	/// and cells with no object are left as they are.
	/// </summary>
	void OnClickChatButton() {
		for(int z = 0 ; z < BattleMapData.instance.mapHeight ; ++z) {
			for(int x = 0 ; x < BattleMapData.instance.mapWidth ; ++x) {
				BattleObject bo = m_MapChipManager.Get(x, z);
				if(bo) {
					BattleMapObject.eID eID = (BattleMapObject.eID)BattleMapData.instance.getInfluenceData(x, z);
					switch(eID) {
					case BattleMapObject.eID.ePlain2: bo.SetAttackArea(1,1,true,false,false); break;
					case BattleMapObject.eID.eAreaWhite: bo.SetMoveArea(true,false,false); break;
					case BattleMapObject.eID.eNone: bo.SetAreaNormal(false); break;
					}
				}
			}
		}
	}

	#region OnClick
	//↓---------------- Button:OnClick Function ----------------

	void OnClickSkill() {
		// The alpha must be exactly 1.0, so presses while the command panel is fading in or out
		// are ignored.
		if(m_rootCommandList.GetComponent<UIPanel>().alpha != 1.0f) return;
		if(!isEndProc) return;
		// When the skill window is already shown, a second press works as a cancel back to the
		// after-move state instead of reopening the selection.
		if(!m_SkillInfoWindow.disp) {
			onClickSelectSkill_00();
		} else {
			// 戦術選択チュートリアル中は特技キャンセルを有効にしない
			if(!TutorialMainManager.Instance)
				PushProc(new PROC_WaitAfterMove());
		}
	}
	
	void OnClickMove() {
		// Unlike the other commands, this queues the move procedure with no alpha or state check.
		PushProc(new PROC_OnClickMove());
	}

	void OnClickInfo() {
		if(m_rootCommandList.GetComponent<UIPanel>().alpha != 1.0f) return;
		// A repeated press while unit info is already showing is ignored.
		if(m_state == eState.WaitUnitInfo) return;

		if(m_state == eState.WaitSkillDetail) {
			PushProc(new PROC_WaitAfterMove());
		}
		else if(m_state == eState.WaitSkillDecision) {
			// In skill decision the press only returns to after-move when IsExistMapChipOverride
			// holds; otherwise it does nothing.
			if(IsExistMapChipOverride())
				PushProc(new PROC_WaitAfterMove());
		}
		else {
			waitState = true;

			// The command barrier is raised only during a normal replay, before the state switches
			// to WaitUnitInfo.
			if(replayMode == eReplayMode.Normal)
				EnableCommandBarrier();
			// The state change is queued first, so later presses see WaitUnitInfo and are rejected
			// by the check above.
			PushProc(new PROC_StateChange(eState.WaitUnitInfo));
			PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
			PushProc(new PROC_OnClickUnitInfo());
		}
	}
	
	void OnClickAttackList() {
		if(m_rootCommandList.GetComponent<UIPanel>().alpha != 1.0f) return;
		// Only these four states accept the attack command; any other state ignores the press.
		if(m_state != eState.WaitAfterMove && m_state != eState.WaitMoveDecision && 
			m_state != eState.WaitSkillDetail && m_state != eState.WaitSkillDecision) return;

		if(m_state == eState.WaitSkillDetail) {
			PushProc(new PROC_WaitAfterMove());
		}
		else if(m_state == eState.WaitSkillDecision) {
			if(IsExistMapChipOverride())
				PushProc(new PROC_WaitAfterMove());
		}
		else {
			if(m_battleUnit != null){
				// When attacks are disabled, the command list is hidden, a one-message
				// confirmation is queued, and control then returns to the after-move state.
				if( m_battleUnit.GetStatusChange().disable_attack == 1 ){
					//攻撃禁止
					HideRootCommandList();
					PushProc(new PROC_ConfirmOneMessage( "攻撃が禁止されています。" ) );
					PushProc(new PROC_WaitAfterMove());
				}else{
					//通常攻撃
					PushProc(new PROC_StateChange(eState.WaitAttackTargetSelection));
					PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
					
					// The job type picks the attack procedure. Job types not listed here leave
					// only the state change and the focusing queued.
					switch(m_battleUnit.jobType) {
					case CardParam.eJobType.eArcher:	OnClickShootBowAttack();	break;
					case CardParam.eJobType.eLancer:	OnClickCloseRangeAttack();	break;
					case CardParam.eJobType.eCavalry:	OnClickRushAttack();		break;
					case CardParam.eJobType.eArtillery:	OnClickShootGunAttack();	break;
					case CardParam.eJobType.eNinja:		OnClickNinjaAttack();		break;
					case CardParam.eJobType.eGunCavalry:OnClickGunHorseAttack();	break;
					}
				}
			}
		}
	}
	
	void OnClickAttackCancel() {
		PushProc(new PROC_OnClickCancelSelectionOfAttack());
	}
	
	/// <summary>
	/// Each per-job helper below queues its own attack procedure with the flag true;
	/// OnClickAttackList picks among them.
	/// </summary>
	void OnClickCloseRangeAttack() {
		PushProc(new PROC_OnClickCloseRangeAttack(true));
	}

	void OnClickRushAttack() {
		PushProc(new PROC_OnClickRushAttack(true));
	}

	void OnClickShootBowAttack() {
		PushProc(new PROC_OnClickShootBowAttack(true));
	}

	void OnClickShootGunAttack() {
		PushProc(new PROC_OnClickShootGunAttack(true));
	}
	
	void OnClickNinjaAttack() {
		PushProc(new PROC_OnClickNinjaAttack(true));
	}
	
	void OnClickGunHorseAttack() {
		PushProc(new PROC_OnClickGunHorseAttack(true));
	}
		
	/// <summary>
	/// The confirm button dispatches on the decision state being confirmed; in any other state the
	/// press is ignored.
	/// </summary>
	void OnClickDecide() {
		switch(m_state) {
		case eState.WaitSkillDecision:
			// The skill comes from the card record of the unit's own unitID. If there is no
			// record, nothing is queued.
			CardParam.eID cardId = (CardParam.eID)m_battleUnit.unitID;
			CardParam.Element element = CardParam.Get(cardId);
			if(element != null) {
				if(IsExistMapChipOverride()) {
					PushProc(new PROC_StateChange(eState.WaitSkill));
					PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
					PushProc(new PROC_OnClickSkillDecision(element.m_BattleSkill1 , cardId));
				}
			}
			break;

		case eState.WaitAttackDecision:
			//攻撃
			PushProc(new PROC_StateChange(eState.WaitAttack));
			PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
			// The target is whatever m_targetObject holds when the press arrives.
			PushProc(new PROC_OnClickDecideAttack(m_battleUnit, m_targetObject));
			break;
		case eState.WaitBuildDecision:
			PushProc(new PROC_StateChange(eState.WaitBuild));
			PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
			PushProc(new PROC_OnClickDecideBuild(m_battleUnit));
			break;
		}
	}
	
	void OnClickCancel() {
		// This checks the decide/cancel panel's alpha rather than the root command list, because
		// this button lives on that panel.
		if(m_DecideCancelCommandList.GetComponent<UIPanel>().alpha != 1.0f) return;
		switch(m_state) {
		case eState.WaitSkillDecision:
			if(IsExistMapChipOverride()) {
				// With the skill info window shown, cancel leaves for after-move. Otherwise it
				// steps back to WaitSkillSelect so a different range can be picked.
				if(m_SkillInfoWindow.disp) {
					PushProc(new PROC_WaitAfterMove());
				} else {
					PushProc(new PROC_StateChange(eState.WaitSkillSelect));
					PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
					PushProc(new PROC_OnClickCancelSkill());
				}
			}
			break;
		case eState.WaitAttackDecision:
			//攻撃
			PushProc(new PROC_StateChange(eState.WaitCommand));
			PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
			PushProc(new PROC_OnClickCancelAttack());
			break;
		case eState.WaitBuildDecision:
			PushProc(new PROC_StateChange(eState.WaitCommand));
			PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
			PushProc(new PROC_OnClickCancelBuild());
			break;
		}
	}
	
	/// <summary>
	/// Undoes a tentative move. The skill states are handled first, the same way as in the other
	/// root commands.
	/// </summary>
	void OnClickCancelR() {
		if(m_rootCommandList.GetComponent<UIPanel>().alpha != 1.0f) return;
		if(m_state == eState.WaitSkillDetail) {
			PushProc(new PROC_WaitAfterMove());
			return;
		}
		else if(m_state == eState.WaitSkillDecision) {
			if(IsExistMapChipOverride())
				PushProc(new PROC_WaitAfterMove());
			return;
		}

		switch(m_state) {
		case eState.WaitMoveDecision:
		case eState.WaitAfterMove:
			PushProc(new PROC_StateChange(eState.WaitTentativeMove));
			// The camera focuses on the grid position from before the move, and the state goes
			// back to WaitTentativeMove so a new destination can be chosen.
			PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPosBeforeMove(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
			PushProc(new PROC_OnClickCancelDest());
			break;
		}
	}

	void OnClickBuild() {
		if(m_rootCommandList.GetComponent<UIPanel>().alpha != 1.0f) return;
		if(m_state == eState.WaitSkillDetail) {
			PushProc(new PROC_WaitAfterMove());
			return;
		}
		else if(m_state == eState.WaitSkillDecision) {
			if(IsExistMapChipOverride())
				PushProc(new PROC_WaitAfterMove());
			return;
		}

		// A repeated press while already in WaitBuildDecision is ignored.
		if(m_state != eState.WaitBuildDecision) {
			//配置
			PushProc(new PROC_StateChange(eState.WaitBuildDecision));
			PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
			PushProc(new PROC_OnClickBuild());
		}
	}
	
	void OnClickWait() {
		if(m_rootCommandList.GetComponent<UIPanel>().alpha != 1.0f) return;
		if(m_state == eState.WaitSkillDetail) {
			PushProc(new PROC_WaitAfterMove());
			return;
		}
		else if(m_state == eState.WaitSkillDecision) {
			if(IsExistMapChipOverride())
				PushProc(new PROC_WaitAfterMove());
			return;
		}

		// Move confirmation needs a selected unit and isEndProc, and is skipped when already in
		// WaitMoveDecision.
		if(m_state != eState.WaitMoveDecision && m_battleUnit != null && isEndProc ) {
			//移動確定
			PushProc(new PROC_StateChange(eState.WaitMoveDecision));
			PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
			PushProc(new PROC_OnClickWait());
		}
	}
	
	/// <summary>
	/// Handles the leading unit's own skill, looked up from its unitID and resolved to a skill
	/// element by m_BattleSkill1 and the unit's intelligence.
	/// </summary>
	void onClickSelectSkill_00() {
		if(m_battleUnit == null) return;
		CardParam.eID		ulParamID		= (CardParam.eID)m_battleUnit.unitID;
		CardParam.Element	pParam			= CardParam.Get(ulParamID);
		BattleSkillParam.Element pBSElement	= BattleSkillParam.GetByIntelligence(pParam.m_BattleSkill1,m_battleUnit.intelligence);
		// A skill ID of 0 or less means the card has no skill, which leads to the final else
		// branch.
		if(pParam.m_BattleSkill1 > 0){
			//特技のレコードあり.
			if( m_battleUnit.param.m_skillpoint >= pBSElement.m_SkillPoint ){
				//必殺の技が使用できる
				if( m_state != eState.WaitSkillSelect && m_state != eState.WaitSkillDecision ) {
					// A skill with a scout area is refused when the regulation environment is not
					// 1, unless at least one of the three counts for status change, tolerance
					// change or cancel change is nonzero.
					if( pBSElement.m_ScoutArea != 0 && BattleEntryInfo.regulation.environment != 1 && BattleSkillParam.GetCnt_StatusChange(pBSElement, false, 8192, null) == 0
						 && BattleSkillParam.GetCnt_ChangeToleranceSkill( pBSElement ) == 0 && BattleSkillParam.GetCnt_ChangeCancelSkill( pBSElement ) == 0) {
						string message = GameMessage.Get( GameMessage.eID.ScoutAreaSkillCannotUse );
						PushProc(new PROC_ConfirmOneMessage( message ));
						PushProc(new PROC_WaitAfterMove());
					}else{
						if(m_battleUnit.skillRange > 0) {	//自分を狙うもの以外は範囲の設定が必要
							PushProc(new PROC_StateChange(eState.WaitSkillSelect));
						}else{								//自分用のものは範囲の設定をせずに決定に持っていく
							PushProc(new PROC_StateChange(eState.WaitSkillDecision));
						}
						PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
						PushProc(new PROC_OnClickSkillGeneral(pParam.m_BattleSkill1, ulParamID));
					}
				}
			} else {
				// Not enough points: the procedure gets "name Lv.n" and the shortfall. For
				// example, a cost of 30 with 18 points held passes 12.
				PushProc(new PROC_OnClickNoSkillGeneral(pBSElement.m_Name + " Lv." + pBSElement.m_Lv,
																  pBSElement.m_Explanation,
																	pBSElement.m_SkillPoint - m_battleUnit.param.m_skillpoint));
			}
		} else {
			//特技なし.
			PushProc(new PROC_OnClickNoSkillGeneral(string.Empty,string.Empty,-1));
		}
	}
	
	/// <summary>
	/// Buttons 01 to 05 map to member slots 0 to 4.
	/// </summary>
	void onClickSelectSkill_01() {
		if(m_battleUnit == null) return;
		SelectMemberSkillProc(0);
	}
	
	void onClickSelectSkill_02() {
		if(m_battleUnit == null) return;
		SelectMemberSkillProc(1);
	}

	void onClickSelectSkill_03() {
		if(m_battleUnit == null) return;
		SelectMemberSkillProc(2);
	}

	void onClickSelectSkill_04() {
		if(m_battleUnit == null) return;
		SelectMemberSkillProc(3);
	}

	void onClickSelectSkill_05() {
		if(m_battleUnit == null) return;
		SelectMemberSkillProc(4);
	}

	/// <summary>
	/// Member skills are costed against the leading unit's intelligence and skill points. Unlike
	/// slot 00, they queue no state change or focusing.
	/// </summary>
	void SelectMemberSkillProc(int index) {
		// Slots past the array end, or holding ID 0, are ignored. For example, with 3 members,
		// button 05 (index 4) does nothing.
		if(m_battleUnit.membersID.Length <= index) return;
		if(m_battleUnit.membersID[index] == 0) return;

		CardParam.eID		ulParamID		= (CardParam.eID)m_battleUnit.membersID[index];
		CardParam.Element	pParam			= CardParam.Get(ulParamID);
		BattleSkillParam.Element pBSElement	= BattleSkillParam.GetByIntelligence(pParam.m_BattleSkill1,m_battleUnit.intelligence);
		if(pParam.m_BattleSkill1 > 0){
			//特技のレコードあり.
			if( m_battleUnit.param.m_skillpoint >= pBSElement.m_SkillPoint ){
				//必殺の技が使用できる
				PushProc(new PROC_OnClickSkillGeneral(pParam.m_BattleSkill1, ulParamID));
			} else {
				PushProc(new PROC_OnClickNoSkillGeneral(pBSElement.m_Name + " Lv." + pBSElement.m_Lv,
						pBSElement.m_Explanation,
						pBSElement.m_SkillPoint - m_battleUnit.param.m_skillpoint));
			}
		} else {
			//特技なし.
			PushProc(new PROC_OnClickNoSkillGeneral(string.Empty,string.Empty,-1));
		}
	}

	void OnClickEastUnitStatus() {
		// Status details open only during a turn or in replay mode.
		if(mode != eMode.EastTurn
		  && mode != eMode.WestTurn
		  && mode != eMode.Replay) {
			return;
		}

		// && binds tighter than ||, so this reads as a normal replay that is either paused or not
		// in the Main state.
		if(replayMode == eReplayMode.Normal && m_replayWindow.pause || replayMode == eReplayMode.Normal && state != eState.Main) {
			// Skipped while the window is tweening or its detail is already displayed, so the
			// detail cannot open twice.
			if(!m_eastUnitStatusWindow.tweening && !m_eastUnitStatusWindow.dispCommonDetail) {
				// Clears waitState, hides the turn UI, shows the black board on the game layer,
				// then opens the detail for the unit this window shows.
				waitState = false;
				HideTurnUI(false, true, true);
				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				DispUnitDetailWindow(m_eastUnitStatusWindow.unit, false);
			}
		}
	}
	
	void OnClickWestUnitStatus() {
		if(mode != eMode.EastTurn
		  && mode != eMode.WestTurn
		  && mode != eMode.Replay) {
			return;
		}

		if(replayMode == eReplayMode.Normal && m_replayWindow.pause || replayMode == eReplayMode.Normal && state != eState.Main) {
			// Mirrors the east handler for the west status window.
			if(!m_westUnitStatusWindow.tweening && !m_westUnitStatusWindow.dispCommonDetail) {
				waitState = false;
				HideTurnUI(false, true, true);
				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				DispUnitDetailWindow(m_westUnitStatusWindow.unit, false);
			}
		}
	}

	void onClickContinue() {
		// The button is closed before the continue confirmation is queued.
		m_ContinueButton.Close();
		PushProc(new PROC_ConfirmContinue());
	}


	#endregion


	#region UNIT_EVENT
	/// <summary>
	/// Receives the tapped GameObject, which may or may not carry a BattleUnit.
	/// </summary>
	void OnClickUnit(GameObject go) {
		// Taps are ignored while a server calculation request is pending.
		if(GameServer.IsCalcRequest()) return;

		//万が一ユニット移動中にこの関数がコールされたら
		if(SkipUnitMove()) return;

		// Any running procedure is skipped before the tap is interpreted.
		SkipCurrentProc();

		BattleUnit battleUnit = go.GetComponent<BattleUnit>();

		// A living enemy on a cell not visible to ownCorps, or in ambush, is hidden. In WaitInfo
		// the selection is cleared and the turn UI restored; in other states the tap counts as one
		// on empty ground.
		if(m_state != eState.WaitSkillSelect && battleUnit != null && !battleUnit.isDead && battleUnit.corps != ownCorps) {
			if(!IsVisibleMap(battleUnit.GetGridPos(), ownCorps) || battleUnit.GetStatusChange().ambush == 1) {
				if(m_state == eState.WaitInfo) {
					PushProc(new PROC_UnselectUnit(true, true));
					DispTurnUI();
					return;
				} else {
					battleUnit = null;
				}
			}
		}

		// Detail view opens only while a normal replay is paused, and only for Normal-type units.
		// Otherwise, in live play (not a replay), the tap is handled as turn input below.
		if(replayMode == eReplayMode.Normal && m_replayWindow.pause && battleUnit != null && battleUnit.UnitType == BattleUnit.eUnitType.Normal) {
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
			DispUnitDetailWindow(battleUnit, true);
		} else if(replayMode == eReplayMode.None) {
			if(m_mode != eMode.EastTurn && m_mode != eMode.WestTurn) return;
			// The touch is converted to a grid cell, which is recorded as the attack point on
			// targets larger than one cell.
			m_touchedPos = UICamera.currentTouch.pos;
			Vector2 gpos0 = m_GridManager.ScreenPosToGridPos(m_touchedPos);
			bool tutorial = TutorialMainManager.Instance != null;

			switch(m_state)
			{
			case eState.WaitAttackTargetSelection:
				if(battleUnit != null){
					if(m_battleUnit.uniqueID == battleUnit.uniqueID){
						//自分をタップした
						if(tutorial)
							break;
						PushProc(new PROC_WaitAfterMove());
					}else{
						//敵
						if(m_battleUnit != null && !m_battleUnit.isDead && CheckAttackTarget( m_battleUnit, battleUnit, false )){
							// A target wider or deeper than one cell stores the tapped cell; a
							// one-cell target stores (-1,-1). For example, a 2x1 unit tapped at
							// (5,3) stores (5,3).
							if(battleUnit.GetSize().x > 1.0f || battleUnit.GetSize().y > 1.0f) {
								m_battleUnit.battleTargetPos = gpos0;
							} else {
								m_battleUnit.battleTargetPos = new Vector2(-1,-1);
							}
							PushProc(new PROC_SelectTargetUnit(m_battleUnit, battleUnit));
							// In a tutorial, choosing a target advances the tutorial state.
							if(tutorial)
								TutorialMainManager.Instance.gotoNextState();
						}
					}
				}else{
					// In a tutorial, tapping empty ground does not cancel the attack.
					if(tutorial)
						return;
					PushProc(new PROC_WaitAfterMove());
				}
				break;
			case eState.WaitInfo:
				// When info was opened from the command list, any tap returns to after-move.
				if(m_WaitCallByCommand) {
					PushProc(new PROC_WaitAfterMove());
				}else if(battleUnit != null) {
					// Tapping another unit switches the selection. If that unit belongs to the
					// local player, the deck's move tween also starts.
					if(m_battleUnit != null && battleUnit.uniqueID != m_battleUnit.uniqueID) {
						PushProc(new PROC_UnselectUnit(true, true));
						PushProc(new PROC_SelectUnit(battleUnit, true, true));
						if(battleUnit.userID == LocalSaveDataManager.Instance.GetSystemData().playerID) {
							m_PlayerSettingController.StartMoveTween(battleUnit.deckID);
						}
					}else{
						//選択中のユニットをタップ
						PushProc(new PROC_UnselectUnit(true, true));
					}
				}else {
					PushProc(new PROC_UnselectUnit(true, true));
					DispTurnUI();
				}
				break;
			case eState.WaitAttackDecision:
				if(tutorial)
					break;
				if(battleUnit != null) {
					if(m_battleUnit != null) {
						// Retargeting needs a different, living unit that is not the current
						// target and that passes CheckAttackTarget.
						if(m_battleUnit.uniqueID != battleUnit.uniqueID && battleUnit.uniqueID != GetCurrentTargetUnit().uniqueID && !battleUnit.isDead) {
							if(CheckAttackTarget(m_battleUnit, battleUnit, false)) {
								if(battleUnit.GetSize().x > 1.0f || battleUnit.GetSize().y > 1.0f) {
									m_battleUnit.battleTargetPos = gpos0;
								} else {
									m_battleUnit.battleTargetPos = new Vector2(-1,-1);
								}
								PushProc(new PROC_SelectTargetUnit(m_battleUnit, battleUnit));
							}
						}
					}
				}
				break;
			case eState.WaitSkillDetail:
				PushProc(new PROC_WaitAfterMove());
				break;
			case eState.WaitSkillDecision:
				if(TutorialMainManager.Instance == null) {
					// This groups as (override exists and (skill window active or decide panel
					// shown)) or IsProcEnded().
					if(IsExistMapChipOverride() && (m_SkillInfoWindow.Act || m_DecideCancelCommandList.GetComponent<UIPanel>().alpha == 1.0f) || IsProcEnded())
					{
						// 戦場をタップしてメニューを閉じていい
						PushProc(new PROC_WaitAfterMove());
					}
				}
				break;
			case eState.WaitSkillSelect:
				if(IsExistMapChipOverride() && battleUnit != null) {
					// The tested cell is the unit's own grid position, not the touched cell.
					gpos0 = battleUnit.GetGridPos();
					// A skill range entry of 0 or more marks a cell inside the range; the array is
					// indexed [x][y].
					if(m_SkillRangeArray != null && gpos0.x >= 0 && gpos0.y >= 0 && m_SkillRangeArray[(int)gpos0.x][(int)gpos0.y] >= 0
						&& m_battleUnit != null && m_battleUnit.battleSkillParam != null) {
						// The target type filters the unit: All accepts any; Enemy needs the other
						// corps; Player needs the same corps; WithoutOwn rejects only the same
						// user and deck pair; PlayerWithoutOwn also needs the same corps.
						if( m_battleUnit.battleSkillParam.m_TargetType == BattleSkillParam.eTargetType.All ||
							(m_battleUnit.battleSkillParam.m_TargetType == BattleSkillParam.eTargetType.Enemy && battleUnit.corps != m_battleUnit.corps) ||
							(m_battleUnit.battleSkillParam.m_TargetType == BattleSkillParam.eTargetType.Player && battleUnit.corps == m_battleUnit.corps) ||
							(m_battleUnit.battleSkillParam.m_TargetType == BattleSkillParam.eTargetType.WithoutOwn && (battleUnit.userID != m_battleUnit.userID || battleUnit.deckID != m_battleUnit.deckID)) ||
							(m_battleUnit.battleSkillParam.m_TargetType == BattleSkillParam.eTargetType.PlayerWithoutOwn && (battleUnit.userID != m_battleUnit.userID || battleUnit.deckID != m_battleUnit.deckID) && battleUnit.corps == m_battleUnit.corps) 
						) {
							PushProc(new PROC_StateChange(eState.WaitSkillDecision));
							// Focusing here uses 0.4 where the other calls use UNIT_CENTERING_SEC.
							PushProc(new PROC_GridFocusing(gpos0, 0.5f, 0.4f, UNIT_CENTERING_SEC));
							PushProc(new PROC_OnClickSkillRange(m_battleUnit.skillAreaID, gpos0, battleUnit));
						}
					} else {
						//範囲を示していないところを選択したらキャンセル
						PushProc(new PROC_WaitAfterMove());
					}
				}
				break;
			case eState.WaitAfterMove:
				// A tap while the command panel is fully shown and isEndProc holds cancels the
				// move destination, like OnClickCancelR but without a state change.
				HideSkillInfoWindow(true);
				if(m_rootCommandList.GetComponent<UIPanel>().alpha == 1.0f && isEndProc) {
					PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPosBeforeMove(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
					PushProc(new PROC_OnClickCancelDest());
				}
				break;
			case eState.WaitSelectUnit:
				break;
			case eState.WaitTentativeMove:
				// A tap on the map while the movable area shows picks the destination cell.
				PushProc(new PROC_OnClickDestGrid());
				break;
			default:
				// A tapped unit is selected only once isEndProc holds, after any previous
				// selection is cleared.
				if(battleUnit != null && isEndProc) {
					//Tutorial中は自ユニットをタップ出来ない
					if((tutorial && m_battleUnit == null) || !tutorial) {
						if(m_battleUnit != null) {
							PushProc(new PROC_UnselectUnit(true, true));
						}
						PushProc(new PROC_SelectUnit(battleUnit, true, true));
						if(battleUnit.userID == LocalSaveDataManager.Instance.GetSystemData().playerID) {
							m_PlayerSettingController.StartMoveTween(battleUnit.deckID);
						}
					}
				}
				break;
			}
		}
	}
	#endregion
	
	#region Tween_Event
	void OnClickBGBarrier() {
		// The barrier acts only outside the turn and tween modes. A tap there queues East's turn
		// behind a tween and disables the collider, so it fires once.
		if(m_mode == eMode.EastTurn || m_mode == eMode.WestTurn || m_mode == eMode.WaitTween) {
			return;
		}
		m_nextMode = eMode.EastTurn;
		SetMode(eMode.WaitTween);
		m_BGBarrierHi.DisableCollider();
	}
	
	private void OnClickBarrierHi(){
		// Only raises m_WaitSkipTouch; the code that reads it acts on it.
		m_WaitSkipTouch = true;
	}
	#endregion
	
	void OnClickSkillInfoButton() {
		// The skill info button closes the skill detail only in WaitSkillDetail.
		if(m_state == eState.WaitSkillDetail) {
			PushProc(new PROC_WaitAfterMove());
		}
	}
	
	/// <summary>
	/// Confirms the unit's own skill like OnClickDecide's skill branch, but also requires a
	/// selected unit and a resolvable skill element.
	/// </summary>
	void OnClickSkillActButton() {
		switch(m_state) {
		case eState.WaitSkillDecision:
			if(m_battleUnit == null) return;
			if(IsExistMapChipOverride() == false) return;
			CardParam.eID		ulParamID	= (CardParam.eID)m_battleUnit.unitID;
			CardParam.Element	pParam		= CardParam.Get(ulParamID);
			if(pParam != null) {
				BattleSkillParam.Element pBSElement	= BattleSkillParam.GetByIntelligence(pParam.m_BattleSkill1,m_battleUnit.intelligence);
				if(pBSElement != null) {
					PushProc(new PROC_StateChange(eState.WaitSkill));
					PushProc(new PROC_GridFocusing(m_battleUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
					PushProc(new PROC_OnClickSkillDecision(pParam.m_BattleSkill1 , ulParamID));
				}
			}
			break;
		}
	}

	#region PLAYER_UNIT
	void OnClickAI() {
	}

	#endregion
}
