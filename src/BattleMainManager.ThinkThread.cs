/*
 * Simulates one turn of a battle against the computer and fills a turn-info response with the
 * outcome. When m_toNextTurn_Getturninfo is set, ThinkThread runs the AI and reorders the
 * collected action histories. It then resolves skills, plain attacks, counters and tower
 * follow-ups in that fixed order, records drops and advances m_turnCount. Otherwise it only copies
 * m_actionHistories into the response. Both paths then snapshot every unit from the previous
 * turn's state, apply doom outcomes, total HP per side and test the end conditions. Last, the
 * filled param is stored in m_rdhBattleGetturninfoData and m_endedVSCPU_Getturninfo is set.
 */
using System;
using System.Collections.Generic;
using static GameServer;
using static GameServer.Local_Battle;
using UnityEngine;

public partial class BattleMainManager : MonoBehaviour
{
	/// <summary>
	/// param must be an RDHBattleGetturninfo. It is cast at each use and its m_param is filled in
	/// place. The current action index i is passed to every GetTurnHP and GetTurnStatusChange call
	/// made while resolving actions, so those lookups are keyed by an action's position in the
	/// ordered action list and not only by turn number.
	/// </summary>
	private void ThinkThread(object param)
	{
		// These counters are shared by all passes. In each pass i is the index of the current
		// action and is handed to the per-turn lookups. index is also reused at the end of each
		// second-pass iteration to fill history.drops.
		int i;
		int j;
		int k;
		int areaStatusCount;
		int index;
		// This is the simulating path. The else branch below only republishes the histories that
		// already exist.
		if (this.m_toNextTurn_Getturninfo)
		{
			// The passes below replace turnHistory.actions several times by appending entries, so
			// each later pass must read the array afresh rather than keep an earlier reference.
			BattleEntryInfo.TurnHistory turnHistory = this.turnHistories[this.turnCount];
			// Collects one DropData_vsCPU for each kill whose first drop entry carries a card,
			// kome or zeni. It is stored under this turn's number at the end of the simulation.
			List<BattleEntryInfo.DropData_vsCPU> dropList = new List<BattleEntryInfo.DropData_vsCPU>();
			// ProcessAI runs for the corps opposite ownCorps when IsMyTurn is false, and for
			// ownCorps otherwise. The classification loop below then reads the actions from
			// m_actionHistories.
			if (!BattleEntryInfo.IsMyTurn(this.turnCount))
			{
				BattleUtil.eCorps corps = ((this.ownCorps != BattleUtil.eCorps.East) ? BattleUtil.eCorps.East : BattleUtil.eCorps.West);
				this.ProcessAI(corps);
			}
			else
			{
				this.ProcessAI((this.ownCorps != BattleUtil.eCorps.East) ? BattleUtil.eCorps.West : BattleUtil.eCorps.East);
			}
			// Each action goes into exactly one bucket, and the buckets are then concatenated in a
			// fixed order. Resolution order therefore depends on the kind of action, not on the
			// order the actions were produced. Within a bucket, the produced order is kept.
			List<RDHTypes.BattleHistory> supportCancelList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> supportList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> areaCancelList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> normalAttackList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> areaChangeTurnList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> otherActList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> otherAttackList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> areaPlainList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> areaList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> supportStateList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> supportSkillPointList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> areaStateList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> supportChangeTurnList = new List<RDHTypes.BattleHistory>();
			List<RDHTypes.BattleHistory> areaSkillPointList = new List<RDHTypes.BattleHistory>();
			for (i = 0; i < this.m_actionHistories.Count; i++)
			{
				RDHTypes.BattleHistory item = this.m_actionHistories[i];
				RDHTypes.ActData act = item.act;
				BattleUnit unit = this.GetUnit(item.playerId, item.deckId);
				switch ((eAct)act.act)
				{
				// Skills are sorted first by group (support types or area types) and then by the
				// first matching trait, tested in this order: cancel skill, lowest bit of
				// m_StateChange, negative m_EffectSkillPoint, non-zero m_ChangeTurn. A skill with
				// several traits lands in the earliest matching list. For example, a cancel skill
				// that also changes turns goes to the cancel list.
				case eAct.Skill:
				{
					BattleSkillParam.Element skill = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)act.actParam, unit.intelligence);
					if (skill.m_Type == BattleSkillParam.eSkillType.PowerUp || skill.m_Type == BattleSkillParam.eSkillType.PowerDown || skill.m_Type == BattleSkillParam.eSkillType.Recovery || skill.m_Type == BattleSkillParam.eSkillType.Other)
					{
						if (BattleSkillParam.IsChangeCancelSkill(skill))
						{
							supportCancelList.Add(item);
						}
						else if ((skill.m_StateChange & 1) != 0)
						{
							supportStateList.Add(item);
						}
						else if (skill.m_EffectSkillPoint < 0)
						{
							supportSkillPointList.Add(item);
						}
						else if (skill.m_ChangeTurn != 0)
						{
							supportChangeTurnList.Add(item);
						}
						else
						{
							supportList.Add(item);
						}
					}
					else if (skill.m_Type == BattleSkillParam.eSkillType.AreaAttack_Bow || skill.m_Type == BattleSkillParam.eSkillType.AreaAttack_CloseRange || skill.m_Type == BattleSkillParam.eSkillType.AreaAttack_Gun || skill.m_Type == BattleSkillParam.eSkillType.ContinuousAttack)
					{
						// For area skills, the count of damage-time status changes decides whether
						// the skill is plain. Tolerance changes are counted only when that count
						// is zero. A zero result sends the skill to areaPlainList, unless it is a
						// cancel skill, which is tested first.
						areaStatusCount = BattleSkillParam.GetCnt_StatusChange(skill, damage: true);
						if (areaStatusCount == 0)
						{
							areaStatusCount = BattleSkillParam.GetCnt_ChangeToleranceSkill(skill);
						}
						if (BattleSkillParam.IsChangeCancelSkill(skill))
						{
							areaCancelList.Add(item);
						}
						else if (areaStatusCount == 0)
						{
							areaPlainList.Add(item);
						}
						else if ((skill.m_StateChange & 1) != 0)
						{
							areaStateList.Add(item);
						}
						else if (skill.m_EffectSkillPoint < 0)
						{
							areaSkillPointList.Add(item);
						}
						else if (skill.m_ChangeTurn != 0)
						{
							areaChangeTurnList.Add(item);
						}
						else
						{
							areaList.Add(item);
						}
					}
					break;
				}
				// Plain attacks are split by attacker type, so attacks by Normal units resolve
				// before attacks by every other unit type.
				case eAct.Attack:
					if (unit.UnitType == BattleUnit.eUnitType.Normal)
					{
						normalAttackList.Add(item);
					}
					else
					{
						otherAttackList.Add(item);
					}
					break;
				// Every act kind other than Skill and Attack is placed at the front of the final
				// order.
				default:
					otherActList.Add(item);
					break;
				}
			}
			// The final order is other acts, the support buckets, the area buckets, then attacks.
			// m_actionHistories serves as a scratch list and is cleared again once the array is
			// taken; the same pattern is repeated below wherever entries are appended.
			this.m_actionHistories.Clear();
			this.m_actionHistories.AddRange(otherActList);
			this.m_actionHistories.AddRange(supportCancelList);
			this.m_actionHistories.AddRange(supportStateList);
			this.m_actionHistories.AddRange(supportSkillPointList);
			this.m_actionHistories.AddRange(supportList);
			this.m_actionHistories.AddRange(supportChangeTurnList);
			this.m_actionHistories.AddRange(areaCancelList);
			this.m_actionHistories.AddRange(areaStateList);
			this.m_actionHistories.AddRange(areaSkillPointList);
			this.m_actionHistories.AddRange(areaList);
			this.m_actionHistories.AddRange(areaPlainList);
			this.m_actionHistories.AddRange(areaChangeTurnList);
			this.m_actionHistories.AddRange(normalAttackList);
			this.m_actionHistories.AddRange(otherAttackList);
			turnHistory.actions = this.m_actionHistories.ToArray();
			this.m_actionHistories.Clear();
			// First pass: for every action with act code 2, whose actParam is read as a skill ID,
			// choose the targets and allocate result slots. Amounts are filled by the second pass.
			// This pass decides only who is hit, how many times, and which status change and
			// deadly-blow state each slot carries.
			for (i = 0; i < turnHistory.actions.Length; i++)
			{
				RDHTypes.BattleHistory history = turnHistory.actions[i];
				RDHTypes.ActData act = history.act;
				BattleUnit caster = this.GetUnit(history.playerId, history.deckId);
				BattleUnit unitAtPos = this.GetUnitByGridPos(act.x, act.y);
				Vector2 pos = new Vector2(act.x, act.y);
				// Actions with any other act code are left untouched by this pass.
				if (act.act != 2)
				{
					continue;
				}
				// A caster whose skill is turned down or sealed at this point of the turn gets an
				// empty result array. Its skill points are not reset, and later passes see zero
				// results for it.
				if (this.IsTurnDownSkillTurn(history.playerId, history.deckId, this.turnCount, i) || this.GetTurnStatusChange(history.playerId, history.deckId, this.turnCount, i).seal_skill == 1)
				{
					history.results = new RDHTypes.ActResult[0];
					continue;
				}
				BattleSkillParam.Element skill = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)act.actParam, caster.intelligence);
				int statusCount = BattleSkillParam.GetCnt_StatusChange(skill, damage: false);
				if (statusCount == 0)
				{
					statusCount = BattleSkillParam.GetCnt_ChangeToleranceSkill(skill);
				}
				// targets starts empty for every action and is filled by exactly one of the two
				// branches below.
				List<BattleUnit> unitList = this.m_unitManager.unitList;
				List<BattleUnit> targets = new List<BattleUnit>();
				// Support group (PowerUp, PowerDown, Recovery, Other): each selected target gets
				// one result slot and is hit once.
				if (skill.m_Type == BattleSkillParam.eSkillType.PowerUp || skill.m_Type == BattleSkillParam.eSkillType.PowerDown || skill.m_Type == BattleSkillParam.eSkillType.Recovery || skill.m_Type == BattleSkillParam.eSkillType.Other)
				{
					int skillAreaID = caster.skillAreaID;
					// The all-range area ID is made specific to the target type. For an all-range
					// skill whose m_TargetType has enum value t, the area built is
					// SkillAllRange_All + t.
					if (skillAreaID == BattleSkillParam.SkillAllRange_All)
					{
						skillAreaID += (int)skill.m_TargetType;
					}
					// The area is built with reset for the action's chosen cell (act.x, act.y). As
					// the tests below read it, a cell value of zero or more lies inside the area.
					int[][] skillArea = caster.GetSkillArea(reset: true, skillAreaID, pos, skill);
					foreach (BattleUnit target in unitList)
					{
						// This condition does not depend on the target, so when it holds the loop
						// exits on its first unit and the skill gets no targets. A skill with
						// m_ScoutArea set, used outside environment 1, with no status, tolerance
						// or cancel effect, therefore selects no one.
						if (skill.m_ScoutArea != 0 && BattleEntryInfo.regulation.environment != 1 && BattleSkillParam.GetCnt_StatusChange(skill, damage: false) == 0 && BattleSkillParam.GetCnt_ChangeToleranceSkill(skill) == 0 && BattleSkillParam.GetCnt_ChangeCancelSkill(skill) == 0)
						{
							break;
						}
						// Target-type filter: Player keeps the caster's corps, Enemy keeps the
						// other corps, WithoutOwn keeps everyone but the caster, and
						// PlayerWithoutOwn keeps the caster's corps minus the caster. A unit
						// counts as the caster when both userID and deckID match. Any other target
						// type lets every unit through.
						if (skill.m_TargetType == BattleSkillParam.eTargetType.Player)
						{
							if (target.corps != caster.corps)
							{
								continue;
							}
						}
						else if (skill.m_TargetType == BattleSkillParam.eTargetType.Enemy)
						{
							if (target.corps == caster.corps)
							{
								continue;
							}
						}
						else if (skill.m_TargetType == BattleSkillParam.eTargetType.WithoutOwn)
						{
							if (target.userID == caster.userID && target.deckID == caster.deckID)
							{
								continue;
							}
						}
						else if (skill.m_TargetType == BattleSkillParam.eTargetType.PlayerWithoutOwn && ((target.userID == caster.userID && target.deckID == caster.deckID) || target.corps != caster.corps))
						{
							continue;
						}
						// A cancel skill with no duration (m_Turn and m_ChangeTurn both zero) is
						// applied only to targets for which IsCancelSkillAvailable holds. Cancel
						// skills with a duration skip that check. Dead units and units failing the
						// target-condition or status-availability checks are dropped.
						if (target.isDeadTSafe || !this.IsSkillTargetCondition(skill, target) || (BattleSkillParam.IsChangeCancelSkill(skill) && !target.IsCancelSkillAvailable(skill) && skill.m_Turn == 0 && skill.m_ChangeTurn == 0) || !target.IsStatusChangeAvailable(skill, caster))
						{
							continue;
						}
						// The doom check uses the target's status at this action's index, so
						// status changes from earlier actions in the turn can affect it.
						RDHTypes.StatusChange targetStatus = this.GetTurnStatusChange(target.userID, target.deckID, this.turnCount, i);
						if (!target.IsDoomSkillAvailable(targetStatus, skill))
						{
							continue;
						}
						// Support skills test only the single cell at the target's next grid
						// position. Area skills test the whole footprint instead, so a large unit
						// that overlaps the area with other cells is still missed here.
						Vector2 nextGridPos = target.GetNextGridPos();
						if (skillArea[(int)nextGridPos.x][(int)nextGridPos.y] >= 0)
						{
							targets.Add(target);
						}
					}
					// One slot per target, in the order the units appear in unitList.
					history.results = new RDHTypes.ActResult[targets.Count];
					for (j = 0; j < targets.Count; j++)
					{
						history.results[j] = new RDHTypes.ActResult();
						RDHTypes.ActResult result = history.results[j];
						BattleUnit targetUnit = targets[j];
						RDHTypes.StatusChange statusChange = this.GetTurnStatusChange(targetUnit.userID, targetUnit.deckID, this.turnCount, i);
						result.playerId = targetUnit.userID;
						result.deckId = targetUnit.deckID;
						result.statusChange = statusChange;
						// The status is chosen by priority. A non-zero m_ChangeTurn replaces the
						// status with a turn-change adjustment. Otherwise, a skill with a duration
						// or a cancel effect adjusts the base status. A cancel skill with a
						// duration gets two passes: the first with cancel true, the second with
						// cancel false on the first pass's output.
						if (skill.m_ChangeTurn != 0)
						{
							result.statusChange = this.AdjustStatusChange(skill.m_ChangeTurn, targetUnit);
						}
						else if (skill.m_Turn > 0 || BattleSkillParam.IsChangeCancelSkill(skill))
						{
							if (skill.m_Turn > 0 && BattleSkillParam.IsChangeCancelSkill(skill))
							{
								statusChange = this.AdjustStatusChange(statusChange, skill, targetUnit, true, BattleSkillParam.eValueType.None, true);
								result.statusChange = this.AdjustStatusChange(statusChange, skill, targetUnit, true, BattleSkillParam.eValueType.None, cancel: false);
							}
							else
							{
								result.statusChange = this.AdjustStatusChange(statusChange, skill, targetUnit, true, BattleSkillParam.eValueType.None, true);
							}
						}
						int turn = skill.m_Turn;
						// str is set to 1 on every slot when SKILL_RECORD_ON is on. Otherwise it
						// is set only when the skill has a status, tolerance or cancel effect and
						// a positive m_Turn.
						if (!BattleUtil.SKILL_RECORD_ON)
						{
							if ((BattleSkillParam.GetCnt_StatusChange(skill, damage: false) > 0 || BattleSkillParam.GetCnt_ChangeToleranceSkill(skill) > 0 || BattleSkillParam.IsChangeCancelSkill(skill)) && turn > 0)
							{
								result.statusChange.str = 1f;
							}
						}
						else
						{
							result.statusChange.str = 1f;
						}
						// Each support slot gets its own fresh StatusChangeTurn.
						result.statusChangeTurn = new RDHTypes.StatusChangeTurn();
					}
					// Skill points are spent only when at least one target was found, so a skill
					// that hits no one leaves the caster's points as they were.
					if (targets.Count > 0)
					{
						caster.skillpoint = 0;
					}
					continue;
				}
				// A skill type outside the support and area groups gets no results from this pass.
				if (skill.m_Type != BattleSkillParam.eSkillType.AreaAttack_Bow && skill.m_Type != BattleSkillParam.eSkillType.AreaAttack_CloseRange && skill.m_Type != BattleSkillParam.eSkillType.AreaAttack_Gun && skill.m_Type != BattleSkillParam.eSkillType.ContinuousAttack)
				{
					continue;
				}
				int areaSkillID = caster.skillAreaID;
				if (areaSkillID == BattleSkillParam.SkillAllRange_All)
				{
					areaSkillID += (int)skill.m_TargetType;
				}
				int[][] areaSkillMap = caster.GetSkillArea(reset: true, areaSkillID, pos, skill);
				foreach (BattleUnit target in unitList)
				{
					// As in the support version, a scouted-area skill with no status, tolerance or
					// cancel effect selects no one.
					if (skill.m_ScoutArea != 0 && BattleEntryInfo.regulation.environment != 1 && BattleSkillParam.GetCnt_StatusChange(skill, damage: false) == 0 && BattleSkillParam.GetCnt_ChangeToleranceSkill(skill) == 0 && BattleSkillParam.GetCnt_ChangeCancelSkill(skill) == 0)
					{
						break;
					}
					if (skill.m_TargetType == BattleSkillParam.eTargetType.Player)
					{
						if (target.corps != caster.corps)
						{
							continue;
						}
					}
					else if (skill.m_TargetType == BattleSkillParam.eTargetType.Enemy)
					{
						if (target.corps == caster.corps)
						{
							continue;
						}
					}
					else if (skill.m_TargetType == BattleSkillParam.eTargetType.WithoutOwn)
					{
						if (target.userID == caster.userID && target.deckID == caster.deckID)
						{
							continue;
						}
					}
					else if (skill.m_TargetType == BattleSkillParam.eTargetType.PlayerWithoutOwn && ((target.userID == caster.userID && target.deckID == caster.deckID) || target.corps != caster.corps))
					{
						continue;
					}
					// Area skills also skip towers flagged TowerWithGuard. The cancel and
					// status-availability checks made for support skills are not made here.
					if (target.isDeadTSafe || target.TowerWithGuard || !this.IsSkillTargetCondition(skill, target))
					{
						continue;
					}
					RDHTypes.StatusChange targetStatus = this.GetTurnStatusChange(target.userID, target.deckID, this.turnCount, i);
					if (!target.IsDoomSkillAvailable(targetStatus, skill))
					{
						continue;
					}
					// Every cell of the target's footprint is tested, starting at its next grid
					// position and spanning GetSize(). The first cell that is inside both the map
					// and the area adds the target once and ends both loops. Example: a 2x2 unit
					// at (4,6) is tested at (4,6), (4,7), (5,6) and (5,7), in that order.
					bool hit = false;
					int x = 0;
					while ((float)x < target.GetSize().x)
					{
						int y = 0;
						while ((float)y < target.GetSize().y)
						{
							int cellX = (int)target.GetNextGridPos().x + x;
							int cellY = (int)target.GetNextGridPos().y + y;
							if (cellX >= 0 && cellY >= 0 && cellX < BattleMapData.instance.mapWidth && cellY < BattleMapData.instance.mapHeight && areaSkillMap[cellX][cellY] >= 0)
							{
								hit = true;
								targets.Add(target);
								break;
							}
							y++;
						}
						if (hit)
						{
							break;
						}
						x++;
					}
				}
				// Each target draws its own hit count, and totalHits sizes the result array as the
				// sum of all targets' counts.
				int totalHits = 0;
				int[] hitCounts = new int[targets.Count];
				for (k = 0; k < targets.Count; k++)
				{
					// Example: with m_AttackNum 2, m_AttackNumMax 3 and m_AttackNumMaxRate 0.25, a
					// roll of 0.2 gives 3 hits and a roll of 0.6 gives 2. Two targets rolling 3
					// and 2 give totalHits 5, with the slots laid out A,A,A,B,B.
					int hits = skill.m_AttackNum;
					if (skill.m_AttackNumMax > skill.m_AttackNum && MathFunc.RandomValueToOtherThread() <= skill.m_AttackNumMaxRate)
					{
						hits = skill.m_AttackNumMax;
					}
					totalHits += hits;
					hitCounts[k] = hits;
				}
				int resultIndex = 0;
				// Results are laid out contiguously per target, in target order. Later index math
				// depends on this, for example the block start test.
				history.results = new RDHTypes.ActResult[totalHits];
				for (index = 0; index < targets.Count; index++)
				{
					BattleUnit targetUnit = targets[index];
					// The base status is read once per target. Only the last slot of the block
					// receives the adjusted version.
					RDHTypes.StatusChange statusChange = this.GetTurnStatusChange(targetUnit.userID, targetUnit.deckID, this.turnCount, i);
					int hitCount = hitCounts[index];
					for (int hitIndex = 0; hitIndex < hitCount; hitIndex++)
					{
						history.results[resultIndex] = new RDHTypes.ActResult();
						RDHTypes.ActResult result = history.results[resultIndex];
						result.playerId = targetUnit.userID;
						result.deckId = targetUnit.deckID;
						result.statusChangeTurn = new RDHTypes.StatusChangeTurn();
						// Every slot of a block stores the block length in statusChangeTurn.atk.
						// The second pass uses this value to find and skip a target's remaining
						// slots.
						result.statusChangeTurn.atk = hitCount;
						int turn = skill.m_Turn;
						// Only the last slot of a block carries the skill's status effect, so the
						// effect is reported once per target whatever the hit count. The earlier
						// slots carry only deadly-blow state.
						if (hitIndex == hitCount - 1)
						{
							result.statusChange = statusChange;
							if (skill.m_ChangeTurn != 0)
							{
								result.statusChange = this.AdjustStatusChange(skill.m_ChangeTurn, targetUnit);
							}
							else if (turn > 0 || BattleSkillParam.IsChangeCancelSkill(skill))
							{
								if (turn > 0 && BattleSkillParam.IsChangeCancelSkill(skill))
								{
									statusChange = this.AdjustStatusChange(statusChange, skill, targetUnit, true, BattleSkillParam.eValueType.None, true);
									result.statusChange = this.AdjustStatusChange(statusChange, skill, targetUnit, true, BattleSkillParam.eValueType.None, cancel: false);
								}
								else
								{
									result.statusChange = this.AdjustStatusChange(statusChange, skill, targetUnit, true, BattleSkillParam.eValueType.None, true);
								}
							}
							// prevent_deadly_blow is chained from the previous slot, so charges
							// used up by earlier hits on the same target are not available again.
							// In the last slot this overwrites the value the status adjustment
							// produced.
							if (hitIndex > 0)
							{
								result.statusChange.prevent_deadly_blow = history.results[resultIndex - 1].statusChange.prevent_deadly_blow;
							}
							result.statusChange.str = 1f;
							// Each hit rolls for a deadly blow when bit 0x04 of m_StateChange is
							// set and m_ChangeRate * 100 beats a random integer drawn from 0 to
							// TWGRP_StateWnd. A successful roll first uses up a
							// prevent_deadly_blow charge; deadly_blow is set only when no charge
							// is left. Example: one charge and three successful rolls leave 0
							// charges after slot 0, then set deadly_blow to 1 on slots 1 and 2.
							if ((skill.m_StateChange & 0x04) > 0 && skill.m_ChangeRate * 100f > (float)MathFunc.RandomRangeToOtherThread(0, TWGRP_StateWnd))
							{
								if (result.statusChange.prevent_deadly_blow > 0)
								{
									result.statusChange.prevent_deadly_blow--;
								}
								else
								{
									result.statusChange.deadly_blow = 1;
								}
							}
						}
						else
						{
							// Non-last slots start from a fresh status that holds only the
							// target's base prevent_deadly_blow. When the slot is not first in its
							// block, that value is replaced by the previous slot's.
							result.statusChange = new RDHTypes.StatusChange();
							result.statusChange.prevent_deadly_blow = statusChange.prevent_deadly_blow;
							if (hitIndex > 0 && resultIndex > 0)
							{
								result.statusChange.prevent_deadly_blow = history.results[resultIndex - 1].statusChange.prevent_deadly_blow;
							}
							if ((skill.m_StateChange & 0x04) > 0 && skill.m_ChangeRate * 100f > (float)MathFunc.RandomRangeToOtherThread(0, TWGRP_StateWnd))
							{
								if (result.statusChange.prevent_deadly_blow > 0)
								{
									result.statusChange.prevent_deadly_blow--;
								}
								else
								{
									result.statusChange.deadly_blow = 1;
								}
							}
						}
						resultIndex++;
					}
				}
				if (targets.Count > 0)
				{
					caster.skillpoint = 0;
				}
			}
			// Second pass: compute the amounts. destroyedTowers collects the uniqueIDs of towers
			// brought to 0 HP here or in the attack pass, for the tower entries appended at the
			// end.
			List<int> destroyedTowers = new List<int>();
			for (i = 0; i < turnHistory.actions.Length; i++)
			{
				RDHTypes.BattleHistory history = turnHistory.actions[i];
				RDHTypes.ActData act = history.act;
				// Holds one drop array per slot that is actually damaged, in slot order. It is
				// copied into history.drops once the action has been resolved.
				List<RDHTypes.DropData[]> resultDrops = new List<RDHTypes.DropData[]>();
				BattleUnit caster = this.GetUnit(history.playerId, history.deckId);
				// The caster's live status is swapped for its status at this action index while
				// the action resolves, and restored after the action, so the live unit state is
				// the same once the iteration ends.
				RDHTypes.StatusChange savedStatus = caster.GetStatusChange();
				caster.SetStatusChange(this.GetTurnStatusChange(history.playerId, history.deckId, this.turnCount, i));
				if (act.act == 2)
				{
					BattleSkillParam.Element skill = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)act.actParam, caster.intelligence);
					int skillAreaID = caster.skillAreaID;
					if (skillAreaID == BattleSkillParam.SkillAllRange_All)
					{
						skillAreaID += (int)skill.m_TargetType;
					}
					int[][] skillArea = caster.GetSkillArea(reset: true, skillAreaID, caster.GetGridPos(), skill);
					// Support skills other than Recovery: a slot is removed when the skill changes
					// turns and left the target with an empty status change. The slot is kept if
					// the skill has a status change matching paramAtt or a tolerance change.
					if (skill.m_Type == BattleSkillParam.eSkillType.PowerUp || skill.m_Type == BattleSkillParam.eSkillType.PowerDown || skill.m_Type == BattleSkillParam.eSkillType.Other)
					{
						for (j = 0; j < history.results.Length; j++)
						{
							RDHTypes.ActResult result = history.results[j];
							this.GetUnit(result.playerId, result.deckId);
							if (skill.m_ChangeTurn != 0 && BattleSkillParam.IsEmptyStatusChange(result.statusChange))
							{
								int paramAtt = 32768;
								if (BattleSkillParam.GetCnt_StatusChange(skill, damage: false, paramAtt) > 0 || BattleSkillParam.GetCnt_ChangeToleranceSkill(skill) > 0)
								{
									continue;
								}
								// Replacing a slot with a new ActResult marks it for removal,
								// because the compaction below keeps only slots whose playerId is
								// non-zero.
								history.results[j] = new RDHTypes.ActResult();
							}
						}
						List<RDHTypes.ActResult> remainingResults = new List<RDHTypes.ActResult>();
						for (int m = 0; m < history.results.Length; m++)
						{
							if (history.results[m].playerId != 0)
							{
								remainingResults.Add(history.results[m]);
							}
						}
						// When every slot was removed, the action becomes act code 0 with no
						// results.
						if (remainingResults.Count == 0)
						{
							act.act = 0;
							history.results = new RDHTypes.ActResult[0];
						}
						else
						{
							history.results = remainingResults.ToArray();
						}
					}
					else if (skill.m_Type == BattleSkillParam.eSkillType.Recovery)
					{
						// Recovery stores the heal amount in result.damage: m_Soldier times the
						// target's maxHP, or 0 when disable_recovery is 1 at this index. remainHp
						// is the HP at this index plus the heal, capped at maxHP. Example: maxHP
						// 1000, m_Soldier 0.3 and current HP 800 give damage 300, and 1100 is
						// capped to 1000.
						for (k = 0; k < history.results.Length; k++)
						{
							RDHTypes.ActResult result = history.results[k];
							BattleUnit target = this.GetUnit(result.playerId, result.deckId);
							RDHTypes.StatusChange targetStatus = this.GetTurnStatusChange(result.playerId, result.deckId, this.turnCount, i);
							if (targetStatus != null && targetStatus.disable_recovery == 1)
							{
								result.damage = 0;
							}
							else
							{
								result.damage = (int)(skill.m_Soldier * (float)target.maxHP);
							}
							int turnHP = this.GetTurnHP(target.userID, target.deckID, this.turnCount, i);
							result.remainHp = turnHP + result.damage;
							if (result.remainHp > target.maxHP)
							{
								result.remainHp = target.maxHP;
							}
						}
					}
					else if (skill.m_Type == BattleSkillParam.eSkillType.AreaAttack_Bow || skill.m_Type == BattleSkillParam.eSkillType.AreaAttack_CloseRange || skill.m_Type == BattleSkillParam.eSkillType.AreaAttack_Gun || skill.m_Type == BattleSkillParam.eSkillType.ContinuousAttack)
					{
						// m_SPMultiAtkID decides how hits are shared among targets. Each target
						// unit's sortValue holds how many hits it may still take. For any other
						// value sortValue is not consulted, and every slot that survives the
						// checks below lands.
						switch (skill.m_SPMultiAtkID)
						{
						// Mode 1 scatters m_AttackNum hits at random, each roll falling into one
						// of count equal bands of [0,1). A target is listed once for every slot it
						// holds while its HP is above 0, so a target with more slots gets a
						// proportionally larger share. Example: with count 3, a roll of 0.5 falls
						// in [0.333, 0.667) and adds a hit to entry 1.
						case 1:
						{
							List<BattleUnit> aliveUnits = new List<BattleUnit>();
							for (j = 0; j < history.results.Length; j++)
							{
								RDHTypes.ActResult result = history.results[j];
								BattleUnit target = this.GetUnit(result.playerId, result.deckId);
								int targetHP = this.GetTurnHP(result.playerId, result.deckId, this.turnCount, i);
								if (targetHP > 0)
								{
									target.sortValue = 0;
									aliveUnits.Add(target);
								}
							}
							for (int n = 0; n < skill.m_AttackNum; n++)
							{
								float roll = MathFunc.RandomValueToOtherThread();
								int count = aliveUnits.Count;
								for (index = 0; index < count; index++)
								{
									float lower = 1f / (float)count * (float)index;
									float upper = 1f / (float)count * (float)(index + 1);
									if (lower <= roll && roll < upper)
									{
										aliveUnits[index].sortValue++;
										break;
									}
								}
							}
							break;
						}
						// Mode 2 gives each living target a random allotment from
						// RandomRangeToOtherThread(0, m_AttackNum). The draw is made again for
						// every slot the target holds, so the last draw is the one that stands.
						case 2:
							for (k = 0; k < history.results.Length; k++)
							{
								RDHTypes.ActResult result = history.results[k];
								BattleUnit target = this.GetUnit(result.playerId, result.deckId);
								int targetHP = this.GetTurnHP(result.playerId, result.deckId, this.turnCount, i);
								if (targetHP > 0)
								{
									target.sortValue = MathFunc.RandomRangeToOtherThread(0, skill.m_AttackNum);
								}
							}
							break;
						}
						// Slots are walked in order, so each hit's damage takes into account the
						// damage of the hits before it.
						for (int resultIdx = 0; resultIdx < history.results.Length; resultIdx++)
						{
							RDHTypes.ActResult result = history.results[resultIdx];
							if (result.playerId == 0)
							{
								continue;
							}
							int atk = result.statusChangeTurn.atk;
							BattleUnit target = this.GetUnit(result.playerId, result.deckId);
							int targetHP = this.GetTurnHP(result.playerId, result.deckId, this.turnCount, i);
							int casterHP = this.GetTurnHP(caster.userID, caster.deckID, this.turnCount, i);
							// Once the caster has no HP at this index, the whole action becomes
							// act code 0 and no further slots are computed. The compaction below
							// still runs.
							if (casterHP <= 0)
							{
								act.act = 0;
								break;
							}
							// In a multi-hit block, the target's HP is lowered by the damage
							// already assigned to its earlier slots. Example: HP 500 with earlier
							// slots of 200 and 150 leaves 150 here.
							if (atk > 1 && resultIdx > 0)
							{
								for (int back = 1; back <= resultIdx; back++)
								{
									if (history.results[resultIdx - back].playerId == result.playerId && history.results[resultIdx - back].deckId == result.deckId)
									{
										targetHP -= history.results[resultIdx - back].damage;
									}
								}
							}
							// When a target is already dead at the start of its block, the whole
							// block is blanked. A block starts where the slot before it holds
							// another target, so targets may roll different hit counts.
							if (targetHP <= 0 && (resultIdx == 0 || history.results[resultIdx - 1].playerId != result.playerId || history.results[resultIdx - 1].deckId != result.deckId))
							{
								int removed = 0;
								for (int slot = resultIdx; slot < resultIdx + atk; slot++)
								{
									if (slot >= history.results.Length)
									{
										break;
									}
									if (history.results[slot].playerId == result.playerId && history.results[slot].deckId == result.deckId)
									{
										history.results[slot] = new RDHTypes.ActResult();
										removed++;
									}
								}
								// resultIdx is moved to the block's last slot, so the loop's
								// increment continues with the next target. Example: atk 3 with
								// all three slots removed adds 2.
								if (removed > 0)
								{
									resultIdx += removed - 1;
								}
								continue;
							}
							// In modes 1 and 2 a slot lands only while the target's sortValue is
							// above zero, and each landing hit uses one. Surplus slots are skipped
							// with no damage computed and no drop entry.
							if (skill.m_SPMultiAtkID == 1 || skill.m_SPMultiAtkID == 2)
							{
								if (target.sortValue > 0)
								{
									target.sortValue--;
								}
								else
								{
									continue;
								}
							}
							// The target's status is swapped for its status at this index only
							// while the AttackElement is built, and restored right after.
							RDHTypes.StatusChange savedTargetStatus = target.GetStatusChange();
							target.SetStatusChange(this.GetTurnStatusChange(result.playerId, result.deckId, this.turnCount, i));
							BattleUnit.AttackElement attackElement = new BattleUnit.AttackElement(caster, target, targetHP, skill, fromAI: false, new Vector2(act.x, act.y));
							// Damage is interpolated between the AttackElement's total minimum and
							// maximum using RandomFloatTSafe, then truncated to int. Example: min
							// 100, max 140 and a random value of 0.5 give 120.
							int damage = (int)Mathf.Lerp(attackElement.totalMinDamage, attackElement.totalMaxDamage, this.RandomFloatTSafe());
							target.SetStatusChange(savedTargetStatus);
							// A deadly blow deals exactly the remaining HP, so remainHp becomes 0.
							// In mode 2 the target's later slots in the block are also cleared and
							// resultIdx jumps past them. A slot without a landing deadly blow has
							// its flag reset, so the flag remains only on slots where it killed.
							if (result.statusChange.deadly_blow == 1 && targetHP > 0)
							{
								damage = targetHP;
								if (skill.m_SPMultiAtkID == 2)
								{
									int skipped = 0;
									for (int next = resultIdx + 1; next < resultIdx + atk; next++)
									{
										if (next >= history.results.Length)
										{
											break;
										}
										if (history.results[next].playerId == result.playerId && history.results[next].deckId == result.deckId)
										{
											history.results[next] = new RDHTypes.ActResult();
											skipped++;
										}
									}
									if (skipped > 0)
									{
										resultIdx += skipped - 1;
									}
								}
							}
							else
							{
								result.statusChange.deadly_blow = 0;
							}
							result.damage = damage;
							// remainHp is clamped at 0, and hp carries the target's maxHP for the
							// response.
							result.remainHp = targetHP - damage;
							if (result.remainHp < 0)
							{
								result.remainHp = 0;
							}
							result.hp = target.maxHP;
							// The default drop is a single empty DropData. CheckDrop runs only on
							// the hit that takes the target from above 0 to 0 or less, so each
							// kill is checked once.
							RDHTypes.DropData[] drops = new RDHTypes.DropData[1] { new RDHTypes.DropData() };
							if (result.remainHp <= 0 && targetHP > 0)
							{
								drops = this.CheckDrop(target);
								foreach (RDHTypes.DropData dropData in drops)
								{
									// Each dropped card adds an entry to m_getCardList, with the
									// level taken from GetDropCardLevel for the target's party.
									if (dropData.cardId > 0)
									{
										Getcard_With_LevelParam cardParam = new Getcard_With_LevelParam();
										cardParam.partyId = target.partyID;
										cardParam.cardIds = new int[1] { dropData.cardId };
										int dropCardLevel = this.GetDropCardLevel(target.partyID, dropData.cardId);
										cardParam.cardLvs = new int[1] { dropCardLevel };
										this.m_getCardList.Add(cardParam);
									}
								}
								// Only the first drop entry is reported, both in dropList here and
								// in history.drops below.
								if (drops[0].cardId > 0 || drops[0].kome > 0 || drops[0].zeni > 0)
								{
									BattleEntryInfo.DropData_vsCPU cpuDrop = new BattleEntryInfo.DropData_vsCPU();
									cpuDrop.partyID = target.partyID;
									cpuDrop.cardID = drops[0].cardId;
									cpuDrop.kome = drops[0].kome;
									cpuDrop.ryo = drops[0].zeni;
									dropList.Add(cpuDrop);
								}
							}
							resultDrops.Add(drops);
							// A tower is recorded only when this hit destroys it.
							if (result.remainHp <= 0 && target.UnitType == BattleUnit.eUnitType.Tower && !destroyedTowers.Contains(target.uniqueID))
							{
								destroyedTowers.Add(target.uniqueID);
							}
						}
						// Compaction removes every slot whose playerId is zero; an action left
						// with no slots becomes act code 0 with empty results.
						List<RDHTypes.ActResult> validResults = new List<RDHTypes.ActResult>();
						for (k = 0; k < history.results.Length; k++)
						{
							if (history.results[k].playerId != 0)
							{
								validResults.Add(history.results[k]);
							}
						}
						if (validResults.Count == 0)
						{
							act.act = 0;
							history.results = new RDHTypes.ActResult[0];
						}
						else
						{
							history.results = validResults.ToArray();
						}
					}
				}
				caster.SetStatusChange(savedStatus);
				index = 0;
				// history.drops is sized to the final result count and filled from resultDrops in
				// the order the slots were processed, taking the first entry of each array.
				// Positions with no recorded drop stay null.
				if (history.results != null)
				{
					history.drops = new RDHTypes.DropData[history.results.Length];
					foreach (RDHTypes.DropData[] dropSet in resultDrops)
					{
						history.drops[index++] = dropSet[0];
					}
				}
			}
			// Third pass: plain attacks. counterTargets holds the uniqueIDs of Normal units that
			// were attacked by a Normal unit, survived, and were not killed by a later attack in
			// this pass.
			List<int> counterTargets = new List<int>();
			for (i = 0; i < turnHistory.actions.Length; i++)
			{
				RDHTypes.BattleHistory history = turnHistory.actions[i];
				RDHTypes.ActData act = history.act;
				BattleUnit unit = this.GetUnit(history.playerId, history.deckId);
				// The target is whatever unit occupies the act's grid cell.
				BattleUnit target = this.GetUnitByGridPos(act.x, act.y);
				RDHTypes.StatusChange savedStatus = unit.GetStatusChange();
				unit.SetStatusChange(this.GetTurnStatusChange(history.playerId, history.deckId, this.turnCount, i));
				switch ((eAct)act.act)
				{
				case eAct.Attack:
				{
					int targetHP = this.GetTurnHP(target.userID, target.deckID, this.turnCount, i);
					int unitHP = this.GetTurnHP(unit.userID, unit.deckID, this.turnCount, i);
					// An attack whose target or attacker has no HP left at this index is
					// cancelled: it becomes act code 0 with empty results.
					if (targetHP <= 0 || unitHP <= 0)
					{
						act.act = 0;
						history.results = new RDHTypes.ActResult[0];
						break;
					}
					history.results = new RDHTypes.ActResult[1];
					history.results[0] = new RDHTypes.ActResult();
					RDHTypes.ActResult result = history.results[0];
					RDHTypes.StatusChange savedTargetStatus = target.GetStatusChange();
					target.SetStatusChange(this.GetTurnStatusChange(target.userID, target.deckID, this.turnCount, i));
					// Damage is computed against the act's cell. If the target's current grid
					// position differs from it, the act coordinates are used instead.
					Vector2 targetPos = target.GetGridPos();
					if (targetPos.x != (float)act.x || targetPos.y != (float)act.y)
					{
						targetPos = new Vector2(act.x, act.y);
					}
					BattleUnit.AttackElement attackElement = new BattleUnit.AttackElement(unit, target, targetHP, null, fromAI: false, targetPos);
					int damage = (int)Mathf.Lerp(attackElement.totalMinDamage, attackElement.totalMaxDamage, this.RandomFloatTSafe());
					target.SetStatusChange(savedTargetStatus);
					result.damage = damage;
					result.remainHp = targetHP - damage;
					result.hp = target.maxHP;
					result.playerId = target.userID;
					result.deckId = target.deckID;
					result.statusChange = new RDHTypes.StatusChange();
					result.statusChangeTurn = new RDHTypes.StatusChangeTurn();
					// A kill triggers the drop check and removes the target from counterTargets,
					// so a unit killed later in the turn does not counter an earlier attacker.
					if (result.remainHp <= 0 && targetHP > 0)
					{
						history.drops = this.CheckDrop(target);
						foreach (RDHTypes.DropData dropData in history.drops)
						{
							if (dropData.cardId > 0)
							{
								Getcard_With_LevelParam cardParam = new Getcard_With_LevelParam();
								cardParam.partyId = target.partyID;
								cardParam.cardIds = new int[1] { dropData.cardId };
								int dropCardLevel = this.GetDropCardLevel(target.partyID, dropData.cardId);
								cardParam.cardLvs = new int[1] { dropCardLevel };
								this.m_getCardList.Add(cardParam);
							}
						}
						int uniqueID = target.uniqueID;
						if (counterTargets.Contains(uniqueID))
						{
							counterTargets.Remove(uniqueID);
						}
						if (history.drops[0].cardId > 0 || history.drops[0].kome > 0 || history.drops[0].zeni > 0)
						{
							BattleEntryInfo.DropData_vsCPU cpuDrop = new BattleEntryInfo.DropData_vsCPU();
							cpuDrop.partyID = target.partyID;
							cpuDrop.cardID = history.drops[0].cardId;
							cpuDrop.kome = history.drops[0].kome;
							cpuDrop.ryo = history.drops[0].zeni;
							dropList.Add(cpuDrop);
						}
						if (target.UnitType == BattleUnit.eUnitType.Tower && !destroyedTowers.Contains(uniqueID))
						{
							destroyedTowers.Add(uniqueID);
						}
					}
					else if (targetHP > 0 && unit.UnitType == BattleUnit.eUnitType.Normal && target.UnitType == BattleUnit.eUnitType.Normal)
					{
						// A Normal target that survives a hit from a Normal attacker becomes a
						// counter candidate. The list holds each uniqueID only once.
						int targetUniqueID = target.uniqueID;
						if (!counterTargets.Contains(targetUniqueID))
						{
							counterTargets.Add(targetUniqueID);
						}
					}
					break;
				}
				// Tower actions need no work in this pass.
				case eAct.Tower:
					break;
				}
				unit.SetStatusChange(savedStatus);
				// Every action leaving this pass has a results array. An action with no array gets
				// one holding a single empty ActResult; an empty array set earlier is kept.
				if (history.results == null)
				{
					history.results = new RDHTypes.ActResult[1];
					history.results[0] = new RDHTypes.ActResult();
				}
			}
			// Fourth pass: one counter entry is built for each attack, in turn order, whose
			// defender is a counter candidate, so a defender hit by two attackers can counter
			// both. Attacks already cancelled to act code 0 are not matched.
			if (counterTargets.Count > 0)
			{
				List<RDHTypes.BattleHistory> counterHistories = new List<RDHTypes.BattleHistory>();
				for (i = 0; i < turnHistory.actions.Length; i++)
				{
					RDHTypes.BattleHistory history = turnHistory.actions[i];
					RDHTypes.ActData act = history.act;
					BattleUnit attacker = this.GetUnit(history.playerId, history.deckId);
					BattleUnit defender = this.GetUnitByGridPos(act.x, act.y);
					eAct actType = (eAct)act.act;
					if (actType != eAct.Attack || !counterTargets.Contains(defender.uniqueID))
					{
						continue;
					}
					// A counter requires the attacker's next grid cell to be attackable from the
					// defender's cell given the defender's size.
					Vector2 attackerPos = attacker.GetNextGridPos();
					if (!defender.IsAttackable(attackerPos, defender.GetGridPos(), defender.GetSize()))
					{
						continue;
					}
					RDHTypes.StatusChange defenderStatus = this.GetTurnStatusChange(defender.userID, defender.deckID, this.turnCount, i);
					if (defenderStatus.disable_counter == 1 || defenderStatus.disable_attack == 1)
					{
						continue;
					}
					// counterTargets is keyed on the defender only. An attack by a tower on a
					// defender that became a candidate through another attack therefore reaches
					// this check, and is excluded here.
					if (attacker.UnitType == BattleUnit.eUnitType.Tower || defender.UnitType == BattleUnit.eUnitType.Tower)
					{
						continue;
					}
					RDHTypes.BattleHistory counterHistory = new RDHTypes.BattleHistory();
					counterHistory.playerId = defender.userID;
					counterHistory.deckId = defender.deckID;
					counterHistory.results = new RDHTypes.ActResult[1];
					counterHistory.results[0] = new RDHTypes.ActResult();
					RDHTypes.ActResult result = counterHistory.results[0];
					RDHTypes.StatusChange savedDefenderStatus = defender.GetStatusChange();
					RDHTypes.StatusChange savedAttackerStatus = attacker.GetStatusChange();
					defender.SetStatusChange(this.GetTurnStatusChange(defender.userID, defender.deckID, this.turnCount, i));
					attacker.SetStatusChange(this.GetTurnStatusChange(attacker.userID, attacker.deckID, this.turnCount, i));
					// The roles are swapped: the defender acts as the attacker of the
					// AttackElement, with target HP passed as 0 and no position.
					BattleUnit.AttackElement attackElement = new BattleUnit.AttackElement(defender, attacker, 0, null, false);
					int damage = (int)Mathf.Lerp(attackElement.totalMinDamage, attackElement.totalMaxDamage, this.RandomFloatTSafe());
					defender.SetStatusChange(savedDefenderStatus);
					attacker.SetStatusChange(savedAttackerStatus);
					int attackerHP = this.GetTurnHP(attacker.userID, attacker.deckID, this.turnCount, i);
					result.damage = damage;
					result.remainHp = attackerHP - damage;
					result.hp = attacker.maxHP;
					result.playerId = attacker.userID;
					result.deckId = attacker.deckID;
					result.playerId = attacker.userID;
					result.deckId = attacker.deckID;
					result.statusChange = new RDHTypes.StatusChange();
					result.statusChangeTurn = new RDHTypes.StatusChangeTurn();
					// When a counter kills the attacker, drops are checked only for attackers
					// outside ownCorps.
					if (result.remainHp <= 0 && attackerHP > 0 && attacker.corps != this.ownCorps)
					{
						counterHistory.drops = this.CheckDrop(attacker);
						if (counterHistory.drops != null)
						{
							foreach (RDHTypes.DropData dropData in counterHistory.drops)
							{
								if (dropData.cardId > 0)
								{
									Getcard_With_LevelParam cardParam = new Getcard_With_LevelParam();
									cardParam.partyId = attacker.partyID;
									cardParam.cardIds = new int[1] { dropData.cardId };
									int dropCardLevel = this.GetDropCardLevel(attacker.partyID, dropData.cardId);
									cardParam.cardLvs = new int[1] { dropCardLevel };
									this.m_getCardList.Add(cardParam);
								}
							}
							if (counterHistory.drops[0].cardId > 0 || counterHistory.drops[0].kome > 0 || counterHistory.drops[0].zeni > 0)
							{
								BattleEntryInfo.DropData_vsCPU cpuDrop = new BattleEntryInfo.DropData_vsCPU();
								cpuDrop.partyID = attacker.partyID;
								cpuDrop.cardID = counterHistory.drops[0].cardId;
								cpuDrop.kome = counterHistory.drops[0].kome;
								cpuDrop.ryo = counterHistory.drops[0].zeni;
								dropList.Add(cpuDrop);
							}
						}
					}
					// The counter is recorded as act code 1 aimed at the attacker's next grid
					// cell, with no tracks. Counter entries are appended after all existing
					// actions, in the order the candidates were found.
					counterHistory.act = new RDHTypes.ActData();
					counterHistory.act.actParam = 0;
					counterHistory.act.act = 1;
					counterHistory.act.x = (int)attacker.GetNextGridPos().x;
					counterHistory.act.y = (int)attacker.GetNextGridPos().y;
					counterHistory.tracks = new RDHTypes.TrackData[0];
					counterHistories.Add(counterHistory);
				}
				if (counterHistories.Count > 0)
				{
					this.m_actionHistories.Clear();
					this.m_actionHistories.AddRange(turnHistory.actions);
					this.m_actionHistories.AddRange(counterHistories);
					turnHistory.actions = this.m_actionHistories.ToArray();
					this.m_actionHistories.Clear();
				}
			}
			// Fifth pass: every act-code-1 action whose unit at the act cell (next grid) is a
			// destroyed tower gets a follow-up entry with act code 5. One entry is made per such
			// action. A tower destroyed only by a skill gets an entry only if some act-code-1
			// action also targeted its cell.
			if (destroyedTowers.Count > 0)
			{
				List<RDHTypes.BattleHistory> towerHistories = new List<RDHTypes.BattleHistory>();
				for (i = 0; i < turnHistory.actions.Length; i++)
				{
					RDHTypes.BattleHistory history = turnHistory.actions[i];
					RDHTypes.ActData act = history.act;
					BattleUnit unit = this.GetUnit(history.playerId, history.deckId);
					BattleUnit tower = this.GetUnitByGridPos(act.x, act.y, nextGrid: true);
					if (act.act != 1 || !destroyedTowers.Contains(tower.uniqueID))
					{
						continue;
					}
					RDHTypes.BattleHistory towerHistory = new RDHTypes.BattleHistory();
					towerHistory.playerId = tower.userID;
					towerHistory.deckId = tower.deckID;
					towerHistory.results = new RDHTypes.ActResult[1];
					towerHistory.results[0] = new RDHTypes.ActResult();
					RDHTypes.ActResult result = towerHistory.results[0];
					// damage is minus half the tower's maxHP, truncated toward zero, and hp holds
					// that half. Example: maxHP 301 gives damage -150 and hp 150. remainHp is
					// fixed at 0.
					int suicideDamage = -tower.maxHP / 2;
					result.damage = suicideDamage;
					result.remainHp = 0;
					result.hp = -suicideDamage;
					result.playerId = tower.userID;
					result.deckId = tower.deckID;
					result.statusChange = new RDHTypes.StatusChange();
					result.statusChangeTurn = new RDHTypes.StatusChangeTurn();
					towerHistory.act = new RDHTypes.ActData();
					// actParam carries the corps of the unit whose action targeted the tower.
					towerHistory.act.actParam = (int)unit.corps;
					towerHistory.act.act = 5;
					towerHistory.act.x = (int)tower.GetGridPos().x;
					towerHistory.act.y = (int)tower.GetGridPos().y;
					towerHistory.tracks = new RDHTypes.TrackData[0];
					towerHistories.Add(towerHistory);
				}
				if (towerHistories.Count > 0)
				{
					this.m_actionHistories.Clear();
					this.m_actionHistories.AddRange(turnHistory.actions);
					this.m_actionHistories.AddRange(towerHistories);
					turnHistory.actions = this.m_actionHistories.ToArray();
					this.m_actionHistories.Clear();
				}
			}
			// The turn's drops are stored under turnCount before m_turnCount is advanced.
			BattleEntryInfo.dropData_vsCPU[this.turnCount] = dropList.ToArray();
			this.m_turnCount++;
		}
		else
		{
			// Without simulation, the response's history is the current content of
			// m_actionHistories, and only when a turn history exists for turnCount.
			BattleEntryInfo.TurnHistory currentHistory = this.turnHistories[this.turnCount];
			if (currentHistory != null)
			{
				((RDHBattleGetturninfo)param).m_param.history = this.m_actionHistories.ToArray();
			}
		}
		// Filled while units are snapshotted. Doom-dead units are left out of the wipe count, and
		// doom-cancelled units get cancel entries.
		List<int> doomDeadUnits = new List<int>();
		List<int> doomCancelUnits = new List<int>();
		// The history always goes out as an array, empty when nothing was set. The tower lists are
		// always sent empty.
		if (((RDHBattleGetturninfo)param).m_param.history == null)
		{
			((RDHBattleGetturninfo)param).m_param.history = new RDHTypes.BattleHistory[0];
		}
		((RDHBattleGetturninfo)param).m_param.towers = new RDHTypes.TowerData[0];
		((RDHBattleGetturninfo)param).m_param.initial_towers = new RDHTypes.TowerData[0];
		// After a positive turn_max has been passed, the response reports m_turnCount; otherwise
		// it reports turnCount.
		if (this.m_turnCount > BattleEntryInfo.regulation.turn_max && BattleEntryInfo.regulation.turn_max > 0)
		{
			((RDHBattleGetturninfo)param).m_param.turn = this.m_turnCount;
		}
		else
		{
			((RDHBattleGetturninfo)param).m_param.turn = this.turnCount;
		}
		((RDHBattleGetturninfo)param).m_param.initial_units = new RDHTypes.BattleUnitData[this.m_unitManager.unitList.Count];
		((RDHBattleGetturninfo)param).m_param.units = new RDHTypes.BattleUnitData[this.m_unitManager.unitList.Count];
		// initial_units and units receive identical values through chained assignments. They are
		// separate BattleUnitData objects with separate deck_cards arrays, but their statusChange
		// and statusChangeRecord fields refer to the same objects. HP, position, side and job are
		// all read from turnCount - 1.
		for (i = 0; i < this.m_unitManager.unitList.Count; i++)
		{
			BattleUnit battleUnit = this.m_unitManager.unitList[i];
			((RDHBattleGetturninfo)param).m_param.initial_units[i] = new RDHTypes.BattleUnitData();
			((RDHBattleGetturninfo)param).m_param.units[i] = new RDHTypes.BattleUnitData();
			((RDHBattleGetturninfo)param).m_param.initial_units[i].deck_cards = new RDHTypes.BattleUnitCard[battleUnit.cardData.Length];
			((RDHBattleGetturninfo)param).m_param.units[i].deck_cards = new RDHTypes.BattleUnitCard[battleUnit.cardData.Length];
			for (int cardIndex = 0; cardIndex < battleUnit.cardData.Length; cardIndex++)
			{
				// A null card slot leaves a null entry in both deck_cards arrays.
				if (battleUnit.cardData[cardIndex] != null)
				{
					((RDHBattleGetturninfo)param).m_param.initial_units[i].deck_cards[cardIndex] = new RDHTypes.BattleUnitCard();
					((RDHBattleGetturninfo)param).m_param.units[i].deck_cards[cardIndex] = new RDHTypes.BattleUnitCard();
					((RDHBattleGetturninfo)param).m_param.units[i].deck_cards[cardIndex].cardId = (((RDHBattleGetturninfo)param).m_param.initial_units[i].deck_cards[cardIndex].cardId = (int)battleUnit.cardData[cardIndex].cardID);
					((RDHBattleGetturninfo)param).m_param.units[i].deck_cards[cardIndex].lv = (((RDHBattleGetturninfo)param).m_param.initial_units[i].deck_cards[cardIndex].lv = battleUnit.cardData[cardIndex].lv);
				}
			}
			((RDHBattleGetturninfo)param).m_param.units[i].deck_id = (((RDHBattleGetturninfo)param).m_param.initial_units[i].deck_id = battleUnit.deckID);
			((RDHBattleGetturninfo)param).m_param.units[i].deck_name = (((RDHBattleGetturninfo)param).m_param.initial_units[i].deck_name = battleUnit.userName + battleUnit.deckID);
			((RDHBattleGetturninfo)param).m_param.units[i].hp = (((RDHBattleGetturninfo)param).m_param.initial_units[i].hp = this.GetTurnHP(battleUnit.userID, battleUnit.deckID, this.turnCount - 1));
			((RDHBattleGetturninfo)param).m_param.units[i].hp_beforeRecovery = (((RDHBattleGetturninfo)param).m_param.initial_units[i].hp_beforeRecovery = this.GetTurnHP(battleUnit.userID, battleUnit.deckID, this.turnCount - 1, -1, beforeRecovery: true));
			((RDHBattleGetturninfo)param).m_param.units[i].name = (((RDHBattleGetturninfo)param).m_param.initial_units[i].name = battleUnit.userName);
			((RDHBattleGetturninfo)param).m_param.units[i].playerId = (((RDHBattleGetturninfo)param).m_param.initial_units[i].playerId = battleUnit.userID);
			((RDHBattleGetturninfo)param).m_param.units[i].playerLv = (((RDHBattleGetturninfo)param).m_param.initial_units[i].playerLv = battleUnit.userLv);
			((RDHBattleGetturninfo)param).m_param.units[i].side = (((RDHBattleGetturninfo)param).m_param.initial_units[i].side = this.GetTurnSide(battleUnit.userID, battleUnit.deckID, this.turnCount - 1));
			// The side whose turn it is gains one skill point over its previous value, except when
			// turnCount is 1 or less; the other side keeps its value. The result is capped at
			// skill 1's m_SkillPoint. Example: previous 4 with a cap of 5 gives 5; previous 5
			// gives 6, which is capped to 5.
			int skillPoint = 0;
			if ((BattleEntryInfo.GetTurnSide(this.turnCount) == BattleEntryInfo.eSide.West && battleUnit.corps == BattleUtil.eCorps.West) || (BattleEntryInfo.GetTurnSide(this.turnCount) == BattleEntryInfo.eSide.East && battleUnit.corps == BattleUtil.eCorps.East))
			{
				if (this.turnCount > 1)
				{
					skillPoint = this.GetTurnSkillPoint(battleUnit.userID, battleUnit.deckID, this.turnCount - 1) + 1;
				}
				else
				{
					skillPoint = this.GetTurnSkillPoint(battleUnit.userID, battleUnit.deckID, this.turnCount - 1);
				}
			}
			else
			{
				skillPoint = this.GetTurnSkillPoint(battleUnit.userID, battleUnit.deckID, this.turnCount - 1);
			}
			if (battleUnit.GetSkill1ID() > 0)
			{
				BattleSkillParam.Element skill1 = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)battleUnit.GetSkill1ID(), battleUnit.intelligence);
				if (skill1 != null && skillPoint > skill1.m_SkillPoint)
				{
					skillPoint = skill1.m_SkillPoint;
				}
			}
			((RDHBattleGetturninfo)param).m_param.units[i].sp = (((RDHBattleGetturninfo)param).m_param.initial_units[i].sp = skillPoint);
			((RDHBattleGetturninfo)param).m_param.units[i].x = (((RDHBattleGetturninfo)param).m_param.initial_units[i].x = (int)this.GetTurnPos(battleUnit.userID, battleUnit.deckID, this.turnCount - 1).x);
			((RDHBattleGetturninfo)param).m_param.units[i].y = (((RDHBattleGetturninfo)param).m_param.initial_units[i].y = (int)this.GetTurnPos(battleUnit.userID, battleUnit.deckID, this.turnCount - 1).y);
			RDHTypes.StatusChange status = new RDHTypes.StatusChange();
			RDHTypes.StatusChangeRecord[] records = new RDHTypes.StatusChangeRecord[0];
			RDHTypes.StatusChangeTurn statusTurn = new RDHTypes.StatusChangeTurn();
			// With SKILL_RECORD_ON, CalcCurrentStatus fills records and status and may change
			// skillPoint; a changed value overrides the reported sp in both snapshots. Otherwise
			// the other overload fills status and statusTurn, and records stays empty.
			if (BattleUtil.SKILL_RECORD_ON)
			{
				int userID = battleUnit.userID;
				int deckID = battleUnit.deckID;
				RDHTypes.StatusChange currentStatus = this.CalcCurrentStatus(userID, deckID, ref records, ref status, ref skillPoint);
				if (((RDHBattleGetturninfo)param).m_param.units[i].sp != skillPoint)
				{
					((RDHBattleGetturninfo)param).m_param.units[i].sp = (((RDHBattleGetturninfo)param).m_param.initial_units[i].sp = skillPoint);
				}
			}
			else
			{
				this.CalcCurrentStatus(battleUnit.userID, battleUnit.deckID, ref status, ref statusTurn);
			}
			((RDHBattleGetturninfo)param).m_param.units[i].statusChangeRecord = (((RDHBattleGetturninfo)param).m_param.initial_units[i].statusChangeRecord = records);
			((RDHBattleGetturninfo)param).m_param.units[i].statusChange = (((RDHBattleGetturninfo)param).m_param.initial_units[i].statusChange = status);
			((RDHBattleGetturninfo)param).m_param.units[i].statusChangeTurn = (((RDHBattleGetturninfo)param).m_param.initial_units[i].statusChangeTurn = statusTurn);
			// A doom count equal to DoomCnt_DieNum forces the reported HP to 0 and marks the unit
			// doom-dead. A count equal to DoomCnt_CancelNum marks it for a cancel entry.
			if (status.doomCnt == BattleSkillParam.DoomCnt_DieNum)
			{
				((RDHBattleGetturninfo)param).m_param.units[i].hp = (((RDHBattleGetturninfo)param).m_param.initial_units[i].hp = 0);
				((RDHBattleGetturninfo)param).m_param.units[i].hp_beforeRecovery = (((RDHBattleGetturninfo)param).m_param.initial_units[i].hp_beforeRecovery = 0);
				doomDeadUnits.Add(battleUnit.uniqueID);
			}
			else if (status.doomCnt == BattleSkillParam.DoomCnt_CancelNum)
			{
				doomCancelUnits.Add(battleUnit.uniqueID);
			}
			((RDHBattleGetturninfo)param).m_param.units[i].job_type = (((RDHBattleGetturninfo)param).m_param.initial_units[i].job_type = this.GetTurnJob(battleUnit.userID, battleUnit.deckID, this.turnCount - 1));
		}
		// Each doom-cancelled unit gets an entry with act code 6, appended to the history read
		// through turnHistories[this.turnCount] while m_turnCount is lowered by one. The increment
		// afterwards restores m_turnCount.
		if (doomCancelUnits.Count > 0)
		{
			this.m_turnCount--;
			BattleEntryInfo.TurnHistory prevTurnHistory = this.turnHistories[this.turnCount];
			List<RDHTypes.BattleHistory> cancelHistories = new List<RDHTypes.BattleHistory>();
			foreach (BattleUnit unit in this.m_unitManager.unitList)
			{
				if (doomCancelUnits.Contains(unit.uniqueID))
				{
					RDHTypes.BattleHistory cancelHistory = new RDHTypes.BattleHistory();
					cancelHistory.playerId = unit.userID;
					cancelHistory.deckId = unit.deckID;
					cancelHistory.results = new RDHTypes.ActResult[1];
					cancelHistory.results[0] = new RDHTypes.ActResult();
					RDHTypes.ActResult result = cancelHistory.results[0];
					result.damage = 0;
					result.remainHp = 0;
					result.hp = unit.maxHP;
					result.playerId = unit.userID;
					result.deckId = unit.deckID;
					result.statusChange = new RDHTypes.StatusChange();
					result.statusChangeTurn = new RDHTypes.StatusChangeTurn();
					cancelHistory.act = new RDHTypes.ActData();
					cancelHistory.act.actParam = 0;
					cancelHistory.act.act = 6;
					cancelHistory.act.x = (int)unit.GetGridPos().x;
					cancelHistory.act.y = (int)unit.GetGridPos().y;
					cancelHistory.tracks = new RDHTypes.TrackData[0];
					cancelHistories.Add(cancelHistory);
				}
			}
			if (cancelHistories.Count > 0)
			{
				this.m_actionHistories.Clear();
				this.m_actionHistories.AddRange(prevTurnHistory.actions);
				this.m_actionHistories.AddRange(cancelHistories);
				prevTurnHistory.actions = this.m_actionHistories.ToArray();
				this.m_actionHistories.Clear();
			}
			this.m_turnCount++;
		}
		((RDHBattleGetturninfo)param).m_param.east_hp = new int[2];
		((RDHBattleGetturninfo)param).m_param.west_hp = new int[2];
		// Side totals: index 0 of east_hp and west_hp sums the current HP of living units, and
		// index 1 sums maxHP. Under rule 2 only Headquarters units count in either sum; under
		// other rules every unit counts.
		bool eastLeaderDead = false;
		bool westLeaderDead = false;
		bool eastWiped = false;
		bool westWiped = false;
		int eastNormalCount = 0;
		int westNormalCount = 0;
		int eastDeadCount = 0;
		int westDeadCount = 0;
		foreach (BattleUnit eastUnit in this.m_unitManager.eastUnitList)
		{
			if (eastUnit.UnitType == BattleUnit.eUnitType.Normal)
			{
				eastNormalCount++;
			}
			if (BattleEntryInfo.regulation.rule == 2)
			{
				if (eastUnit.UnitType == BattleUnit.eUnitType.Headquarters)
				{
					((RDHBattleGetturninfo)param).m_param.east_hp[1] += eastUnit.maxHP;
				}
			}
			else
			{
				((RDHBattleGetturninfo)param).m_param.east_hp[1] += eastUnit.maxHP;
			}
			// HP is taken from the previous turn. A unit counts as dead when it is flagged
			// isDeadTSafe or has 0 HP or less.
			int eastHP = this.GetTurnHP(eastUnit.userID, eastUnit.deckID, this.turnCount - 1, -1, beforeRecovery: false);
			if (eastUnit.isDeadTSafe || eastHP <= 0)
			{
				if (eastUnit.UnitType == BattleUnit.eUnitType.Headquarters)
				{
					eastLeaderDead = true;
				}
				else if (eastUnit.UnitType == BattleUnit.eUnitType.Normal && !doomDeadUnits.Contains(eastUnit.uniqueID))
				{
					// Doom-dead Normal units are left out of the dead count, so a side whose last
					// Normal unit died by doom is not counted as wiped.
					eastDeadCount++;
				}
			}
			else if (BattleEntryInfo.regulation.rule == 2)
			{
				if (eastUnit.UnitType == BattleUnit.eUnitType.Headquarters)
				{
					((RDHBattleGetturninfo)param).m_param.east_hp[0] += eastHP;
				}
			}
			else
			{
				((RDHBattleGetturninfo)param).m_param.east_hp[0] += eastHP;
			}
		}
		// The west side is totalled with the same rules as the east.
		foreach (BattleUnit westUnit in this.m_unitManager.westUnitList)
		{
			if (westUnit.UnitType == BattleUnit.eUnitType.Normal)
			{
				westNormalCount++;
			}
			if (BattleEntryInfo.regulation.rule == 2)
			{
				if (westUnit.UnitType == BattleUnit.eUnitType.Headquarters)
				{
					((RDHBattleGetturninfo)param).m_param.west_hp[1] += westUnit.maxHP;
				}
			}
			else
			{
				((RDHBattleGetturninfo)param).m_param.west_hp[1] += westUnit.maxHP;
			}
			int westHP = this.GetTurnHP(westUnit.userID, westUnit.deckID, this.turnCount - 1, -1, beforeRecovery: false);
			if (westUnit.isDeadTSafe || westHP <= 0)
			{
				if (westUnit.UnitType == BattleUnit.eUnitType.Headquarters)
				{
					westLeaderDead = true;
				}
				else if (westUnit.UnitType == BattleUnit.eUnitType.Normal && !doomDeadUnits.Contains(westUnit.uniqueID))
				{
					westDeadCount++;
				}
			}
			else if (BattleEntryInfo.regulation.rule == 2)
			{
				if (westUnit.UnitType == BattleUnit.eUnitType.Headquarters)
				{
					((RDHBattleGetturninfo)param).m_param.west_hp[0] += westHP;
				}
			}
			else
			{
				((RDHBattleGetturninfo)param).m_param.west_hp[0] += westHP;
			}
		}
		// A side is wiped when at least one Normal unit died and every Normal unit is dead.
		// Example: 3 Normal units with 3 dead is a wipe; a side with no Normal units never is.
		// Under rule 2 only the ownCorps side can be wiped, and other rules skip the test.
		if (BattleEntryInfo.regulation.rule == 1)
		{
			if (eastDeadCount > 0 && eastDeadCount == eastNormalCount)
			{
				eastWiped = true;
			}
			if (westDeadCount > 0 && westDeadCount == westNormalCount)
			{
				westWiped = true;
			}
		}
		else if (BattleEntryInfo.regulation.rule == 2)
		{
			if (eastDeadCount > 0 && eastDeadCount == eastNormalCount && this.ownCorps == BattleUtil.eCorps.East)
			{
				eastWiped = true;
			}
			if (westDeadCount > 0 && westDeadCount == westNormalCount && this.ownCorps == BattleUtil.eCorps.West)
			{
				westWiped = true;
			}
		}
		// resultCode is set to 308 when either Headquarters died under rule 2, when either side is
		// wiped, or when m_turnCount has passed a positive turn_max.
		if ((BattleEntryInfo.regulation.rule == 2 && (eastLeaderDead || westLeaderDead)) || eastWiped || westWiped || (this.m_turnCount > BattleEntryInfo.regulation.turn_max && BattleEntryInfo.regulation.turn_max > 0))
		{
			((RDHBattleGetturninfo)param).m_param.resultCode = 308;
		}
		// The response is stored before the completion flag is set.
		this.m_rdhBattleGetturninfoData = (RDHBattleGetturninfo)param;
		this.m_endedVSCPU_Getturninfo = true;
	}
}
