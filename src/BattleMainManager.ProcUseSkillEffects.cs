/*
 * Turns a skill's parameter record into timed presentation for PROC_UseSkill: which on-unit
 * effects to show and for how long, which attack effect to spawn, when each hit's damage display
 * starts, and which camera quake and sounds to fire. All methods work through the process's shared
 * fields, chiefly m_skillElem, m_unit, m_targets, m_waitCnt, m_QuakeCnt and m_SkillEffectHandle.
 * ActivateAttackSkillEffect and StartQuake branch on the same effect IDs, and several cases are
 * split between them: a sprite hidden or a black board shown in the first is restored or hidden
 * again in the second. Damage-return skills (m_PDamageRate above zero) skip the effect switch in
 * the first and all quake work in the second. Case 13 of the effect switch passes
 * m_StartDamageCnt, so it uses whatever SetStartDamageCnt last stored.
 */
using UnityEngine;
using System;
//================================================================================
// Summary: 戦闘メインマネージャ
//================================================================================
public partial class BattleMainManager : MonoBehaviour
{
	//================================================================================
	// 必殺発動(Unit攻撃に伴う硬直無しバージョン)
	//================================================================================
	private partial class PROC_UseSkill : ProcessBase
	{
		#region private members

		/// <summary>
		/// Builds a 2D offset that moves along one axis by half of (m_unit.skillAreaID -
		/// TWGRP_StateWnd), chosen by which of four diagonal directions the unit faces: eLB lowers
		/// x, eRB lowers y, eLT raises y and eRT raises x. For example, a difference of 4 while
		/// facing eRT gives (2, 0). Any other direction returns (0, 0).
		/// </summary>
		private UnityEngine.Vector2 GetLineSkillCenteringOffset()
		{
			UnityEngine.Vector2 offset = new UnityEngine.Vector2(0, 0);
			switch (m_unit.GetDirection())
			{
				case GridableObject.eDirection.eLB: offset.x -= (m_unit.skillAreaID - TWGRP_StateWnd) / 2; break;
				case GridableObject.eDirection.eLT: offset.y += (m_unit.skillAreaID - TWGRP_StateWnd) / 2; break;
				case GridableObject.eDirection.eRB: offset.y -= (m_unit.skillAreaID - TWGRP_StateWnd) / 2; break;
				case GridableObject.eDirection.eRT: offset.x += (m_unit.skillAreaID - TWGRP_StateWnd) / 2; break;
				default: break;
			}
			return (offset);
		}
		
		/// <summary>
		/// Walks a queue of on-unit effect kinds, one per call. When m_unitEffectState is empty on
		/// entry, it fills that list and the parallel m_unitEffectState_waitCnt list from
		/// m_skillElem and sets the index to 0. Each later call advances the index by one. The
		/// entry at the index is returned and its wait time is copied to m_waitCnt; past the end it
		/// returns NoDispEffect. If the skill yields no entries, the list stays empty, so each call
		/// re-runs the build, adds nothing and returns NoDispEffect.
		/// </summary>
		private BattleSkillParam.eDispUnitEffect UpdateUnitEffectState()
		{
			// The PowerUp starting value is always replaced by one of the two branches at the end.
			BattleSkillParam.eDispUnitEffect result_effect = BattleSkillParam.eDispUnitEffect.PowerUp;
			if (m_unitEffectState.Count == 0)
			{
				int cnt_CancelState = BattleSkillParam.GetCnt_ChangeCancelSkill(m_skillElem);
				int cnt_PowerUpStatus = BattleSkillParam.GetCnt_PowerUpStatus(m_skillElem);
				int cnt_PowerDownStatus = BattleSkillParam.GetCnt_PowerDownStatus(m_skillElem);
				int cnt_UpToleranceSkill = BattleSkillParam.GetCnt_UpToleranceSkill(m_skillElem);
				int cnt_DownToleranceSkill = BattleSkillParam.GetCnt_DownToleranceSkill(m_skillElem);

				// The two lists must stay the same length and in the same order, because the index
				// below reads both at once; every block that adds a wait time adds its effect kind
				// right after it.
				m_unitEffectState_index = 0;

				// ユニット表示
				if (m_skillElem.m_ScoutArea != 0)
				{
					// Only values above 2 give the extend effect and only 1 gives the narrow one;
					// 2 and negative values add nothing. The narrow entry takes its time from
					// BattleUnitEffect_ChangeTurn, while the other entries here use
					// BattleUnitEffect_ChangeScoutArea.
					if (m_skillElem.m_ScoutArea > 2)
					{
						m_unitEffectState_waitCnt.Add(BattleUnitEffect_ChangeScoutArea.EFFECT_TIME);
						m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.ScoutAreaExtend);

					}
					else if (m_skillElem.m_ScoutArea == 1)
					{
						m_unitEffectState_waitCnt.Add(BattleUnitEffect_ChangeTurn.EFFECT_TIME);
						m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.ScoutAreaNarrow);

					}
					else { /* no effect */ }
				}

