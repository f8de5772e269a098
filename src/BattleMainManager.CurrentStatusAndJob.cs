public partial class BattleMainManager : UnityEngine.MonoBehaviour
{
	private void CalcCurrentStatus(int playerId, int deckId, ref RDHTypes.StatusChange newSC, ref RDHTypes.StatusChangeTurn newSCTurn)
	{
		// On turn 1 or earlier there is no earlier record to carry forward, so both outputs stay
		// exactly as the caller passed them.
		if (this.turnCount <= 1)
		{
			return;
		}
		// Reads the record at index turnCount - 1; with turnCount 3 that is turnHistories[2].
		BattleEntryInfo.TurnHistory turnHistory = this.turnHistories[this.turnCount - 1];
		RDHTypes.StatusChange statusChange = null;
		RDHTypes.StatusChangeTurn statusChangeTurn = null;
		// A unit is matched on both playerId and deck_id, and only the first match is used.
		foreach (RDHTypes.BattleUnitData battleUnitData in turnHistory.initial_units)
		{
			if (playerId == battleUnitData.playerId && deckId == battleUnitData.deck_id)
			{
				statusChange = battleUnitData.statusChange;
				statusChangeTurn = battleUnitData.statusChangeTurn;
				break;
			}
		}
		// A unit missing from the starting list gets neither carry-over nor the action scan below,
		// so the outputs keep their incoming values.
		if (statusChange == null)
		{
			return;
		}
		// An effect carries over only if more than one turn remained: 3 becomes 2 and its modifier
		// is copied, while 1 or 0 means it has run out and neither field is written. Fields never
		// written keep the caller's values, so an expired effect is cleared only if the caller
		// starts from cleared structs. Every stat below follows the same pattern.
		if (statusChangeTurn.atk > 1)
		{
			newSCTurn.atk = statusChangeTurn.atk - 1;
			newSC.atk = statusChange.atk;
		}
		if (statusChangeTurn.str > 1)
		{
			newSCTurn.str = statusChangeTurn.str - 1;
			newSC.str = statusChange.str;
		}
		if (statusChangeTurn.def > 1)
		{
			newSCTurn.def = statusChangeTurn.def - 1;
			newSC.def = statusChange.def;
		}
		if (statusChangeTurn.intll > 1)
		{
			newSCTurn.intll = statusChangeTurn.intll - 1;
			newSC.intll = statusChange.intll;
		}
		if (statusChangeTurn.mobility > 1)
		{
			newSCTurn.mobility = statusChangeTurn.mobility - 1;
			newSC.mobility = statusChange.mobility;
		}
		if (statusChangeTurn.range > 1)
		{
			newSCTurn.range = statusChangeTurn.range - 1;
			newSC.range = statusChange.range;
		}
		if (statusChangeTurn.recovery > 1)
		{
			newSCTurn.recovery = statusChangeTurn.recovery - 1;
			newSC.recovery = statusChange.recovery;
		}
		if (statusChangeTurn.horse > 1)
		{
			newSCTurn.horse = statusChangeTurn.horse - 1;
			newSC.horse = statusChange.horse;
		}
		if (statusChangeTurn.gun > 1)
		{
			newSCTurn.gun = statusChangeTurn.gun - 1;
			newSC.gun = statusChange.gun;
		}
		if (statusChangeTurn.spear > 1)
		{
			newSCTurn.spear = statusChangeTurn.spear - 1;
			newSC.spear = statusChange.spear;
		}
		if (statusChangeTurn.archer > 1)
		{
			newSCTurn.archer = statusChangeTurn.archer - 1;
			newSC.archer = statusChange.archer;
		}
		if (statusChangeTurn.skill > 1)
		{
			newSCTurn.skill = statusChangeTurn.skill - 1;
			newSC.skill = statusChange.skill;
		}
		if (statusChangeTurn.ninja > 1)
		{
			newSCTurn.ninja = statusChangeTurn.ninja - 1;
			newSC.ninja = statusChange.ninja;
		}
		if (statusChangeTurn.gun_horse > 1)
		{
			newSCTurn.gun_horse = statusChangeTurn.gun_horse - 1;
			newSC.gun_horse = statusChange.gun_horse;
		}
		if (statusChangeTurn.head > 1)
		{
			newSCTurn.head = statusChangeTurn.head - 1;
			newSC.head = statusChange.head;
		}
		if (statusChangeTurn.tower > 1)
		{
			newSCTurn.tower = statusChangeTurn.tower - 1;
			newSC.tower = statusChange.tower;
		}
		if (statusChangeTurn.food_warehouse > 1)
		{
			newSCTurn.food_warehouse = statusChangeTurn.food_warehouse - 1;
			newSC.food_warehouse = statusChange.food_warehouse;
		}
		if (statusChangeTurn.seal_skill > 1)
		{
			newSCTurn.seal_skill = statusChangeTurn.seal_skill - 1;
			newSC.seal_skill = statusChange.seal_skill;
		}
		if (statusChangeTurn.disable_counter > 1)
		{
			newSCTurn.disable_counter = statusChangeTurn.disable_counter - 1;
			newSC.disable_counter = statusChange.disable_counter;
		}
		// Replays that turn's actions in order, so effects applied to this unit during the turn
		// override the carried-over values, and a later result wins over an earlier one.
		for (int i = 0; i < turnHistory.actions.Length; i++)
		{
			RDHTypes.BattleHistory battleHistory = turnHistory.actions[i];
			for (int j = 0; j < battleHistory.results.Length; j++)
			{
				RDHTypes.ActResult actResult = battleHistory.results[j];
				// Only results aimed at this exact player and deck with a status change attached
				// are applied.
				if (actResult.playerId == playerId && actResult.deckId == deckId && actResult.statusChange != null)
				{
					// A nonzero modifier marks the stat as touched, and its duration is copied
					// as-is, replacing the decremented count. Durations are updated this way even
					// when the modifier block below is skipped.
					if (actResult.statusChange.atk != 0f)
					{
						newSCTurn.atk = actResult.statusChangeTurn.atk;
					}
					if (actResult.statusChange.str != 0f)
					{
						newSCTurn.str = actResult.statusChangeTurn.str;
					}
					if (actResult.statusChange.def != 0f)
					{
						newSCTurn.def = actResult.statusChangeTurn.def;
					}
					if (actResult.statusChange.intll != 0f)
					{
						newSCTurn.intll = actResult.statusChangeTurn.intll;
					}
					if (actResult.statusChange.mobility != 0f)
					{
						newSCTurn.mobility = actResult.statusChangeTurn.mobility;
					}
					if (actResult.statusChange.range != 0f)
					{
						newSCTurn.range = actResult.statusChangeTurn.range;
					}
					if (actResult.statusChange.recovery != 0f)
					{
						newSCTurn.recovery = actResult.statusChangeTurn.recovery;
					}
					if (actResult.statusChange.horse != 0f)
					{
						newSCTurn.horse = actResult.statusChangeTurn.horse;
					}
					if (actResult.statusChange.gun != 0f)
					{
						newSCTurn.gun = actResult.statusChangeTurn.gun;
					}
					if (actResult.statusChange.spear != 0f)
					{
						newSCTurn.spear = actResult.statusChangeTurn.spear;
					}
					if (actResult.statusChange.archer != 0f)
					{
						newSCTurn.archer = actResult.statusChangeTurn.archer;
					}
					if (actResult.statusChange.skill != 0f)
					{
						newSCTurn.skill = actResult.statusChangeTurn.skill;
					}
					if (actResult.statusChange.ninja != 0f)
					{
						newSCTurn.ninja = actResult.statusChangeTurn.ninja;
					}
					if (actResult.statusChange.gun_horse != 0f)
					{
						newSCTurn.gun_horse = actResult.statusChangeTurn.gun_horse;
					}
					if (actResult.statusChange.head != 0f)
					{
						newSCTurn.head = actResult.statusChangeTurn.head;
					}
					if (actResult.statusChange.tower != 0f)
					{
						newSCTurn.tower = actResult.statusChangeTurn.tower;
					}
					if (actResult.statusChange.food_warehouse != 0f)
					{
						newSCTurn.food_warehouse = actResult.statusChangeTurn.food_warehouse;
					}
					if (actResult.statusChange.seal_skill != 0)
					{
						newSCTurn.seal_skill = actResult.statusChangeTurn.seal_skill;
					}
					if (actResult.statusChange.disable_counter != 0)
					{
						newSCTurn.disable_counter = actResult.statusChangeTurn.disable_counter;
					}
					// Modifier values are copied only when the result's str is exactly 1. In that
					// case every stat, zeros included, is overwritten from the result, which wipes
					// modifiers carried over for untouched stats, and str itself is stored as 0.
					if (actResult.statusChange.str == 1f)
					{
						newSC.atk = actResult.statusChange.atk;
						newSC.str = 0f;
						newSC.def = actResult.statusChange.def;
						newSC.intll = actResult.statusChange.intll;
						newSC.mobility = actResult.statusChange.mobility;
						newSC.range = actResult.statusChange.range;
						newSC.recovery = actResult.statusChange.recovery;
						newSC.horse = actResult.statusChange.horse;
						newSC.gun = actResult.statusChange.gun;
						newSC.spear = actResult.statusChange.spear;
						newSC.archer = actResult.statusChange.archer;
						newSC.skill = actResult.statusChange.skill;
						newSC.ninja = actResult.statusChange.ninja;
						newSC.gun_horse = actResult.statusChange.gun_horse;
						newSC.head = actResult.statusChange.head;
						newSC.tower = actResult.statusChange.tower;
						newSC.food_warehouse = actResult.statusChange.food_warehouse;
						newSC.seal_skill = actResult.statusChange.seal_skill;
						newSC.disable_counter = actResult.statusChange.disable_counter;
					}
				}
			}
		}
	}

	/// <summary>
	/// Works out the job type a unit holds by the end of the given turn. It starts from the job
	/// recorded at the start of that turn and replays any job-changing skills that hit the unit.
	/// </summary>
	private int GetTurnJob(int playerId, int deckId, int turn)
	{
		BattleUnit unit = this.GetUnit(playerId, deckId);
		// Turn 0 or below, or a turn without a record, falls through to the unit's current job at
		// the end.
		if (turn > 0 && this.turnHistories[turn] != null)
		{
			BattleEntryInfo.TurnHistory turnHistory = this.turnHistories[turn];
			RDHTypes.BattleUnitData battleUnitData = null;
			foreach (RDHTypes.BattleUnitData battleUnitData2 in turnHistory.initial_units)
			{
				if (battleUnitData2.playerId == playerId && battleUnitData2.deck_id == deckId)
				{
					battleUnitData = battleUnitData2;
					break;
				}
			}
			// A unit missing from initial_units falls back to its current job.
			if (battleUnitData == null)
			{
				return (int)unit.jobType;
			}
			// Starts from the job recorded at the start of the turn.
			int num = battleUnitData.job_type;
			// Actions whose results are null or empty are skipped.
			for (int i = 0; i < turnHistory.actions.Length; i++)
			{
				RDHTypes.BattleHistory battleHistory = turnHistory.actions[i];
				if (battleHistory.results != null && battleHistory.results.Length != 0)
				{
					for (int j = 0; j < battleHistory.results.Length; j++)
					{
						RDHTypes.ActResult actResult = battleHistory.results[j];
						// The acting unit, not the target, supplies the intelligence used to
						// resolve the skill's parameters.
						BattleUnit unit2 = this.GetUnit(battleHistory.playerId, battleHistory.deckId);
						// Only actions with act 2 count, and their actParam is read as a skill ID.
						if (actResult.playerId == playerId && actResult.deckId == deckId && battleHistory.act.act == 2)
						{
							BattleSkillParam.Element byIntelligence = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)battleHistory.act.actParam, unit2.intelligence);
							// Only skills of type Other that name a valid m_ChangeJob alter the
							// job.
							if (byIntelligence.m_Type == BattleSkillParam.eSkillType.Other && byIntelligence.m_ChangeJob != CardParam.eJobType.eInvalid)
							{
								// The comparison uses the start-of-turn job, not num. A skill
								// naming a job other than the starting one sets that job. A skill
								// naming the starting job reverts the unit to its first deck
								// card's job. So from start job A, two changes to B in one turn
								// still give B.
								if (battleUnitData.job_type != (int)byIntelligence.m_ChangeJob)
								{
									num = (int)byIntelligence.m_ChangeJob;
								}
								else
								{
									CardParam.Element element = CardParam.Get((CardParam.eID)battleUnitData.deck_cards[0].cardId);
									num = (int)element.m_JobType;
								}
								// break leaves only the results loop, so later actions in the same
								// turn can still change num, and the last matching one wins.
								break;
							}
						}
					}
				}
			}
			return num;
		}
		return (int)unit.jobType;
	}
}
