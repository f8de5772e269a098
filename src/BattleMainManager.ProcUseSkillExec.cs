/*
 * Runs a skill use as a frame-by-frame state machine driven by m_localState. Each call first
 * honours a global pause in m_allWaitCnt, then steps the shared focusing sub-process, then handles
 * the current state. The states run from setup through zoom and camera focus to the skill's
 * presentation: unit buff effects, continuous attacks, roulettes, area attacks, job change or
 * ambush smoke. After that come damage display and soldier absorption, ending at
 * FinishedUsingSkill. Timing lives in fields shared between states (m_stateCnt counts up with
 * Time.deltaTime, m_waitCnt holds the current limit), and most transitions zero m_stateCnt so the
 * next state measures from its own start. Fast-forward calls Skip only after 0.5 seconds in a
 * state and only while m_bSkipEffect is false.
 */
using UnityEngine;
using System;						// for string
using System.Collections.Generic;   // リスト
using RDHTypes;
using System.Linq;

//TutorialDirector

public partial class BattleMainManager : MonoBehaviour
{
	private partial class PROC_UseSkill : ProcessBase
	{
		/// <summary>
		/// Advances the sequence by one step; effect handles, wait values and the focus process
		/// created here are read again on later calls, so a state may rely on fields set by
		/// whichever state ran before it.
		/// </summary>
		protected override void
		ExecLocal()
		{
			BattleUnit[]	sendTargets;
			BattleUnit[]	sendEffectTargets;
			// Kept outside the loops on purpose: after a copy loop over m_targets ends, si equals
			// m_targets.Length and indexes the extra last slot used for the caster.
			int				si;

			// A positive m_allWaitCnt blocks the whole state machine; e.g. with 0.3 left and a
			// 0.016 frame it becomes 0.284 and the method returns without touching any state.
			if(m_allWaitCnt > 0.0f) {
				m_allWaitCnt -= Time.deltaTime;
				Debug.Log("========== UseSkill Wait:" + m_allWaitCnt + " ===========");
				// On the frame the wait crosses zero it is clamped to exactly 0 so the outer check
				// stops firing, and any prevent effects still active are deactivated once and
				// their list cleared.
				if(m_allWaitCnt <= 0.0f) {
					m_allWaitCnt = 0.0f;

					// 無効エフェクトの削除
					if(m_PreventEffectHandle.Count > 0) {
						foreach(int handle in m_PreventEffectHandle) {
							s_battleMgr.m_animEffectManager.Deactivate(handle);
						}
						m_PreventEffectHandle.Clear();
					}
				}
				// Returns even on the frame the wait ends, so normal processing resumes on the
				// following call.
				return;
			}

			// The focus process is stepped before the switch so states can poll isFinished; during
			// WaitConcentrate it is not stepped, so a focus created just before that state only
			// starts moving after it.
			if(m_focusProc.isFinished == false) {
				if(m_localState != eLocalState.WaitConcentrate)
					m_focusProc.Exec();
			}
			switch(m_localState) {
				case eLocalState.Setup:
				// Setup waits for any focus already in progress, then makes m_unit current, starts
				// its skill and logs the use with the turn and targets.
				if(m_focusProc.isFinished == true) {
					s_battleMgr.SetCurrentUnit(m_unit);
					m_unit.UseSkill(m_act);

					s_battleMgr.LogSkill(turn, m_unit, m_targets, m_act.actParam);

					m_stateCnt				= 0.0f;
					m_localState			= eLocalState.WaitUsingSkill;
				}
				break;

				case eLocalState.WaitUsingSkill:
				m_stateCnt += Time.deltaTime;

				// The caster's skill animation is over once it returns to Idle; only then does the
				// sequence move toward the skill's effect.
				if(m_unit.GetState() == BattleUnit.eState.Idle) {
					// 「ダメージギミックに攻撃されました」黒板の削除
					CommonBlackBoardController.Instance.Hide();

					// カメラの揺れを元に戻す
					s_battleMgr.m_SkillEffectController.Settle();

					// m_bSkipEffect is cleared so fast-forward can act again in the following
					// states.
					s_battleMgr.HideUnitStatus(m_unit);
					m_bSkipEffect			= false;
					m_stateCnt				= 0.0f;

					// スキル発動エフェクト
					if((m_skillElem.m_Type == BattleSkillParam.eSkillType.PowerUp) ||
					   (m_skillElem.m_Type == BattleSkillParam.eSkillType.PowerDown) ||
					   (m_skillElem.m_Type == BattleSkillParam.eSkillType.Recovery) ||
					   (m_skillElem.m_Type == BattleSkillParam.eSkillType.Other)) {
						// エフェクトが活性中のunitは非表示
						sendEffectTargets	= new BattleUnit[m_targets.Length + 1];
						// Buff, debuff, recovery and other skills build an array one longer than
						// m_targets so everything but the targets and the caster is hidden.
						for(si = 0; si < m_targets.Length; si++) {
							sendEffectTargets[si]	= m_targets[si];
						}
						sendEffectTargets[si]	= m_unit;	// 自分自身もunitに含めないと攻撃系で破綻する
						s_battleMgr.GetUnitManager().SetUnDispAllUnit_withOutTarget(sendEffectTargets, true);

						// フォーカスの位置を決める
						int	skillAreaID	= m_unit.skillAreaID;
						// SkillAllRange_All marks a whole-field skill: adding the target type
						// gives a separate area ID, and the focus point becomes the mean position
						// of the targeted units before the zoom is set up and WaitZoom begins.
						if(skillAreaID == BattleSkillParam.SkillAllRange_All) {
							// 全体攻撃の場合
							skillAreaID	+= (int)m_skillElem.m_TargetType;

							int dummy_walk_count	= 0;
							m_targetPos			= s_battleMgr.GetMeanPos_TargetUnits(skillAreaID, m_unit, m_skillElem, ref dummy_walk_count);
							s_battleMgr.m_BGZoomController.SetUpValue(0.4f, 0.5f, m_targetPos);
							// The offset chosen here is kept in m_centerOffsetY for the focus
							// process that WaitZoom creates.
							if((m_skillElem.m_EffectID == 4) || (m_skillElem.m_EffectID == 5) || (m_skillElem.m_EffectID == 7)) {
								m_centerOffsetY		= 0.4f;
							}
							else if(m_skillElem.m_EffectID == 8) {
								m_centerOffsetY		= 0.15f;
							}
							else {
								m_centerOffsetY		= 0.2f;
							}
							m_localState		= eLocalState.WaitZoom;
						}
						else {
							// Other ranges mark the area at m_targetPos, draw it at once on night
							// regulation, and go straight to a grid focus, bypassing WaitZoom.
							s_battleMgr.SetSkillArea(skillAreaID, m_targetPos, m_skillElem);
							
							if(BattleEntryInfo.regulation.environment == (int)GameServer.eBattleEnvironment.Night)
								s_battleMgr.DispSkillArea(skillAreaID, m_targetPos, true, m_skillElem);
								
							m_focusProc			= new PROC_GridFocusing(m_targetPos, 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC);
							m_localState		= eLocalState.WaitFocusTargetPos;
						}
					}
					else if((m_skillElem.m_Type == BattleSkillParam.eSkillType.AreaAttack_Bow) ||
					   (m_skillElem.m_Type == BattleSkillParam.eSkillType.AreaAttack_CloseRange) ||
					   (m_skillElem.m_Type == BattleSkillParam.eSkillType.AreaAttack_Gun) ||	// 全体攻撃
					   (m_skillElem.m_Type == BattleSkillParam.eSkillType.ContinuousAttack)) {	// 連続

						// BG_Distance starts at 1.0; either effect ID 8 or the whole-field branch
						// lowers it to 0.4, so a whole-field attack always zooms with 0.4 whatever
						// its effect ID.
						float BG_Distance	= 1.0f;
						if((m_skillElem.m_EffectID == 4) || (m_skillElem.m_EffectID == 5) || (m_skillElem.m_EffectID == 7)) {
							m_centerOffsetY		= 0.4f;
						}
						else if(m_skillElem.m_EffectID == 8) {
							// 魔方陣
							m_centerOffsetY		= 0.15f;
							BG_Distance			= 0.4f;	// 魔方陣だけは全員見れるギリギリまでズームする
						}
						else {
							m_centerOffsetY		= 0.2f;
						}

						int	skillAreaID			= m_unit.skillAreaID;
						if(skillAreaID == BattleSkillParam.SkillAllRange_All) {
							// 全体攻撃の場合　選択フレーム表示用のダミーデータを作る
							skillAreaID				+= (int)m_skillElem.m_TargetType;

							int dummy_walk_count	= 0;
							m_targetPos			= s_battleMgr.GetMeanPos_TargetUnits(skillAreaID, m_unit, m_skillElem, ref dummy_walk_count);
							BG_Distance				= 0.4f;	// 全体攻撃だけは全員見れるギリギリまでズームする
							s_battleMgr.m_BGZoomController.SetUpValue(BG_Distance, 0.5f, m_targetPos);
						}
						else {
							// Single-range attacks zoom with the caster unit as the anchor instead
							// of a computed position.
							s_battleMgr.m_BGZoomController.SetUpValue(BG_Distance, 0.5f, m_unit);
						}

						// With effect ID 7 the concentrate effect and sound start now and
						// m_waitCnt becomes 1.5, so WaitZoom moves on only once the zoom is idle
						// and 1.5 seconds have passed since this point; otherwise zoom idleness
						// alone decides.
						if(m_skillElem.m_EffectID == 7) {
							// オーラ発動エフェクト付き
							m_ConcentrateEffectHandle	= s_battleMgr.m_animEffectManager.ActivateConcentrateEffect(BattleMainManager.Instance.m_BGZoomController.GetCurrentValue(), m_unit);
							SoundManager.Instance.PlaySe((int)SoundManager.eSE.reactions24b, 1.0f, 1.5f);
							m_waitCnt			= 1.5f;
						}
						else {
							m_waitCnt			= 0.0f;
						}
						m_stateCnt			= 0.0f;
						m_localState		= eLocalState.WaitZoom;
					}
				}
				else if(s_battleMgr.pressFF && (m_bSkipEffect == false) && (m_stateCnt > 0.5f)) {
					Skip();
				}
				break;

				case eLocalState.WaitZoom:
				m_stateCnt += Time.deltaTime;
				// Both conditions must hold: the background zoom has settled and m_stateCnt has
				// passed m_waitCnt.
				if(s_battleMgr.m_BGZoomController.GetState() == BattleBGZoomController.eState.Idle) {
					if(m_stateCnt > m_waitCnt) {
						m_stateCnt				= 0.0f;
						// Zero means no handle; resetting it matters because WaitAreaAttack treats
						// a zero m_ConcentrateEffectHandle as permission to start the final-stage
						// concentrate.
						if(m_ConcentrateEffectHandle != 0) {
							s_battleMgr.m_animEffectManager.Deactivate(m_ConcentrateEffectHandle);
						}
						m_ConcentrateEffectHandle = 0;
						// 直線型スキルの場合のみフォーカス位置をずらす
						if((m_unit.skillAreaID >= BattleSkillParam.SkillAreaLine_FirstID) && (m_unit.skillAreaID <= BattleSkillParam.SkillAreaLine_FinalID)) {
							// The shift from GetLineSkillCenteringOffset is added to m_targetPos,
							// and the m_centerOffsetY chosen in WaitUsingSkill is handed to the
							// new focus process.
							Vector2 offset			= GetLineSkillCenteringOffset();
							m_focusProc				= new PROC_GridFocusing(m_targetPos + offset, 0.5f, m_centerOffsetY, UNIT_CENTERING_SEC);
						}
						else {
							m_focusProc				= new PROC_GridFocusing(m_targetPos, 0.5f, m_centerOffsetY, UNIT_CENTERING_SEC);
						}

						// The whole-field area ID is rebuilt the same way as earlier because only
						// m_unit.skillAreaID is stored, not the adjusted value.
						int	skillAreaID				= m_unit.skillAreaID;
						if(skillAreaID == BattleSkillParam.SkillAllRange_All) {
							// 全体攻撃の場合　選択フレーム表示用のダミーデータを作る
							skillAreaID				+= (int)m_skillElem.m_TargetType;
						}

						// On night regulation the area is drawn immediately; on normal regulation
						// the map chips are tinted later, when the focus ends, or right away for
						// effect ID 24.
						s_battleMgr.SetSkillArea(skillAreaID, m_targetPos, m_skillElem);
						
						if(BattleEntryInfo.regulation.environment == (int)GameServer.eBattleEnvironment.Night)
							s_battleMgr.DispSkillArea(skillAreaID, m_targetPos, true, m_skillElem);

						// エフェクトが活性中のunitは非表示
						sendTargets	= new BattleUnit[m_targets.Length + 1];
						for(si = 0; si < m_targets.Length; si++) {
							sendTargets[si]	= m_targets[si];
						}
						sendTargets[si]	= m_unit;	// 自分自身もunitに含めないと攻撃系で破綻する
						s_battleMgr.GetUnitManager().SetUnDispAllUnit_withOutTarget(sendTargets, true);

						// Effect ID 24 puts a one-second concentrate pause in front of the focus;
						// because ExecLocal does not step m_focusProc during WaitConcentrate, the
						// focus only begins after the pause.
						if(m_skillElem.m_EffectID == 24) {
							// 集中発動エフェクト付き
							m_ConcentrateEffectHandle	= s_battleMgr.m_animEffectManager.ActivateConcentrateEffect(BattleMainManager.Instance.m_BGZoomController.GetCurrentValue(), m_unit);
							SoundManager.Instance.PlaySe((int)SoundManager.eSE.reactions24b, 1.0f, 1.5f);
							// Tinting now keeps the area visible during the pause instead of
							// waiting for the focus to finish.
							if(BattleEntryInfo.regulation.environment == (int)GameServer.eBattleEnvironment.Normal)
							{
								s_battleMgr.SetColorToAreaMapChip(0.5f);
								s_battleMgr.HideSkillArea(false);
							}

							m_waitCnt				= 1.0f;
							m_localState			= eLocalState.WaitConcentrate;
						}
						else {
							m_localState			= eLocalState.WaitFocusTargetPos;
						}
					}
				}
				break;

				case eLocalState.WaitFocusTargetPos:
				// Once the camera is on the target, the presentation is chosen by skill type:
				// buff-like skills run unit effects, ContinuousAttack runs MultiAttack, roulette
				// skills run per-target roulettes, and anything else starts the attack effect.
				if(m_focusProc.isFinished == true) {
					m_stateCnt				= 0.0f;
					if(BattleEntryInfo.regulation.environment == (int)GameServer.eBattleEnvironment.Normal)
					{
						s_battleMgr.SetColorToAreaMapChip(0.5f);
						s_battleMgr.HideSkillArea(false);
					}

					if((m_skillElem.m_Type == BattleSkillParam.eSkillType.PowerUp) ||
					   (m_skillElem.m_Type == BattleSkillParam.eSkillType.PowerDown) ||
					   (m_skillElem.m_Type == BattleSkillParam.eSkillType.Recovery) ||
					   (m_skillElem.m_Type == BattleSkillParam.eSkillType.Other)) {
						// PowerUp is only a default; the job-change branch keeps it and passes it
						// to UnitEffect unchanged.
						BattleSkillParam.eDispUnitEffect	dispType = BattleSkillParam.eDispUnitEffect.PowerUp;
						if(m_skillElem.m_Type == BattleSkillParam.eSkillType.Other) {
							// Job change and ambush both go through DispSmokeEffect with a 0.3
							// second wait; every other case takes its display type from
							// UpdateUnitEffectState and goes to WaitUnitEffect.
							if(m_skillElem.m_ChangeJob != CardParam.eJobType.eInvalid) {	// 職チェンジ
								m_waitCnt			= 0.3f;
								m_localState		= eLocalState.DispSmokeEffect;
							}
							else {
								dispType				= UpdateUnitEffectState();
								m_localState			= eLocalState.WaitUnitEffect;
							}
						}
						else if((m_skillElem.m_StateChange & (1 << (int)BattleSkillParam.eStateChange.Ambush)) != 0) {	// 伏兵
							m_waitCnt			= 0.3f;
							dispType			= BattleSkillParam.eDispUnitEffect.DispSmoke;
							m_localState		= eLocalState.DispSmokeEffect;
						}
						else {
							dispType				= UpdateUnitEffectState();
							m_localState			= eLocalState.WaitUnitEffect;
						}

						// Each target's UnitEffect gets 90% of m_waitCnt and returns the time it
						// needs, and the largest one wins; e.g. m_waitCnt 0.3 with returns 0.2 and
						// 1.8 leaves m_waitCnt at 1.8. The loop indexes m_damage and
						// m_statusChange up to m_targetNum, and a null m_damage passes 0 as the
						// value.
						float wait					= m_waitCnt;
						for(int i = 0; i < m_targetNum; i++) {
							float	ret_wait	= 0.0f;
							if(m_damage != null)
								ret_wait	= m_targets[i].UnitEffect(m_skillElem, m_damage[i], m_unit, dispType, (m_waitCnt * 0.9f), m_statusChange[i], m_targetPos, m_targets, i);
							else
								ret_wait	= m_targets[i].UnitEffect(m_skillElem, 0, 						 m_unit, dispType, (m_waitCnt * 0.9f), m_statusChange[i], m_targetPos, m_targets, i);
							if(ret_wait > wait) {
								wait	= ret_wait;
							}
						}
						if(wait > m_waitCnt) {
							m_waitCnt				= wait;	// 「保護解除」のようにm_waitCntより長い場合を考慮
						}
					}
					else if(m_skillElem.m_Type == BattleSkillParam.eSkillType.ContinuousAttack) {
						// Each target's icon is made opaque and shifted by BATTLEICON_OFFSET_X,
						// then MultiAttack receives m_damage if set, otherwise the per-hit
						// m_multiDamage.
						for(int i = 0; i < m_targetNum; i++) {
							s_battleMgr.GetIconManager().SetAlpha(m_targets[i], 1.0f);
							s_battleMgr.SetOffsetBattleIcon(m_targets[i], m_targets[i].GetGridPos(), BATTLEICON_OFFSET_X);
						}

						if(m_damage != null) {
							m_unit.MultiAttack(m_targets, m_damage, m_skillElem, m_PreventDeadlyBlow);
						}
						else {
							m_unit.MultiAttack(m_targets, m_multiDamage, m_skillElem, m_PreventDeadlyBlow);
						}
						m_localState	= eLocalState.WaitContinuousAttack;
					}
					else if(m_skillElem.m_SPMultiAtkID == (int)BattleSkillParam.eSPMultiAtkID.Roulette) {

						// The deadly blow bit enables the deadly blow display on the roulette.
						bool	useHaven = (m_skillElem.m_StateChange & (1 << (int)BattleSkillParam.eStateChange.DeadlyBlow)) >= 1 ? true : false;
						// numMultiDamage is the target's hit count; a hit target with deadly_blow
						// 1 gets m_AttackNum + 1 instead, e.g. m_AttackNum 3 gives 4, while a
						// missed target stays at 0.
						for(int i = 0; i < m_targetNum; i++) {
							int	numMultiDamage	= m_multiDamage[i].Length;
							if(numMultiDamage > 0) {	// 攻撃が当たったとき
								if(m_statusChange[i].deadly_blow == 1) {
									numMultiDamage	= m_skillElem.m_AttackNum + 1;
								}
							}
							// The last argument is the negation of m_unit.isSelf.
							m_targets[i].UnitEffect_Roulette(m_skillElem.m_AttackNum, useHaven, numMultiDamage, !m_unit.isSelf);
						}

						// The 7 seconds in m_waitCnt only bound the touch prompt in WaitRoulette;
						// leaving that state depends on the targets alone.
						m_stateCnt = 0.0f;
						m_waitCnt = 7.0f;
						m_localState  = eLocalState.WaitRoulette;
					}
					else {
						SetStartDamageCnt(false);

						ActivateAttackSkillEffect(m_skillElem.m_EffectID);

						m_localState			= eLocalState.WaitAreaAttack;
					}
				}
				break;

				////////////////////////////////////////////////////////
				// ルーレット
				case eLocalState.WaitRoulette:
				{
					m_stateCnt += Time.deltaTime;

					// Counts targets whose roulette is over (Idle, Disappear or Dead); the attack
					// effect starts only when the count reaches m_targetNum.
					int rouletteExistCnt = 0;
					for(int i = 0; i < m_targetNum; i++) {
						if((m_targets[i].GetState() == BattleUnit.eState.Idle) ||
							m_targets[i].GetState() == BattleUnit.eState.Disappear ||
							m_targets[i].GetState() == BattleUnit.eState.Dead) {
							++rouletteExistCnt;
						}
					}

					if(rouletteExistCnt >= m_targetNum) {
						m_stateCnt				= 0.0f;
						// From here the roulette continues exactly like the plain attack path.
						SetStartDamageCnt(false);

						ActivateAttackSkillEffect(m_skillElem.m_EffectID);

						m_localState			= eLocalState.WaitAreaAttack;
					}
					else {
						// Only when the caster is on its own side is a touch-lead effect shown,
						// between 2.5 and 6.5 seconds and before m_waitCnt; slot 0 being non-zero
						// marks it as shown. E.g. at 2.6 s with slot 0 empty it activates, and at
						// 6.6 s it is deactivated and slot 0 zeroed.
						if(m_unit.isSelf) {
							if( (m_stateCnt < m_waitCnt) &&
								(2.5f <= m_stateCnt && m_stateCnt < 6.5f) &&
								(m_SkillEffectHandle[0] == 0) ) {
								m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager.ActivateTouchLeadEffect();
							}
							else if( (m_stateCnt < m_waitCnt) &&
									 (m_stateCnt >= 6.5f) &&
									 (m_SkillEffectHandle[0] != 0) ) {
								s_battleMgr.m_animEffectManager.Deactivate(m_SkillEffectHandle[0]);
								m_SkillEffectHandle[0] = 0;
							}
						}
					}
				}
				break;

				////////////////////////////////////////////////////////
				// 共通攻撃演出
				case eLocalState.WaitAreaAttack:
				{
					m_stateCnt += Time.deltaTime;

					// The quake starts once m_stateCnt passes m_QuakeCnt, only while m_bQuake is
					// false; WaitConcentrate sets it back to false so a delayed final hit can
					// quake again.
					if(m_stateCnt > m_QuakeCnt) {
						if(m_bQuake == false) {
							StartQuake();
						}
					}
					// From 70% of m_waitCnt onward the looping sound is stopped, e.g. after 2.1 s
					// of a 3 s wait; the call repeats each frame after that while m_loopSe is
					// non-null.
					if(m_stateCnt > (m_waitCnt * 0.7f)) {
						if(m_loopSe != null) {
							SoundManager.Instance.StopSeLoop(m_loopSe);
						}
					}

					// Called every frame of the attack phase, before the skip and end checks.
					DispDamageInEffect();
					
					if(s_battleMgr.pressFF && m_bSkipEffect == false && m_stateCnt > 0.5f) {
						Skip();
					}
					
					// The phase ends when the slot-0 effect has stopped playing, unless damage is
					// shown inside unit effects (then only the timeout counts), or once m_stateCnt
					// exceeds m_waitCnt.
					if(((m_bSkillDamageInUnitEffect == false) && (s_battleMgr.m_animEffectManager.IsPlaying(m_SkillEffectHandle[0]) == false)) || (m_stateCnt > m_waitCnt)) {
						m_stateCnt			= 0.0f;

						// 攻撃側が持つエフェクトの除去
						s_battleMgr.m_animEffectManager.Deactivate(m_SkillEffectHandle[0]);
						m_SkillEffectHandle[0] = 0;

						// The remaining slots are deactivated if non-zero and every slot is
						// zeroed, so the next phase starts with no attack effects alive.
						for(int i = 0; i < m_SkillEffectHandle.Length; ++i) {
							if(m_SkillEffectHandle[i] != 0) {
								s_battleMgr.m_animEffectManager.Deactivate(m_SkillEffectHandle[i]);
							}
							m_SkillEffectHandle[i] = 0;
						}

						// Stopped again here because the effect can finish before the 70% point is
						// ever reached.
						if(m_loopSe != null) {
							SoundManager.Instance.StopSeLoop(m_loopSe);
						}

						// 多段攻撃の集中演出分岐
						if(m_AttackNum > m_skillElem.m_AttackNum &&
							m_ConcentrateEffectHandle == 0) {	// 最終段

							// 対象のキャラクタだけ見せる
							List<BattleUnit> targetUnits = new List<BattleUnit>();
							// This branch runs once per final stage: it needs a zero
							// m_ConcentrateEffectHandle and then sets one, so the pass after
							// WaitConcentrate takes the else path. Targets stay visible only if
							// they took m_AttackNumMax hits; with m_damage the length test is the
							// same for every target, so all or none are kept.
							for(int i = 0; i < m_targets.Length; ++i) {
								if(((m_multiDamage != null) &&
									(m_multiDamage[i].Length == m_skillElem.m_AttackNumMax)) ||
								   ((m_damage != null) &&
									(m_damage.Length == m_skillElem.m_AttackNumMax))) {
									targetUnits.Add(m_targets[i]);
								}
							}

							// The caster is added last so it stays visible with the chosen
							// targets.
							targetUnits.Add(m_unit);

							s_battleMgr.GetUnitManager().SetUnDispAllUnit_withOutTarget(targetUnits.ToArray(), false);

							// 集中発動エフェクト付き
							m_ConcentrateEffectHandle	= s_battleMgr.m_animEffectManager.ActivateConcentrateEffect(BattleMainManager.Instance.m_BGZoomController.GetCurrentValue(), m_unit);
							SoundManager.Instance.PlaySe((int)SoundManager.eSE.reactions24b, 1.0f, 1.5f);

							// Zoom distance and offset are chosen as in WaitUsingSkill but from
							// m_DelayEffectID, the effect WaitConcentrate plays for the delayed
							// final hit.
							float BG_Distance = 1.0f;
							if((m_skillElem.m_DelayEffectID == 4) || (m_skillElem.m_DelayEffectID == 5) || (m_skillElem.m_DelayEffectID == 7)) {
								m_centerOffsetY		= 0.4f;
							}
							else if(m_skillElem.m_DelayEffectID == 8) {
								// 魔方陣
								m_centerOffsetY		= 0.15f;
								BG_Distance			= 0.4f;	// 魔方陣だけは全員見れるギリギリまでズームする
							}
							else {
								m_centerOffsetY		= 0.2f;
							}

							int	skillAreaID				= m_unit.skillAreaID;
							if(skillAreaID == BattleSkillParam.SkillAllRange_All) {
								// 全体攻撃の場合　選択フレーム表示用のダミーデータを作る
								skillAreaID				+= (int)m_skillElem.m_TargetType;

								int dummy_walk_count	= 0;
								m_targetPos			= s_battleMgr.GetMeanPos_TargetUnits(skillAreaID, m_unit, m_skillElem, ref dummy_walk_count);
								BG_Distance				= 0.4f;	// 全体攻撃だけは全員見れるギリギリまでズームする
								s_battleMgr.m_BGZoomController.SetUpValue(BG_Distance, 0.5f, m_targetPos);
							}
							else {
								s_battleMgr.m_BGZoomController.SetUpValue(BG_Distance, 0.5f, m_unit);
							}

							// A 1.5 second concentrate pause precedes the delayed attack.
							m_waitCnt			= 1.5f;

							m_localState			= eLocalState.WaitConcentrate;
						}
						else {
							// 集中エフェクトを消す
							if(m_ConcentrateEffectHandle != 0) {
								// A non-zero handle here means this pass follows the delayed final
								// hit played after WaitConcentrate.
								s_battleMgr.m_animEffectManager.Deactivate(m_ConcentrateEffectHandle);

								// 多段攻撃の最終段待ちだった攻撃を表示させる
								DispDelaySingleDamage();
							}
							m_ConcentrateEffectHandle	= 0;
							// The caster's icon is hidden while damage is shown.
							s_battleMgr.GetIconManager().SetAlpha(m_unit, 0.0f);

							// Per-target damage is shown when m_damage exists and is no longer
							// than m_targets, or when m_AttackNum is 1. Otherwise the combined
							// total is shown only when skipping or for effect ID 24, and in other
							// cases nothing here. Misses are always reported separately.
							if(((m_damage != null) && (m_damage.Length <= m_targets.Length)) ||
							   (m_AttackNum == 1)) {
								DispSingleDamage();
							}
							else if(m_bSkipEffect || m_skillElem.m_EffectID == 24) {
								DispCollectDamage();
								m_bSkipEffect = false;
							}

							// ミスは個別に出す
							DispMissMessage();

							// ユニットエフェクト中にダメージ計算が入っていた場合はユニットエフェクト側で
							// ダメージの表示を行うので、スキップさせる
							if(m_bSkillDamageInUnitEffect) {
								// Targets still mid-effect are told to skip; targets whose effect
								// already ended have their leftover handles deactivated and the
								// list cleared.
								for(int i = 0; i < m_targetNum; ++i) {
									if(m_targets[i].GetState() == BattleUnit.eState.UnitEffect) {
										m_targets[i].SkipUnitEffect(true);
									}
									else if(m_targets[i].effectHandle.Count > 0) {
										foreach(int handle in m_targets[i].effectHandle) {
											s_battleMgr.m_animEffectManager.Deactivate(handle);
										}
										m_targets[i].effectHandle.Clear();
									}
								}
							}

							// Damage numbers then get their fixed display time in WaitDamages.
							m_localState			= eLocalState.WaitDamages;
						}
					}
				}
				break;

				////////////////////////////////////////////////////////
				// 集中発動演出待ち
				case eLocalState.WaitConcentrate:
				{
					m_stateCnt += Time.deltaTime;

					// m_stateCnt was zeroed on entry, so this is a plain pause of m_waitCnt
					// seconds.
					if(m_stateCnt > m_waitCnt) {

						m_stateCnt = 0.0f;
						// Clearing m_bQuake lets WaitAreaAttack start a quake for the delayed hit.
						m_bQuake   = false;

						// Effect ID 24 returns to WaitFocusTargetPos, where the focus that was
						// held during the pause is now awaited. Any other ID raises
						// m_bDelayAttackEffect, restarts the damage count with true and plays
						// m_DelayEffectID back in WaitAreaAttack.
						if(m_skillElem.m_EffectID != 24) {
							// 多段攻撃の最終段だった場合は個別に表示する
							m_bDelayAttackEffect = true;

							SetStartDamageCnt(true);

							ActivateAttackSkillEffect(m_skillElem.m_DelayEffectID);
							m_localState = eLocalState.WaitAreaAttack;
						} else {
							m_localState = eLocalState.WaitFocusTargetPos;
						}
					}
				}
				break;

				////////////////////////////////////////////////////////
				// 連続攻撃待ち
				case eLocalState.WaitContinuousAttack:
				{
					m_stateCnt += Time.deltaTime;

					if(m_unit.GetState() == BattleUnit.eState.Idle) {

						m_stateCnt			= 0.0f;

						// When the caster goes idle, a positive m_Soldier means soldier
						// absorption: each target plays an effect toward the caster's cell with
						// 3.5 and the camera refocuses on the caster. Otherwise unit effects run
						// if IsUnitEffectDisp allows, or damage display follows directly.
						if(m_skillElem.m_Soldier > 0.0f) {
							for(int i = 0; i < m_targetNum; i++) {
								m_targets[i].UnitEffect(m_unit.GetGridPos(), 3.5f);
							}

							// Focus on the caster with 0.2 and 1.5 seconds instead of the skill's
							// own offset, since the absorbed amount appears at the caster.
							m_focusProc				= new PROC_GridFocusing(m_unit.GetGridPos(), 0.5f, 0.2f, 1.5f);
							m_localState			= eLocalState.WaitFocusPlayer;
						}
						else if(IsUnitEffectDisp()) {
							BattleSkillParam.eDispUnitEffect	dispType = UpdateUnitEffectState();
							float								wait = m_waitCnt;
							for(int i = 0; i < m_targetNum; i++) {
								float	ret_wait	= m_targets[i].UnitEffect(m_skillElem, 0, m_unit, dispType, (m_waitCnt * 0.9f), m_statusChange[i], m_targetPos, m_targets, i);
								if(ret_wait > wait) {
									wait	= ret_wait;
								}
							}
							if(wait > m_waitCnt) {
								m_waitCnt				= wait;	// 「保護解除」のようにm_waitCntより長い場合を考慮
							}

							m_localState			= eLocalState.WaitUnitEffect;
						}
						else{
							// Skip is re-armed before WaitDamages.
							m_bSkipEffect			= false;
							m_stateCnt				= 0.0f;
							m_localState			= eLocalState.WaitDamages;
						}
					}
					else if(s_battleMgr.pressFF && m_bSkipEffect == false && m_stateCnt > 0.5f) {
						Skip();
					}
				}
				break;

				////////////////////////////////////////////////////////
				// ダメージ終了待ち
				case eLocalState.WaitDamages:
				{
					m_stateCnt += Time.deltaTime;
					// Damage numbers get a fixed 1.5 seconds, then the caster returns to its idle
					// pose and the same three-way split as WaitContinuousAttack follows.
					if(m_stateCnt > 1.5f) {
						m_stateCnt			= 0.0f;

						m_unit.PlayIdleAnim_inSkill();

						if(m_skillElem.m_Soldier > 0.0f) {
							for(int i = 0; i < m_targetNum; i++) {
								m_targets[i].UnitEffect(m_unit.GetGridPos(), 3.5f);
							}

							m_focusProc				= new PROC_GridFocusing(m_unit.GetGridPos(), 0.5f, 0.2f, 1.5f);
							m_localState			= eLocalState.WaitFocusPlayer;
						}
						else if(IsUnitEffectDisp()) {
							BattleSkillParam.eDispUnitEffect	dispType = UpdateUnitEffectState();
							float								wait = m_waitCnt;
							for(int i = 0; i < m_targetNum; i++) {
								float	ret_wait	= m_targets[i].UnitEffect(m_skillElem, 0, m_unit, dispType, (m_waitCnt * 0.9f), m_statusChange[i], m_targetPos, m_targets, i);
								if(ret_wait > wait) {
									wait	= ret_wait;
								}
							}
							if(wait > m_waitCnt) {
								m_waitCnt				= wait;	// 「保護解除」のようにm_waitCntより長い場合を考慮
							}

							m_localState			= eLocalState.WaitUnitEffect;
						}
						else {
							// Outside the tutorial the grid clip adjustment is turned off and the
							// background panel re-enabled; in the tutorial both are left as they
							// are.
							if(TutorialMainManager.Instance == null) {
								s_battleMgr.GetGridManager().NoClipAdjust = false;
								s_battleMgr.m_bgPanel.enabled = true;
							}

							// Restores the normal view: battle icons transparent, every unit and
							// map chip shown, the message board hidden.
							s_battleMgr.GetUnitManager().SetAllBattleIconAlpha(s_battleMgr.GetIconManager(), 0.0f);
							DispAllUnit();
							DispAllMapChip();

							CommonBlackBoardController.Instance.Hide();
							m_localState			= eLocalState.FinishedUsingSkill;
						}
					}
				}
				break;

				////////////////////////////////////////////////////////
				// ユニットエフェクト待ち
				case eLocalState.WaitUnitEffect:
				{
					// waitAnimCnt counts targets whose effect animation has finished (Idle,
					// Disappear or Dead).
					int waitAnimCnt = 0;
					for(int i = 0; i < m_targetNum; ++i) {
						if((m_targets[i].GetState() == BattleUnit.eState.Idle) ||
							m_targets[i].GetState() == BattleUnit.eState.Disappear ||
							m_targets[i].GetState() == BattleUnit.eState.Dead) {
							++waitAnimCnt;
						}
					}

					// エフェクトのSE発動
					m_stateCnt			+= Time.deltaTime;
					// Each effect plays two sounds, at 0.1 s and 3.0 s, with m_bPlayedEffectSe
					// keeping each to one play; both flags are cleared when the next effect
					// starts. Because these share an if/else-if chain with the skip check,
					// fast-forward is only checked on frames where neither sound fires.
					if((m_bPlayedEffectSe[0] == false) &&
						(m_stateCnt > 0.1f)) {
						m_bPlayedEffectSe[0] = true;
						if(m_unitEffectState[m_unitEffectState_index] == BattleSkillParam.eDispUnitEffect.Recovery) {
							SoundManager.Instance.PlaySe((int)SoundManager.eSE.reactions18, 1.0f, 1.0f);
						}
						else {
							SoundManager.Instance.PlaySe((int)SoundManager.eSE.reactions19, 1.0f, 1.0f);	// プラススキル演出音
						}
					}
					else if((m_bPlayedEffectSe[1] == false) &&
						(m_stateCnt > 3.0f)) {
						m_bPlayedEffectSe[1] = true;
						if(m_unitEffectState[m_unitEffectState_index] == BattleSkillParam.eDispUnitEffect.Recovery) {
							// HPの反映
							for(int i = 0; i < m_targetNum; ++i) {
								// Recovery amounts are added to HP at the 3 second mark and capped
								// at maxHP, e.g. HP 80, max 100 and heal 35 give 100; non-positive
								// amounts are skipped but every target's gauge is refreshed.
								if(m_damage != null && m_damage[i] > 0) {
									m_targets[i].HP += (int)(m_damage[i]);
									if(m_targets[i].HP > m_targets[i].maxHP) {
										m_targets[i].HP = m_targets[i].maxHP;
									}
								}
								s_battleMgr.GetIconManager().ChangeGageDisp(m_targets[i]);
							}

							SoundManager.Instance.PlaySe((int)SoundManager.eSE.reactions16, 1.0f, 1.0f);
						}
						else {
							SoundManager.Instance.PlaySe((int)SoundManager.eSE.reactions14, 1.0f, 1.0f);
						}
					}
					else if(s_battleMgr.pressFF && m_bSkipEffect == false && m_stateCnt > 0.5f) {
						Skip();
					}

					// 効果値アイコンのオフセット処理
					if(m_Offsetting == false) {
						if((m_unitEffectState[m_unitEffectState_index] == BattleSkillParam.eDispUnitEffect.PowerUp) ||
						   (m_unitEffectState[m_unitEffectState_index] == BattleSkillParam.eDispUnitEffect.PowerDown) ||
						   (m_unitEffectState[m_unitEffectState_index] == BattleSkillParam.eDispUnitEffect.UpTolerance) ||
						   (m_unitEffectState[m_unitEffectState_index] == BattleSkillParam.eDispUnitEffect.DownTolerance)) {
							if(m_waitCnt - m_stateCnt < 0.75f) {
								bool isOffsetting	= false;
								for(int i = 0; i < m_targetNum; i++) {
									bool tween		= s_battleMgr.GetIconManager().PlayIconTween(m_targets[i], m_skillElem, m_unitEffectState[m_unitEffectState_index], m_statusChange[i]);
									if(tween) {
										s_battleMgr.GetIconManager().SetAlpha(m_targets[i], 1.0f);
										isOffsetting	= true;
									}
								}
								if(isOffsetting) {
									m_waitCnt++;
								}
								m_Offsetting = true;
							}
						}
					}

					// 状態キャンセルのときのみ
					if(m_unitEffectState[m_unitEffectState_index] == BattleSkillParam.eDispUnitEffect.CancelState) {
						// Past 7/8 of the wait (2.625 s of 3 s), targets whose icon tween has
						// ended get their status icon set and their status change record
						// recalculated; this happens on every frame after that point.
						if(m_stateCnt > m_waitCnt * 7 / 8) {
							for(int i = 0; i < m_targetNum; i++) {
								if(s_battleMgr.GetIconManager().IsEndIconTween(m_targets[i])) {
									s_battleMgr.GetIconManager().SetPUPIcon(m_targets[i], m_statusChange[i]);
									StatusChangeRecord[] record = m_targets[i].statusChangeRecord;
									s_battleMgr.calcStatusChangeRecord(m_skillElem, m_statusChange[i], m_unit.userID, m_unit.deckID, ref record);
									m_targets[i].statusChangeRecord = record;
								}
							}
						}
					}

					// Advances when all targets are done and the wait has passed, or
					// unconditionally one second after it, e.g. m_waitCnt 3.0 forces the move at
					// 4.0 s.
					if((waitAnimCnt >= m_targetNum && m_stateCnt > m_waitCnt) || m_stateCnt > m_waitCnt + 1.0f) {
						m_bSkipEffect			= false;

						if((m_unitEffectState[m_unitEffectState_index] == BattleSkillParam.eDispUnitEffect.ScoutAreaExtend) ||
						   (m_unitEffectState[m_unitEffectState_index] == BattleSkillParam.eDispUnitEffect.ScoutAreaNarrow)) {
							// The visibility map is refreshed for the first target's corps using
							// m_ScoutArea, so this relies on at least one target.
							s_battleMgr.UpdateVisibleMap(m_targets[0].corps, false, m_targets, m_skillElem.m_ScoutArea);
						}

						// UpdateUnitEffectState steps to the next display type, and only
						// NoDispEffect ends the chain. If any target cannot take a cancel, nothing
						// starts and m_stateCnt is not reset, so the next frame passes the check
						// again and steps past it.
						BattleSkillParam.eDispUnitEffect	dispType = UpdateUnitEffectState();
						if(dispType != BattleSkillParam.eDispUnitEffect.NoDispEffect) {
							bool isCancelUnavailable = false;
							if(dispType == BattleSkillParam.eDispUnitEffect.CancelState) {
								for(int i = 0; i < m_targetNum; ++i) {
									if(m_targets[i].IsCancelSkillAvailable(m_skillElem) == false) {
										isCancelUnavailable = true;
										break;
									}
								}
							}

							if(isCancelUnavailable == false) {
								m_stateCnt				= 0.0f;

								float						wait = m_waitCnt;
								for(int i = 0; i < m_targetNum; i++) {
									// 次のエフェクト開始時にスキップする
									if(m_targets[i].GetState() == BattleUnit.eState.UnitEffect) {
										m_targets[i].SkipUnitEffect(true);
									}
									else {
										foreach(int handle in m_targets[i].effectHandle) {
											s_battleMgr.m_animEffectManager.Deactivate(handle);
										}
										m_targets[i].effectHandle.Clear();
									}

									s_battleMgr.GetIconManager().SetAlpha(m_targets[i], 0.0f);

									float	ret_wait	= 0.0f;
									if(m_damage != null)
										ret_wait	= m_targets[i].UnitEffect(m_skillElem, m_damage[i], m_unit, dispType, (m_waitCnt * 0.9f), m_statusChange[i], m_targetPos, m_targets, i);
									else
										ret_wait	= m_targets[i].UnitEffect(m_skillElem, 0,           m_unit, dispType, (m_waitCnt * 0.9f), m_statusChange[i], m_targetPos, m_targets, i);

									if(ret_wait > wait) {
										wait	= ret_wait;
									}
								}
								if(wait > m_waitCnt) {
									m_waitCnt				= wait;	// 「保護解除」のようにm_waitCntより長い場合を考慮
								}

								m_bPlayedEffectSe[0]	= false;
								m_bPlayedEffectSe[1]	= false;
							}
						}
						else {
							// With no effects left, each target gets its status change, a stopped
							// effect, its status icon, a doom count from m_Turn and an updated
							// status change record.
							for(int i = 0; i < m_targetNum; ++i) {
								m_targets[i].SetStatusChange(m_statusChange[i]);

								// 次のエフェクト開始時にスキップする
								if(m_targets[i].GetState() == BattleUnit.eState.UnitEffect) {
									m_targets[i].SkipUnitEffect(true);
								}
								else {
									foreach(int handle in m_targets[i].effectHandle) {
										s_battleMgr.m_animEffectManager.Deactivate(handle);
									}
									m_targets[i].effectHandle.Clear();
								}

								s_battleMgr.GetIconManager().SetPUPIcon(m_targets[i], m_statusChange[i]);
								m_targets[i].SetDoomCnt(m_skillElem.m_Turn);

								// 状態変化記録の追加
								StatusChangeRecord[] record = m_targets[i].statusChangeRecord;
								// In the tutorial the target's record is replaced by a single
								// fixed entry for the player before recalculation.
								if(TutorialMainManager.Instance != null)
								{
									record = new StatusChangeRecord[1];
									record[0] = new StatusChangeRecord();
									record[0].changeType = 0;
									record[0].deck_id = 0;
									record[0].user_id = s_battleMgr.playerID;
									record[0].turn = 3;
								}

								s_battleMgr.calcStatusChangeRecord(m_skillElem, m_statusChange[i], m_unit.userID, m_unit.deckID, ref record);
								m_targets[i].statusChangeRecord = record;
							}

							s_battleMgr.GetUnitManager().SetAllBattleIconAlpha(s_battleMgr.GetIconManager(), 0.0f);

							// パワーアップスキルだったら、 その段階でのステータスをUnitStatusに反映させる
							if(m_skillElem.m_Type == BattleSkillParam.eSkillType.PowerUp) {
								// The caster's status window is updated only when the caster is
								// among the targets, using the first target's status change.
								if(m_bSelfInTargets) {
									s_battleMgr.GetUnitStatusWindow(m_unit).UpdateInfo(m_unit, m_statusChange[0]);
								}
							}

							// The tutorial pauses the process instead of restoring the grid clip
							// and background panel.
							if(TutorialMainManager.Instance != null)
								s_battleMgr.pauseProc = true;
							else
							{
								s_battleMgr.GetGridManager().NoClipAdjust = false;
								s_battleMgr.m_bgPanel.enabled = true;
							}
							
							DispAllUnit();
							DispAllMapChip();
							s_battleMgr.HideSkillArea(false);
							CommonBlackBoardController.Instance.Hide();
							m_localState			= eLocalState.FinishedUsingSkill;
						}
					}
				}
				break;

				////////////////////////////////////////////////////////
				// 変身エフェクト
				case eLocalState.DispSmokeEffect:
				{
					// Counts targets whose smoke animation has finished.
					int waitAnimCnt = 0;
					for(int i = 0; i < m_targetNum; ++i) {
						if((m_targets[i].GetState() == BattleUnit.eState.Idle) ||
							m_targets[i].GetState() == BattleUnit.eState.Disappear ||
							m_targets[i].GetState() == BattleUnit.eState.Dead) {
							++waitAnimCnt;
						}
					}

					// Time counts only once the first target's smoke has started, so the 0.3 s
					// wait is measured from the smoke, not from entering the state.
					if(m_targets[0].IsStartedSmoke()) {
						// 煙のエフェクトが発動済みであればウエイトをプラス
						m_stateCnt += Time.deltaTime;
					}

					if(waitAnimCnt >= m_targetNum || m_stateCnt > m_waitCnt) {

						// ここから変身する
						if(m_skillElem.m_ChangeJob != CardParam.eJobType.eInvalid) {
							for(int i = 0; i < m_targetNum; i++) {
								foreach(int handle in m_targets[i].effectHandle) {
									s_battleMgr.m_animEffectManager.Deactivate(handle);
								}
								m_targets[i].effectHandle.Clear();

								if(m_targets[i].jobType != m_skillElem.m_ChangeJob) {
									m_targets[i].ChangeJob(m_skillElem.m_ChangeJob);
								}
								else {
									// 職が変わらない場合は元の職に戻す
									CardParam.Element elem	= CardParam.Get(m_targets[i].cardData[0].cardID);
									m_targets[i].ChangeJob(elem.m_JobType);
								}
								m_targets[i].StateToIdle();
							}
							SetScrollChangeJobMessage();
						}
						else if((m_skillElem.m_StateChange & (1 << (int)BattleSkillParam.eStateChange.Ambush)) != 0) {	// 伏兵
							for(int i = 0; i < m_targetNum; i++) {
								foreach(int handle in m_targets[i].effectHandle) {
									s_battleMgr.m_animEffectManager.Deactivate(handle);
								}
								m_targets[i].effectHandle.Clear();

								m_targets[i].StateToIdle();
								m_targets[i].SetStatusChange(m_statusChange[i]);
								m_targets[i].ResetColor();
							}
							SetScrollAmbushMessage();
						}
						
						// The scroll message from either branch gets 4.5 seconds in WaitScroll.
						m_stateCnt				= 0.0f;
						m_waitCnt				= 4.5f;

						m_localState			= eLocalState.WaitScroll;
					}
				}
				break;

				////////////////////////////////////////////////////////
				// フォーカスの終了を待つ
				case eLocalState.WaitFocusPlayer:
				{
					// With the camera on the caster, its icon and status are shown; on normal
					// regulation its own cell is marked 1 in m_SkillAreaArray before tinting, and
					// WaitAbsorbSoldier later sets it to -1.
					if(m_focusProc.isFinished == true) {
						s_battleMgr.GetIconManager().SetAlpha(m_unit, 1.0f);
						s_battleMgr.DispUnitStatus(m_unit);

						if(BattleEntryInfo.regulation.environment == (int)GameServer.eBattleEnvironment.Normal)
						{
							s_battleMgr.m_SkillAreaArray[(int)(m_unit.GetGridPos().x)][(int)(m_unit.GetGridPos().y)] = 1;
							s_battleMgr.SetColorToAreaMapChip(0.5f);
						}
						s_battleMgr.GetUnitManager().SetUnDispAllUnit_withOutTarget(new BattleUnit[]{m_unit}, true);

						// The total is the sum of m_damage, or of every hit in m_multiDamage when
						// m_damage is null; the number shown is that total times m_Soldier,
						// truncated, e.g. 120 and 0.25 show 30.
						int	damageTotal		= 0;
						if(m_damage != null) {
							for(int i = 0; i < m_damage.Length; i++) {
								damageTotal	+= m_damage[i];
							}
						}
						else {
							for(int i = 0; i < m_multiDamage.Length; i++) {
								if(m_multiDamage[i].Length == 0)
									continue;

								for(int j = 0; j < m_multiDamage[i].Length; j++) {
									damageTotal += m_multiDamage[i][j];
								}
							}
						}

						// The number sits at the caster's cell position shifted by half of the
						// grid's x and y axes.
						Vector3 dispPos = s_battleMgr.m_GridManager.GridPosToBGPos(m_unit.GetGridPos());
						Vector3 offsetVec = (s_battleMgr.m_GridManager.xAxis + s_battleMgr.m_GridManager.yAxis) / 2;
						dispPos += offsetVec;
						BattleAnimEffectManager.Instance.ActivateNumericsEffect((int)(damageTotal * m_skillElem.m_Soldier), 0.0f, dispPos, 
																				BattleMainManager.Instance.m_battleEffectRoot, NumericsEffect.eNumColor.Recovery, 0.125f);

						// The effect state is advanced here so WaitAbsorbSoldier's own call moves
						// on to the next display type.
						UpdateUnitEffectState();
						m_stateCnt				= 0.0f;
						m_localState			= eLocalState.WaitAbsorbSoldier;
					}
				}
				break;

				////////////////////////////////////////////////////////
				// 兵士吸収
				case eLocalState.WaitAbsorbSoldier:
				m_stateCnt += Time.deltaTime;
				// A sound at 0.1 s; at 1.0 s the absorbed soldiers are added to the caster's HP
				// and capped, e.g. HP 50 of 100 with total 200 and m_Soldier 0.5 would reach 150
				// and is capped to 100.
				if((m_bPlayedEffectSe[0] == false) &&
					(m_stateCnt > 0.1f)) {
					SoundManager.Instance.PlaySe((int)SoundManager.eSE.reactions18, 1.0f, 1.0f);
					m_bPlayedEffectSe[0] = true;
				}
				if((m_bPlayedEffectSe[1] == false) &&
					(m_stateCnt > 1.0f)) {

					m_bPlayedEffectSe[1] = true;
					int	damageTotal		= 0;
					if(m_damage != null) {
						for(int i = 0; i < m_damage.Length; i++) {
							damageTotal	+= m_damage[i];
						}
					}
					else {
						for(int i = 0; i < m_multiDamage.Length; i++) {
							if(m_multiDamage[i].Length == 0)
								continue;

							for(int j = 0; j < m_multiDamage[i].Length; j++) {
								damageTotal += m_multiDamage[i][j];
							}
						}
					}

					int prev = m_unit.HP;
					m_unit.HP += (int)(damageTotal * m_skillElem.m_Soldier);
					if(m_unit.HP > m_unit.maxHP) {
						m_unit.HP = m_unit.maxHP;
					}
					s_battleMgr.GetIconManager().ChangeGageDisp(m_unit);
					// East units animate the east status window from the previous HP; any other
					// corps uses the west window.
					if(m_unit.corps == BattleUtil.eCorps.East) {
						BattleMainManager.Instance.m_eastUnitStatusWindow.AnimDamageGage(m_unit, prev);
					} else {
						BattleMainManager.Instance.m_westUnitStatusWindow.AnimDamageGage(m_unit, prev);
					}

					SoundManager.Instance.PlaySe((int)SoundManager.eSE.reactions16, 1.0f, 1.0f);
				}

				// The caster's animation counts as complete once it is Idle, Disappear or Dead.
				bool isCompleteAnimation = false;
				if( (m_unit.GetState() == BattleUnit.eState.Idle) ||
					 m_unit.GetState() == BattleUnit.eState.Disappear ||
					 m_unit.GetState() == BattleUnit.eState.Dead) {
					isCompleteAnimation = true;
				}

				if((isCompleteAnimation && m_stateCnt > m_waitCnt) || m_stateCnt > m_waitCnt + 1.0f) {
					m_bSkipEffect			= false;

					if(m_unit.GetState() == BattleUnit.eState.UnitEffect) {
						m_unit.SkipUnitEffect(true);
					}

					BattleSkillParam.eDispUnitEffect	dispType = UpdateUnitEffectState();
					// Further effects run only when UpdateUnitEffectState yields a type and
					// IsUnitEffectDisp agrees; a blocked cancel leaves the state unchanged for the
					// next frame to step past.
					if(dispType != BattleSkillParam.eDispUnitEffect.NoDispEffect && IsUnitEffectDisp()) {
						bool isCancelUnavailable = false;
						if(dispType == BattleSkillParam.eDispUnitEffect.CancelState) {
							for(int i = 0; i < m_targetNum; ++i) {
								if(m_targets[i].IsCancelSkillAvailable(m_skillElem) == false) {
									isCancelUnavailable = true;
									break;
								}
							}
						}

						if(isCancelUnavailable == false) {
							m_stateCnt				= 0.0f;

							// Only the targets stay visible now; unlike the earlier arrays, the
							// caster is not appended.
							BattleUnit[] effectTargets = new BattleUnit[m_targets.Length];
							for(si = 0; si < m_targets.Length; si++) {
								effectTargets[si] = m_targets[si];
							}
							s_battleMgr.GetUnitManager().SetUnDispAllUnit_withOutTarget(effectTargets, true);

							float						wait = m_waitCnt;
							for(int i = 0; i < m_targetNum; i++) {
								float	ret_wait	= 0.0f;
								if(m_damage != null)
									ret_wait	= m_targets[i].UnitEffect(m_skillElem, m_damage[i], m_unit, dispType, (m_waitCnt * 0.9f), m_statusChange[i], m_targetPos, m_targets, i);
								else
									ret_wait	= m_targets[i].UnitEffect(m_skillElem, 0, 		   m_unit, dispType, (m_waitCnt * 0.9f), m_statusChange[i], m_targetPos, m_targets, i);

								if(ret_wait > wait) {
									wait	= ret_wait;
								}
							}
							if(wait > m_waitCnt) {
								m_waitCnt				= wait;	// 「保護解除」のようにm_waitCntより長い場合を考慮
							}

							m_bPlayedEffectSe[0]	= false;
							m_bPlayedEffectSe[1]	= false;
							m_localState			= eLocalState.WaitUnitEffect;
						}
					}
					else {
						// Outside the tutorial the clip and background are restored, while the
						// tutorial pauses the process; either way the caster's cell mark is reset
						// to -1.
						if(TutorialMainManager.Instance == null) {
							s_battleMgr.GetGridManager().NoClipAdjust = false;
							s_battleMgr.m_bgPanel.enabled = true;
						}
						else {
							s_battleMgr.pauseProc = true;
						}
						s_battleMgr.m_SkillAreaArray[(int)(m_unit.GetGridPos().x)][(int)(m_unit.GetGridPos().y)] = -1;

						s_battleMgr.GetUnitManager().SetAllBattleIconAlpha(s_battleMgr.GetIconManager(), 0.0f);
						DispAllUnit();
						DispAllMapChip();

						CommonBlackBoardController.Instance.Hide();
						m_localState			= eLocalState.FinishedUsingSkill;
					}
				}
				break;

				////////////////////////////////////////////////////////
				// スクロールの終了を待つ
				case eLocalState.WaitScroll:
				m_stateCnt += Time.deltaTime;
				// After the 4.5 seconds set by DispSmokeEffect, a scroll still on screen is
				// unpaused. The clip and background are then restored on this path even in the
				// tutorial.
				if(m_stateCnt > m_waitCnt) {
					if(ScrollDirectionController.Instance.IsDisp()) {
						ScrollDirectionController.Instance.PauseOff();
					}

					s_battleMgr.GetGridManager().NoClipAdjust = false;
					s_battleMgr.m_bgPanel.enabled = true;
					s_battleMgr.GetUnitManager().SetAllBattleIconAlpha(s_battleMgr.GetIconManager(), 0.0f);
					DispAllUnit();
					DispAllMapChip();

					CommonBlackBoardController.Instance.Hide();
					m_localState			= eLocalState.FinishedUsingSkill;
				}
				break;
			}
		}
	}
}