				// A positive turn change queues UpEffectTurn and a negative one queues
				// DownEffectTurn, both with the scout-area effect time.
				if (m_skillElem.m_ChangeTurn != 0)
				{
					if (m_skillElem.m_ChangeTurn > 0)
					{
						m_unitEffectState_waitCnt.Add(BattleUnitEffect_ChangeScoutArea.EFFECT_TIME);
						m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.UpEffectTurn);

					}
					else if (m_skillElem.m_ChangeTurn < 0)
					{
						m_unitEffectState_waitCnt.Add(BattleUnitEffect_ChangeScoutArea.EFFECT_TIME);
						m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.DownEffectTurn);
					}
					else { /* no effect */ }
				}

				//==========
				// 悪無効
				//==========
				if ((m_skillElem.m_StateChange & 32) != 0)
				{
					// Bit 32 of m_StateChange also queues a DownEffectTurn entry, so a skill with
					// both a negative turn change and this bit queues that kind twice.
					m_unitEffectState_waitCnt.Add(BattleUnitEffect_ChangeScoutArea.EFFECT_TIME);
					m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.DownEffectTurn);
				}

				// For skills with a soldier value, any damage rate or return-damage rate makes the
				// entry an absorb with a 2 second wait; otherwise it is a recovery with 3.5
				// seconds.
				if (m_skillElem.m_Soldier > 0)
				{
					if (m_skillElem.m_DamageRate > 0 || m_skillElem.m_PDamageRate > 0)
					{
						//==========
						// 吸収
						//==========
						m_unitEffectState_waitCnt.Add(2f);
						m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.Absorb);
					}
					else
					{
						//==========
						// 回復
						//==========
						m_unitEffectState_waitCnt.Add(3.5f);
						m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.Recovery);
					}
				}

				//==========
				// 悪化無効
				//==========
				if (cnt_CancelState > 0)
				{
					// The wait grows with the number of cancelled states: 2 seconds plus
					// UNIT_CENTERING_SEC for each state.
					m_unitEffectState_waitCnt.Add(2f + cnt_CancelState * UNIT_CENTERING_SEC);
					m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.CancelState);
				}

				if (cnt_PowerUpStatus > 0)
				{
					// Each extra status past the first adds 0.95 seconds, so 3 raised statuses
					// give 3.5 + 2 × 0.95 = 5.4 seconds. The two tolerance blocks below use the
					// same step from a 4 second base.
					m_unitEffectState_waitCnt.Add(3.5f + ((cnt_PowerUpStatus - 1) * 0.95f));
					m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.PowerUp);
				}

				if (cnt_PowerDownStatus > 0)
				{
					m_unitEffectState_waitCnt.Add(3.5f + ((cnt_PowerDownStatus - 1) * 0.95f));
					m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.PowerDown);
				}

				if (cnt_UpToleranceSkill > 0)
				{
					m_unitEffectState_waitCnt.Add(4f + ((cnt_UpToleranceSkill - 1) * 0.95f));
					m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.UpTolerance);
				}

				if (cnt_DownToleranceSkill > 0)
				{
					m_unitEffectState_waitCnt.Add(4f + ((cnt_DownToleranceSkill - 1) * 0.95f));
					m_unitEffectState.Add(BattleSkillParam.eDispUnitEffect.DownTolerance);
				}
			}
			else
			{
				// Later calls only step forward; the lists are rebuilt only when m_unitEffectState
				// is empty on entry.
				++m_unitEffectState_index;
			}
				
			if (m_unitEffectState_index >= m_unitEffectState.Count)
			{
				result_effect = BattleSkillParam.eDispUnitEffect.NoDispEffect;
			}
			else
			{
				result_effect = m_unitEffectState[m_unitEffectState_index];
				// The last queued effect gets 10% extra wait, so the 5.4 second power-up above
				// becomes 5.94 seconds when it is last.
				if (m_unitEffectState_index == m_unitEffectState.Count - 1)
				{
					m_waitCnt = m_unitEffectState_waitCnt[m_unitEffectState_index] * 1.1f;
				}
				else
				{
					m_waitCnt = m_unitEffectState_waitCnt[m_unitEffectState_index];
				}
				// m_Offsetting is cleared only when an effect is returned; at the end of the queue
				// it keeps its value.
				m_Offsetting = false;
			}
			return result_effect;
		}

		/// <summary>
		/// Spawns the attack visual chosen by effID, stores its handle or handles in
		/// m_SkillEffectHandle, and sets m_waitCnt and m_QuakeCnt for that effect. An effID not
		/// listed leaves the handles and both counters untouched. Cases 13 and 20 spawn no effect;
		/// instead, each target plays its own UnitEffect and m_bSkillDamageInUnitEffect is set.
		/// </summary>
		private void ActivateAttackSkillEffect(int effID)
		{
			// The effect is scaled to the background's current zoom, except for all-range skills,
			// which always use 1.
			float zoomValue = BattleMainManager.Instance.m_BGZoomController.GetCurrentValue();
			if (m_unit.skillAreaID == BattleSkillParam.SkillAllRange_All)
			{
				zoomValue = 1;
			}

			// Damage-return skills bypass the switch: each of the first m_targetNum targets plays
			// its own unit effect with a single 2 second entry, m_QuakeCnt is 0, and no handle is
			// stored. StartQuake returns early under the same condition.
			if (m_skillElem.m_PDamageRate > 0)
			{
				m_bSkillDamageInUnitEffect = true;
				m_waitCnt = 3.5f;
				m_QuakeCnt = 0;
				for (int i = 0; i < m_targetNum; ++i)
				{
					m_targets[i].UnitEffect(m_skillElem, 0f, i, new float[1] { 2f }, UnityEngine.Vector3.zero, 0);
				}
				return;
			}

			// While the delayed part of the attack plays, the effect shows the full m_AttackNumMax
			// hits instead of the base m_AttackNum.
			int atkNum = m_bDelayAttackEffect == false 
				? m_skillElem.m_AttackNum 
				: m_skillElem.m_AttackNumMax;

			switch(effID)
			{
				// Cases 1, 2, 3 and 6 spawn area effects centred on the target tile's world
				// position, with different m_QuakeCnt values; cases 1 and 6 make the same call,
				// and cases 16 to 19 below repeat case 3 exactly.
				case 1 :
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateAreaRushAttackEffect
						(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							zoomValue,
							m_skillElem,
							m_unit, m_targetPos, m_targets, 0, atkNum
						);
					m_waitCnt = 3.5f;
					m_QuakeCnt = 0.7f;
					break;
				case 2 :
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateAreaArrowAttackEffect
						(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							zoomValue,
							m_skillElem,
							m_unit, m_targetPos, m_targets, 0, atkNum
						);
					m_waitCnt = 3.5f;
					m_QuakeCnt = 0.5f;
					break;
				case 3 :
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateAreaGunAttackEffect
						(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position, 
							zoomValue, 
							m_skillElem, 
							m_unit, m_targetPos, m_targets, 0, atkNum
						);  
					m_waitCnt = 3.5f;
					m_QuakeCnt = 0.8f;
					break;
				case 4 :
					// The cutting and thrust effects take no zoom value, unlike the area effects.
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateCuttingAttackEffect
						(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position, 
							m_skillElem, atkNum
						);  
					m_waitCnt = 1.7f;
					m_QuakeCnt = 1.5f;
					break;
				case 5 :
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateThrustRushEffect
						(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							m_unit,
							m_skillElem, atkNum
						);
					m_waitCnt = 2.8f;
					m_QuakeCnt = 0.2f;
					break;
				case 8 :
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateTornadoEffect(
							UnityEngine.Vector3.zero,
							m_unit, m_skillElem, atkNum
						);
					// The tornado, through-arrow and cannon cases play a sound here at spawn, in
					// addition to whatever StartQuake plays for them.
					SoundManager.Instance.PlaySe(10, 1f, 0.6666667f);

					m_waitCnt = 3.5f;
					m_QuakeCnt = 1.5f;
					break;
				case 6:
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateAreaRushAttackEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							zoomValue,
							m_skillElem,
							m_unit, m_targetPos, m_targets, 0, atkNum
						);
					m_waitCnt = 3.5f;
					m_QuakeCnt = 0.6f;
					break;
				case 7 :
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateThroughArrowEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							zoomValue,
							m_skillElem,
							m_unit);
					SoundManager.Instance.PlaySe(15, 1f, 1f);
					m_waitCnt = 2f;
					m_QuakeCnt = 0f;
					break;
				case 9:
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateRiseLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							m_unit.GetDirection(), m_unit.skillAreaID, 
							m_skillElem, atkNum);
					m_waitCnt = 1.5f;
					m_QuakeCnt = 0.35f;
					break;
				case 10:
					// For line-shaped areas, one wave follows the unit's facing. The checks after
					// this are a separate chain: horizontal areas add waves toward eLB and eRT,
					// vertical areas toward eLT and eRB, and cross areas fill four handles with
					// all four directions. An area ID in none of these ranges spawns nothing but
					// still sets the timings below.
					if (m_unit.skillAreaID >= BattleSkillParam.SkillAreaLine_FirstID
						&& m_unit.skillAreaID <= BattleSkillParam.SkillAreaLine_FinalID
						)
					{
						m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
							.ActivateWaveLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							m_unit.GetDirection(), m_unit.skillAreaID,
							m_skillElem, atkNum);
					}
					if (m_unit.skillAreaID >= BattleSkillParam.SkillAreaHorizontal_FirstID 
						&& m_unit.skillAreaID <= BattleSkillParam.SkillAreaHorizontal_FinalID)
					{
						m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
							.ActivateWaveLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							GridableObject.eDirection.eLB, m_unit.skillAreaID,
							m_skillElem, atkNum);
						m_SkillEffectHandle[1] = s_battleMgr.m_animEffectManager
							.ActivateWaveLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							GridableObject.eDirection.eRT, m_unit.skillAreaID,
							m_skillElem, atkNum);
					}
					else if (m_unit.skillAreaID >= BattleSkillParam.SkillAreaVertical_FirstID 
						&& m_unit.skillAreaID <= BattleSkillParam.SkillAreaVertical_FinalID)
					{
						m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
							.ActivateWaveLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							GridableObject.eDirection.eLT, m_unit.skillAreaID,
							m_skillElem, atkNum);
						m_SkillEffectHandle[1] = s_battleMgr.m_animEffectManager
							.ActivateWaveLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							GridableObject.eDirection.eRB, m_unit.skillAreaID,
							m_skillElem, atkNum);
					}
					else if (m_unit.skillAreaID >= BattleSkillParam.SkillAreaCross_FirstID 
						&& m_unit.skillAreaID <= BattleSkillParam.SkillAreaCross_FinalID)
					{
						m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
							.ActivateWaveLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							GridableObject.eDirection.eLT, m_unit.skillAreaID,
							m_skillElem, atkNum);
						m_SkillEffectHandle[1] = s_battleMgr.m_animEffectManager
							.ActivateWaveLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							GridableObject.eDirection.eRB, m_unit.skillAreaID,
							m_skillElem, atkNum);
						m_SkillEffectHandle[2] = s_battleMgr.m_animEffectManager
							.ActivateWaveLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							GridableObject.eDirection.eLB, m_unit.skillAreaID,
							m_skillElem, atkNum);
						m_SkillEffectHandle[3] = s_battleMgr.m_animEffectManager
							.ActivateWaveLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							GridableObject.eDirection.eRT, m_unit.skillAreaID,
							m_skillElem, atkNum);
					}
					m_waitCnt = 2.5f;
					m_QuakeCnt = 0.135f;
					break;
				case 11:
					// Two rise lines are spawned, toward eLT and toward eRT, filling handles 0 and
					// 1.
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateRiseLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							GridableObject.eDirection.eLT, m_unit.skillAreaID,
							m_skillElem, atkNum);
					m_SkillEffectHandle[1] = s_battleMgr.m_animEffectManager
						.ActivateRiseLineEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
							GridableObject.eDirection.eRT, m_unit.skillAreaID,
							m_skillElem, atkNum);
					m_waitCnt = 1.5f;
					m_QuakeCnt = 0.35f;
					break;
				case 12:
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateCannonEffect(
							UnityEngine.Vector3.zero,
							m_skillElem,
							atkNum);
					SoundManager.Instance.PlaySe(19, 1f, 0.5f);
					m_waitCnt = 4;
					m_QuakeCnt = 1.5f;
					break;
				case 13:
					m_bSkillDamageInUnitEffect = true;
					// Both timings scale with hits and targets: each target's unit effect is given
					// m_AttackNum × 0.3 seconds and is offset by half that per target index. With
					// 2 hits and 3 targets, the wait is 0.6 + 2 × 0.3 + 0.5 = 1.7 seconds and the
					// quake time is 1.4 seconds.
					m_waitCnt = (m_AttackNum * 0.3f) + ((m_targets.Length - 1) * (m_AttackNum * 0.3f * 0.5f)) + 0.5f;
					m_QuakeCnt = (m_AttackNum * 0.3f) + ((m_targets.Length - 1) * (m_AttackNum * 0.3f * 0.5f)) + 0.2f;
					for (int i = 0; i < m_targetNum; ++i)
					{
						// With a single shared damage value, every target plays m_AttackNum hits;
						// otherwise each target plays as many hits as its own m_multiDamage row
						// holds, and a target with an empty row is skipped.
						if (m_damage != null)
						{
							m_targets[i].UnitEffect(m_skillElem, (m_AttackNum * 0.3f), i * ((m_AttackNum * 0.3f) * 0.5f), m_StartDamageCnt, UnityEngine.Vector3.zero, m_AttackNum);
						}
						else if(m_multiDamage[i].Length > 0)
						{
							m_targets[i].UnitEffect(m_skillElem, (m_AttackNum * 0.3f), i * ((m_AttackNum * 0.3f) * 0.5f), m_StartDamageCnt, UnityEngine.Vector3.zero, m_multiDamage[i].Length);
						}
						else
						{
							// no effect
						}
					}
					// The attacker's sprite tweens are played with true, and its shadow and bubble
					// alpha are set to 0; StartQuake case 13 plays them with false and restores
					// alpha 1.
					m_unit.m_Sprite.GetComponent<TweenAlpha>().Play(true);
					m_unit.m_Sprite.GetComponent<TweenPosition>().Play(true);
					m_unit.m_SpriteShadow.alpha = 0;
					m_unit.m_SpriteBubble.alpha = 0;
					break;
				case 14:
					// The black board shown here is hidden again by StartQuake case 14.
					CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
					
					// エフェクト再生
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateThunderBoltEffect(
						m_unit.skillAreaID, m_targetPos, m_targets, m_skillElem.m_SPAreaID, m_skillElem, atkNum);

					m_waitCnt = 4f;
					m_QuakeCnt = 1f;
					break;
				case 15:
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateFourDirShotEffect(
						(BattleSkillParam.eAttackSkillEffectID)m_skillElem.m_EffectID, m_unit.skillAreaID, 
						m_targetPos, m_targets, m_skillElem.m_SPAreaID, m_skillElem, atkNum);
					m_waitCnt = 3.5f;
					m_QuakeCnt = 0.2f;
					break;
				case 16:
				case 17:
				case 18:
				case 19:
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateAreaGunAttackEffect(
							s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position, 
							zoomValue, 
							m_skillElem, 
							m_unit, m_targetPos, m_targets, 0, atkNum
						);
					m_waitCnt = 3.5f;
					m_QuakeCnt = 0.8f;
					break;
				case 20:
					m_bSkillDamageInUnitEffect = true;
					// Each target's UnitEffect gets 2 and its index i in the places where case 13
					// passes its per-target duration and offset, plus the target tile position.
					// The wait is the target count times 2 plus 0.5, so 3 targets give 6.5
					// seconds.
					m_waitCnt = (m_targets.Length * 2) + 0.5f;
					m_QuakeCnt = 0f;
					for (int i = 0; i < m_targetNum; ++i)
					{
						m_targets[i].UnitEffect(m_skillElem, 2f, i, new float[1] { 2f }, s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position, m_AttackNum);
					}
					break;
				case 21:
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateFireSnareEffect(
						s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position,
						m_unit.skillAreaID, m_targetPos, m_targets, m_skillElem.m_SPAreaID, m_skillElem, atkNum);

					m_waitCnt = 4f;
					m_QuakeCnt = 0.2f;
					break;
				case 22:
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateMeteorEffect(
						UnityEngine.Vector3.zero,
						m_unit.skillAreaID, m_skillElem, atkNum);

					m_waitCnt = 3.5f;
					m_QuakeCnt = 0.8f;
					break;
				case 23:
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateFireArrowsEffect(
						UnityEngine.Vector3.zero, m_unit.skillAreaID, m_skillElem, atkNum);
					m_waitCnt = 3.5f;
					m_QuakeCnt = 0.8f;
					break;
				case 24:
					// Builds hit counts per target for the slash effect: the skill's m_AttackNum
					// for every target when one shared damage value exists, otherwise each
					// target's m_multiDamage row length.
					int[] tempattackCnt = new int[m_targets.Length];
					for (int i = 0; i < m_targets.Length; ++i)
					{
						if (m_damage != null)
						{
							tempattackCnt[i] = m_skillElem.m_AttackNum;
						}
						else
						{
							tempattackCnt[i] = m_multiDamage[i].Length;
						}
					}
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager.ActivateDimSlashEffect(
						m_unit, s_battleMgr.GetMapChipManager().Get(m_targetPos).transform.position, m_targets, tempattackCnt, m_bDeadlyBlow, m_skillElem);

					m_waitCnt = 3.5f;
					m_QuakeCnt = 3.3f;
					// Only the alpha tween is played here, not the position tween; StartQuake case
					// 24 plays both with false and then resets the position tween.
					m_unit.m_Sprite.GetComponent<TweenAlpha>().Play(true);
					m_unit.m_SpriteShadow.alpha = 0;
					m_unit.m_SpriteBubble.alpha = 0;
					break;
				case 25:
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateTidalWaveEffect(m_skillElem, atkNum);
					// Tidal wave and earthquake both set m_QuakeCnt to UNIT_CENTERING_SEC;
					// StartQuake case 25 branches on whether m_QuakeCnt is below 1.
					m_waitCnt = 7f;
					m_QuakeCnt = UNIT_CENTERING_SEC;
					break;
				case 26:
					m_SkillEffectHandle[0] = s_battleMgr.m_animEffectManager
						.ActivateEarthQuakeEffect(m_skillElem, atkNum);
					m_waitCnt = 5.5f;
					m_QuakeCnt = UNIT_CENTERING_SEC;
					break;
			}
		}
		/// <summary>
		/// Fills m_StartDamageCnt with the start time of each hit's damage display, taken from the
		/// DAMAGE_CNT row for the skill's effect ID (EffectID 1 reads row 0). Nothing is written
		/// unless there is more than one hit and that row's first time is above zero; otherwise
		/// m_StartDamageCnt keeps its previous array. delayDamage selects the timing for the extra
		/// hits of a delayed attack.
		/// </summary>
		private void SetStartDamageCnt(bool delayDamage)
		{
			//ダメージ演出開始のタイミング
			if (m_AttackNum > 1 && DAMAGE_CNT[m_skillElem.m_EffectID - 1][0] > 0f)
			{
				//個別開始時間指定あり
				if (DAMAGE_CNT[m_skillElem.m_EffectID - 1].Length > 1)
				{
					// A row with more than one entry lists each hit's time explicitly, and it must
					// hold at least m_AttackNum entries.
					m_StartDamageCnt = new float[m_AttackNum];
					for (int i = 0; i < m_StartDamageCnt.Length; i++)
					{
						m_StartDamageCnt[i] = DAMAGE_CNT[m_skillElem.m_EffectID - 1][i];
					}
				}
				else if (delayDamage == false)
				{
					m_StartDamageCnt = new float[m_AttackNum];
					m_StartDamageCnt[0] = DAMAGE_CNT[m_skillElem.m_EffectID - 1][0];
					// Hits after the first are spread evenly so that the base hits finish before
					// 0.6 seconds, or before 1 second when the first hit already starts after 0.6.
					// Example: a first time of 0.2 and 4 hits give a step of (0.6 - 0.2) / 4 =
					// 0.1, so the hits start at 0.2, 0.3, 0.4 and 0.5.
					float SETTING_TIME = (0.6f - DAMAGE_CNT[m_skillElem.m_EffectID - 1][0]) / (m_AttackNum);
					if (DAMAGE_CNT[m_skillElem.m_EffectID - 1][0] > 0.6f)
					{
						SETTING_TIME = (1f - DAMAGE_CNT[m_skillElem.m_EffectID - 1][0]) / (m_AttackNum);
					}
					// Without an SP multi-attack ID, hits past the skill's own m_AttackNum are the
					// additional ones, and each waits 1 more second. With 2 skill hits out of 4, a
					// first time of 0.2 and a step of 0.1, the times are 0.2, 0.3, 1.4 and 2.5.
					// The skill's m_AttackNum must not exceed m_AttackNum, which is the array's
					// length.
					if (m_skillElem.m_SPMultiAtkID == 0)
					{
						int atk = m_skillElem.m_AttackNum;
						for (int i = 1; i < atk; i++)
						{
							m_StartDamageCnt[i] = m_StartDamageCnt[i - 1] + SETTING_TIME;
						}
						if (m_AttackNum > atk)
						{
							for (int i = (atk); i < m_AttackNum; i++)
							{
								m_StartDamageCnt[i] = m_StartDamageCnt[i - 1] + SETTING_TIME + 1;
							}
						}
					}
					else
					{
						// With an SP multi-attack ID, every hit uses the same even step.
						int n = m_AttackNum;
						for (int i = 1; i < n; i++)
						{
							m_StartDamageCnt[i] = m_StartDamageCnt[i - 1] + SETTING_TIME;
						}
					}
				}
				else
				{
					// 追加分のダメージ設定
					int delayAtkEffectID = m_skillElem.m_DelayEffectID;
					// Only the extra hits (m_AttackNumMax - m_AttackNum) are timed, using the
					// delay effect's own row, and only when there are at least two of them;
					// m_CAttackCnt is reset to 0 at the same time. Example: 5 max hits, 2 base
					// hits and a first time of 0.3 give 3 hits at 0.3, 0.4 and 0.5.
					int extAtkCnt = m_skillElem.m_AttackNumMax - m_skillElem.m_AttackNum;
					if (extAtkCnt > 1)
					{
						m_CAttackCnt = 0;
						m_StartDamageCnt = new float[extAtkCnt];
						m_StartDamageCnt[0] = DAMAGE_CNT[delayAtkEffectID - 1][0];
						float SETTING_TIME = (0.6f - DAMAGE_CNT[delayAtkEffectID - 1][0]) / extAtkCnt;
						for (int i = 1; i < extAtkCnt; i++)
						{
							m_StartDamageCnt[i] = m_StartDamageCnt[i - 1] + SETTING_TIME;
						}
					}
					else
					{
						// no effect
					}
				}
			}
			else
			{
				// no effect is set
			}
		}

		/// <summary>
		/// Fires the camera quake, sounds and sprite restoration for the skill's effect ID, or for
		/// its delay effect ID while the delayed attack plays. m_bQuake is set first, so it is true
		/// even on the early return. Looping sounds are kept in m_loopSe. ID 20 and IDs not listed
		/// do nothing more.
		/// </summary>
		private void StartQuake()
		{
			m_bQuake = true;
			// This matches the damage-return early return in ActivateAttackSkillEffect, where no
			// effect was spawned.
			if (m_skillElem.m_PDamageRate > 0)
			{
				// no effect for damage returning
				return;
			}

			int effectID = m_skillElem.m_EffectID;
			if (m_bDelayAttackEffect)
			{
				effectID = m_skillElem.m_DelayEffectID;
			}
			switch (effectID)
			{
				case 1:
					s_battleMgr.StartCameraQuake();
					SoundManager.Instance.PlaySe(19, 1f, 0.5f);
					break;
				case 2:
					s_battleMgr.StartCameraQuake();
					m_loopSe = SoundManager.Instance.PlaySeLoop(5, 1f, 4f);
					break;
				case 3:
					s_battleMgr.StartCameraQuake();
					m_loopSe = SoundManager.Instance.PlaySeLoop(30, 1f, 9f);
					break;
				case 4:
					SoundManager.Instance.PlaySe(19, 1f, 0.5f);
					break;
				case 5:
					s_battleMgr.StartCameraQuake(7.5f);
					m_loopSe = SoundManager.Instance.PlaySeLoop(19, 1f, 6f);
					break;
				case 8:
					s_battleMgr.StartCameraQuake(15f);
					SoundManager.Instance.PlaySe(4, 2f, 0.16666667f);
					break;
				case 6:
					s_battleMgr.StartCameraQuake();
					SoundManager.Instance.PlaySe(19, 1f, 0.5f);
					break;
				case 7:
					SoundManager.Instance.PlaySe(18, 1f, 1f);
					break;
				case 9:
					s_battleMgr.StartCameraQuake();
					SoundManager.Instance.PlaySe(19, 1f, 0.5f);
					break;
				case 10:
					s_battleMgr.StartCameraQuake();
					break;
				case 11:
					s_battleMgr.StartCameraQuake();
					SoundManager.Instance.PlaySe(19, 1f, 0.5f);
					break;
				case 12:
					s_battleMgr.StartCameraQuake(15f);
					// The cannon and thunder bolt cases also pass each target's game object to
					// Shaker.Activate.
					for (int i = 0; i < m_targets.Length; ++i)
					{
						Shaker.Activate(m_targets[i].gameObject, true, 1f, 1f, 1f, 0f);
					}
					SoundManager.Instance.PlaySe(19, 1f, 1.5f);
					break;
				case 13:
					// Undoes the hiding done in ActivateAttackSkillEffect case 13.
					m_unit.m_Sprite.GetComponent<TweenAlpha>().Play(false);
					m_unit.m_Sprite.GetComponent<TweenPosition>().Play(false);
					m_unit.m_SpriteShadow.alpha = 1;
					m_unit.m_SpriteBubble.alpha = 1;
					break;
				case 14:
					// Hides the black board shown by ActivateAttackSkillEffect case 14 before the
					// quake starts.
					CommonBlackBoardController.Instance.Hide();
					s_battleMgr.StartCameraQuake(15f);
					SoundManager.Instance.PlaySe(16, 1f, 0.5f);
					for (int i = 0; i < m_targets.Length; ++i)
					{
						Shaker.Activate(m_targets[i].gameObject, true, 1f, 1f, 1f, 0f);
					}
					break;
				case 15:
					s_battleMgr.StartCameraQuake();
					m_loopSe = SoundManager.Instance.PlaySeLoop(17, 1f, 10f);
					break;
				case 16:
				case 17:
				case 18:
				case 19:
					s_battleMgr.StartCameraQuake();
					m_loopSe = SoundManager.Instance.PlaySeLoop(30, 1f, 9f);
					break;
				case 20:
					break;
				case 21:
					s_battleMgr.StartCameraQuake();
					break;
				case 22:
					s_battleMgr.StartCameraQuake(15f);
					break;
				case 23:
					s_battleMgr.StartCameraQuake();
					break;
				case 24:
					// Undoes the hiding done in case 24 of ActivateAttackSkillEffect; unlike case
					// 13, the position tween is also Reset after it is played with false.
					m_unit.m_Sprite.GetComponent<TweenAlpha>().Play(false);
					m_unit.m_Sprite.GetComponent<TweenPosition>().Play(false);
					// 自位置を残す処理
					m_unit.m_Sprite.GetComponent<TweenPosition>().Reset();
					m_unit.m_SpriteShadow.alpha = 1;
					m_unit.m_SpriteBubble.alpha = 1;
					break;
				case 25:
					if (m_QuakeCnt < 1f)
					{
						// This effect works in two phases: while m_QuakeCnt is below 1, this first
						// quake runs, m_QuakeCnt becomes 4.5 and m_bQuake is cleared, so a second
						// call takes the else branch and starts the other quake.
						s_battleMgr.StartCameraQuake(12f, false, 3f, true, true);
						m_QuakeCnt = 4.5f;
						m_bQuake = false;
					}
					else
					{
						s_battleMgr.StartCameraQuake(15f, true);
					}
					break;
				case 26:
					// The earthquake uses a single call in the same form as the first tidal-wave
					// phase.
					s_battleMgr.StartCameraQuake(20f, false, 4.5f, true, true);
					break;

			}
		}

		#endregion
	}
}
