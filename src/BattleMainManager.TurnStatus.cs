/*
 * Works out a battle unit's state for a given turn: skill points, side, HP, status effects, effect
 * records and map position. Each lookup starts from the unit's entry in that turn's
 * `initial_units` inside `turnHistories` and then replays the turn's actions and their results in
 * order. Actions whose act code is 2 carry a skill id in `actParam`, and the skill is looked up at
 * the acting unit's intelligence. `CalcCurrentStatus` builds the current turn's status from the
 * previous turn's records plus that turn's skill hits, and applies the city (lord) skill on turn
 * 1. It calls `GetTurnHP`, `GetTurnStatusChange` and the `calcStatusChangeRecord` overloads to do
 * so.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class BattleMainManager : MonoBehaviour {
    /// <summary>
    /// Returns the unit's skill points for `turn`: its starting `sp` plus the skill point effects
    /// of other units' skills that hit it during that turn. It returns -1 if the unit itself used a
    /// skill (act 2) with at least one result that turn. It returns 0 when `turn` is 0 or below,
    /// when that turn has no history, or when the unit has no starting entry.
    /// </summary>
    private int GetTurnSkillPoint(int playerId, int deckId, int turn) {
        BattleUnit unit = GetUnit(playerId, deckId);
        // `turnHistories` is indexed by turn number, so `turn` must be a valid index whenever it
        // is positive.
        if (turn > 0 && turnHistories[turn] != null) {
            BattleEntryInfo.TurnHistory history = turnHistories[turn];
            RDHTypes.BattleUnitData unitData = null;
            // The unit is matched on both player id and deck id. If no entry matches, 0 is
            // returned.
            foreach (RDHTypes.BattleUnitData uData in history.initial_units) {
                if (uData.playerId == playerId && uData.deck_id == deckId) {
                    unitData = uData;
                    break;
                }
            }
            if (unitData == null) {
                return 0;
            }
            // Running total of skill point changes from other units' skills; it is added to the
            // starting `sp` at the end.
            int sp = 0;
            for (int i = 0; i < history.actions.Length; i++) {
                RDHTypes.BattleHistory action = history.actions[i];
                if (action.results == null || action.results.Length == 0) {
                    continue;
                }
                for (int j = 0; j < action.results.Length; j++) {
                    RDHTypes.ActResult result = action.results[j];
                    // When this unit is the actor of a skill action with any result, the method
                    // returns -1 at once instead of a point total.
                    if (action.playerId == playerId && action.deckId == deckId) {
                        if (action.act.act == 2) {
                            return -1;
                        }
                    } else {
                        // When another unit acts, only results that land on this unit count, and
                        // only if that action is a skill.
                        if (result.playerId == playerId && result.deckId == deckId) {
                            if (action.act.act == 2) {
                                BattleUnit actUnit = GetUnit(action.playerId, action.deckId);
                                BattleSkillParam.Element skillElem = BattleSkillParam.GetByIntelligence(
                                    (BattleSkillParam.eID)action.act.actParam, actUnit.intelligence);
                                if (skillElem != null && skillElem.m_EffectSkillPoint != 0) {
                                    sp += skillElem.m_EffectSkillPoint;
                                    // Breaking after the first matching result means a skill that
                                    // hits this unit several times in one action changes its
                                    // points only once.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Example: starting sp 3 and two enemy skills with m_EffectSkillPoint -1 that hit this
            // unit give 3 + (-2) = 1.
            return unitData.sp + sp;
        }
        return 0;
    }

    /// <summary>
    /// Returns the side, as an int, that the unit belongs to at `turn`. Only towers can change
    /// owner: their corps is replayed through the history. Every other unit, and any unit when
    /// `turn` is 0 or below, uses its current `corps`.
    /// </summary>
    private int GetTurnSide(int playerId, int deckId, int turn) {
        BattleUnit unit = GetUnit(playerId, deckId);
        if (unit.UnitType == BattleUnit.eUnitType.Tower && turn > 0) {
            int corps = (int)unit.corps;
            // Replays turns 1 through `turn` inclusive and skips turns with no history, so
            // captures from earlier turns carry forward.
            for (int i = 1; i < turn + 1; i++) {
                BattleEntryInfo.TurnHistory history = turnHistories[i];
                if (history == null) {
                    continue;
                }
                for (int j = 0; j < history.actions.Length; j++) {
                    RDHTypes.BattleHistory action = history.actions[j];
                    if (action.results == null || action.results.Length == 0) {
                        continue;
                    }
                    for (int k = 0; k < action.results.Length; k++) {
                        RDHTypes.ActResult result = action.results[k];
                        if (result.playerId == playerId && result.deckId == deckId &&
                             action.act.act == 5) {
                            // An act-5 action with a result on this tower sets its corps to the
                            // action's `actParam`. A later capture overwrites an earlier one, so
                            // the last one wins.
                            corps = action.act.actParam;
                            continue;
                        }
                    }
                }
            }
            return (int)BattleUtil.GetSide((BattleUtil.eCorps)corps);
        }
        // Non-tower units never switch sides here, so the live corps value is used directly.
        return (int)BattleUtil.GetSide(unit.corps);
    }

    /// <summary>
    /// Rebuilds the unit's HP within `turn` from its starting `hp`. It replays the first `i`
    /// actions, or all of them when `i` is -1, accumulating `damage`, where a negative value means
    /// a net heal. Unless `beforeRecovery` is set, it then applies the end-of-turn regeneration. It
    /// falls back to the live `unit.HP` when `turn` is 0 or below, when that turn has no history,
    /// or when the unit has no starting entry.
    /// </summary>
    private int GetTurnHP(int playerId, int deckId, int turn, int i = -1, bool beforeRecovery = false) {
        BattleUnit unit = GetUnit(playerId, deckId);
        if (turn > 0 && turnHistories[turn] != null) {
            int damage = 0;
            BattleEntryInfo.TurnHistory history = turnHistories[turn];
            RDHTypes.BattleUnitData unitData = null;
            foreach (RDHTypes.BattleUnitData uData in history.initial_units) {
                if (uData.playerId == playerId && uData.deck_id == deckId) {
                    unitData = uData;
                    break;
                }
            }
            if (unitData == null) {
                return unit.HP;
            }
            // -1 is the default and means "through the end of the turn". Any other value replays
            // actions 0 through i-1 only.
            if (i == -1) {
                i = history.actions.Length;
            }
            for (int j = 0; j < i && j < history.actions.Length; j++) {
                RDHTypes.BattleHistory action = history.actions[j];
                if (action.results == null || action.results.Length == 0) {
                    continue;
                }

                BattleUnit atkUnit = GetUnit(action.playerId, action.deckId);
                int attackDamage = 0;
                for (int k = 0; k < action.results.Length; k++) {
                    RDHTypes.ActResult result = action.results[k];
                    // For skill actions, the skill is looked up once per result at the acting
                    // unit's intelligence. It is used both for hits on this unit and for damage
                    // this unit deals.
                    if (action.act.act == 2) {
                        BattleSkillParam.Element skillElem = BattleSkillParam.GetByIntelligence(
                            (BattleSkillParam.eID)action.act.actParam, atkUnit.intelligence);
                        if (result.playerId == playerId && result.deckId == deckId) {
                            // Recovery skills reduce `damage`, capped so that HP does not pass
                            // maxHP. Example: hp 900, damage 50, heal 300 and maxHP 1000 give a
                            // heal of 1000 - 850 = 150. The `continue` skips the attacker-side
                            // check for this result.
                            if (skillElem.m_Type == BattleSkillParam.eSkillType.Recovery) {
                                int recovery = result.damage;
                                if ((unitData.hp - damage) + recovery > unit.maxHP) {
                                    recovery = unit.maxHP - (unitData.hp - damage);
                                }
                                damage -= recovery;
                                continue;
                            }
                            // A skill hit counts as damage only if the skill has a damage rate or
                            // the result is a deadly blow. Other skill results, such as pure
                            // status changes, leave HP alone.
                            if (skillElem.m_DamageRate > 0 ||
                                 skillElem.m_PDamageRate > 0 ||
                                 result.statusChange.deadly_blow == 1) {
                                damage += result.damage;
                            }
                        }
                        // Damage dealt by this unit with a damaging skill that has `m_Soldier` set
                        // is summed so that the absorption step after the loop can heal it.
                        if (action.playerId == playerId && action.deckId == deckId) {
                            if (skillElem.m_DamageRate > 0 || skillElem.m_PDamageRate > 0) {
                                if (skillElem.m_Soldier > 0) {
                                    attackDamage += result.damage;
                                }
                            }
                        }
                    } else {
                        // Act code 1 results on this unit add their damage directly, with no skill
                        // lookup.
                        if (result.playerId == playerId && result.deckId == deckId && action.act.act == 1) {
                            damage += result.damage;
                        }
                    }
                }
                // 兵力吸収の場合のダメージ計算がここで必要
                if (action.playerId == playerId && action.deckId == deckId && action.act.act == 2) {
                    BattleSkillParam.Element skillElem = BattleSkillParam.GetByIntelligence(
                        (BattleSkillParam.eID)action.act.actParam, atkUnit.intelligence);
                    if (skillElem.m_DamageRate > 0 || skillElem.m_PDamageRate > 0) {
                        if (skillElem.m_Soldier > 0) {
                            // Absorption heals the truncated product of damage dealt and
                            // `m_Soldier`, capped at maxHP. Example: 400 damage dealt with
                            // m_Soldier 0.25 heals 100, but hp 1000, damage 50 and maxHP 1000 cap
                            // the heal at 50.
                            int recovery = (int)(attackDamage * skillElem.m_Soldier);
                            if ((unitData.hp - damage) + recovery > unit.maxHP) {
                                recovery = unit.maxHP - (unitData.hp - damage);
                            }
                            damage -= recovery;
                        }
                    }
                }
                // 拠点制圧スキルの場合、ダメージ計算がここで必要
                if (action.playerId == playerId && action.deckId == deckId && action.act.act == 5) {
                    // An act-5 action by this unit replaces any damage gathered so far, so the HP
                    // after it is maxHP / 2 with integer division. Example: maxHP 1001 leaves 500,
                    // whatever happened before.
                    damage = unitData.hp - unit.maxHP / 2;
                }
            }
            // End-of-turn regeneration. The corps is taken from `turnCount`, the current turn, and
            // not from the `turn` argument.
            if (beforeRecovery == false) {
                BattleUtil.eCorps corps = BattleEntryInfo.GetTurnCorps(turnCount);
                // Regeneration applies only with a positive recovery rate, when it is this unit's
                // corps' turn, when the unit is not dead, and when its starting hp still exceeds
                // the damage taken.
                if (unitData.statusChange.recovery > 0 && corps == unit.corps &&
                     unit.isDeadTSafe == false && unitData.hp > damage) {
                    // The rate is a fraction of maxHP. Example: recovery 0.1 and maxHP 1000 heal
                    // 100, unless `disable_recovery` is 1, and the total is still capped at maxHP.
                    int recovery = (int)(unitData.statusChange.recovery * unit.maxHP);
                    if (unitData.statusChange.disable_recovery == 1) {
                        recovery = 0;
                    }
                    if ((unitData.hp - damage) + recovery > unit.maxHP) {
                        recovery = unit.maxHP - (unitData.hp - damage);
                    }
                    damage -= recovery;
                }
            }
            // HP is clamped only from above, so a result of zero or less is returned as is.
            int hp = unitData.hp - damage;
            if (hp > unit.maxHP) {
                hp = unit.maxHP;
            }
            return hp;
        }
        return unit.HP;
    }

    /// <summary>
    /// Returns the status change in effect for the unit after the first `i` actions of `turn`. The
    /// starting point is the unit's current status passed through `AdjustStatusChange` with a fresh
    /// `StatusChange`. With `i` 0 no action is replayed, and `CalcCurrentStatus` relies on that.
    /// </summary>
    private RDHTypes.StatusChange GetTurnStatusChange(int playerId, int deckId, int turn, int i) {
        BattleUnit unit = GetUnit(playerId, deckId);
        if (turn > 0 && turnHistories[turn] != null) {
            RDHTypes.StatusChange statusChange = AdjustStatusChange(unit.GetStatusChange(), new RDHTypes.StatusChange());
            BattleEntryInfo.TurnHistory history = turnHistories[turn];
            RDHTypes.BattleUnitData unitData = null;
            foreach (RDHTypes.BattleUnitData uData in history.initial_units) {
                if (uData.playerId == playerId && uData.deck_id == deckId) {
                    unitData = uData;
                    break;
                }
            }
            // The loop stops at `i` or at the end of the action list, whichever comes first.
            for (int j = 0; j < i && j < history.actions.Length; j++) {
                RDHTypes.BattleHistory action = history.actions[j];
                if (action.results == null || action.results.Length == 0) {
                    continue;
                }
                for (int k = 0; k < action.results.Length; k++) {
                    RDHTypes.ActResult result = action.results[k];
                    if (result.playerId == playerId && result.deckId == deckId && action.act.act == 2) {
                        // Each skill result on this unit replaces the whole status change rather
                        // than merging fields, so the last such result within the first `i`
                        // actions wins.
                        statusChange = result.statusChange;
                    }
                }
            }
            return statusChange;
        }
        return AdjustStatusChange(unit.GetStatusChange(), new RDHTypes.StatusChange());
     }

    /// <summary>
    /// Lists the timed effect records on the unit for `turn`. It starts with the records in its
    /// starting entry that still have turns left, then adds one record per skill hit with a lasting
    /// duration during the turn. When `turn` is 0 or below, or that turn has no history, it returns
    /// the unit's live `statusChangeRecord`.
    /// </summary>
    private RDHTypes.StatusChangeRecord[] GetStatusChangeRecord(int playerId, int deckId, int turn) {
        List<RDHTypes.StatusChangeRecord> record = new List<RDHTypes.StatusChangeRecord>();
        BattleUnit unit = GetUnit(playerId, deckId);
        if (turn > 0 && turnHistories[turn] != null) {
            RDHTypes.StatusChange statusChange = unit.GetStatusChange();
            BattleEntryInfo.TurnHistory history = turnHistories[turn];
            RDHTypes.BattleUnitData unitData = null;
            foreach (RDHTypes.BattleUnitData uData in history.initial_units) {
                if (uData.playerId == playerId && uData.deck_id == deckId) {
                    unitData = uData;
                    if (uData.statusChangeRecord != null) {
                        foreach (RDHTypes.StatusChangeRecord record2 in uData.statusChangeRecord) {
                            // Records at 0 turns or fewer have expired and are not carried into
                            // the result.
                            if (record2.turn > 0) {
                                record.Add(record2);
                            }
                        }
                    }
                    break;
                }
            }
            for (int j = 0; j < history.actions.Length; j++) {
                RDHTypes.BattleHistory action = history.actions[j];
                if (action.results == null || action.results.Length == 0) {
                    continue;
                }
                BattleUnit atkUnit = GetUnit(action.playerId, action.deckId);
                for (int k = 0; k < action.results.Length; k++) {
                    RDHTypes.ActResult result = action.results[k];
                    // Every result of a skill action on this unit is checked, so a skill hitting
                    // it twice adds two records.
                    if (result.playerId == playerId && result.deckId == deckId && action.act.act == 2) {
                        BattleSkillParam.Element skillElem = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)action.act.actParam, atkUnit.intelligence);
                        if (skillElem != null && skillElem.m_Turn > 0) {
                            RDHTypes.StatusChangeRecord newRecord = new RDHTypes.StatusChangeRecord();
                            newRecord.user_id = action.playerId;
                            newRecord.deck_id = action.deckId;
                            // The new record names the caster as `user_id`/`deck_id` and lasts the
                            // skill's full `m_Turn`.
                            newRecord.turn = skillElem.m_Turn;

                            record.Add(newRecord);
                        }
                    }
                }
            }
            return record.ToArray();
        }
        return unit.statusChangeRecord;
    }

    /**
     * 対象のユニットが弱体化スキルのターン数で i 以下の行動中に発動しているか
     */
    private bool IsTurnDownSkillTurn(int playerId, int deckId, int turn, int i) {
        // Only skills whose skill point effect is negative count. The first one found among the
        // first `i` actions returns true, and `turn` 0 or below returns false.
        if (turn > 0 && turnHistories[turn] != null) {
            BattleEntryInfo.TurnHistory history = turnHistories[turn];
            for (int j = 0; j < i && j < history.actions.Length; j++) {
                RDHTypes.BattleHistory action = history.actions[j];
                if (action.results == null || action.results.Length == 0) {
                    continue;
                }
                BattleUnit atkUnit = GetUnit(action.playerId, action.deckId);
                for (int k = 0; k < action.results.Length; k++) {
                    RDHTypes.ActResult result = action.results[k];
                    if (result.playerId == playerId && result.deckId == deckId && action.act.act == 2) {
                        BattleSkillParam.Element skillElem = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)action.act.actParam, atkUnit.intelligence);
                        if (skillElem.m_EffectSkillPoint < 0) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the unit's grid position for `turn`: where it moved to, where it started, or its
    /// live next grid position when there is no history for that turn.
    /// </summary>
    private Vector2 GetTurnPos(int playerId, int deckId, int turn) {
        BattleUnit unit = GetUnit(playerId, deckId);
        if (turn > 0 && turnHistories[turn] != null) {
            // Like the other lookups, this one checks the history for null.
            BattleEntryInfo.TurnHistory history = turnHistories[turn];
            RDHTypes.BattleUnitData unitData = null;
            foreach (RDHTypes.BattleUnitData uData in history.initial_units) {
                if (uData.playerId == playerId && uData.deck_id == deckId) {
                    unitData = uData;
                    break;
                }
            }
            // The first action by this unit with a non-empty track decides the result, and the
            // track's final point is its destination. Later moves by the same unit in that turn
            // are not considered.
            for (int j = 0; j < history.actions.Length; j++) {
                RDHTypes.BattleHistory action = history.actions[j];
                RDHTypes.TrackData[] tracks = action.tracks;
                if (tracks == null) { continue; }
                if (tracks.Length == 0) { continue; }
                if (action.playerId == playerId && action.deckId == deckId) {
                    return new Vector2(tracks[tracks.Length - 1].x, tracks[tracks.Length - 1].y);
                }
            }
            // When the unit never moved that turn, its starting coordinates from `initial_units`
            // are used.
            if (unitData != null) {
                return new Vector2(unitData.x, unitData.y);
            }
        }
        return unit.GetNextGridPos();
    }

    /// <summary>
    /// Builds the unit's status for the current turn (`turnCount`). It writes the combined status
    /// change to `newSC`, the surviving effect records to `newSCRecord`, and adds any city skill
    /// point effect to `skill_point`. It returns the unit's starting status change from the
    /// previous turn, or a fresh one on turn 1. From turn 2 on, the previous turn's records are
    /// aged by one turn and the previous turn's skill hits are replayed. On turn 1 only the city
    /// (lord) skill is considered.
    /// </summary>
    private RDHTypes.StatusChange CalcCurrentStatus(int playerId, int deckId, ref RDHTypes.StatusChangeRecord[] newSCRecord, ref RDHTypes.StatusChange newSC, ref int skill_point) {
        BattleUnit unit = GetUnit(playerId, deckId);
        List<RDHTypes.StatusChangeRecord> record = new List<RDHTypes.StatusChangeRecord>();
        List<RDHTypes.StatusChangeRecord> record_one_turn = new List<RDHTypes.StatusChangeRecord>();

        // On turn 1 this stays a fresh `StatusChange`, and `newSC` is not reset, so the city skill
        // is applied on top of whatever the caller passed in.
        RDHTypes.StatusChange baseSC = new RDHTypes.StatusChange();
        if (turnCount > 1) {
            BattleEntryInfo.TurnHistory history = turnHistories[turnCount - 1];
            RDHTypes.StatusChangeRecord[] srec_old = null;
            // There is no break, so if several starting entries match, the last one supplies the
            // old records and the base status.
            foreach (RDHTypes.BattleUnitData uData in history.initial_units) {
                if (playerId == uData.playerId && deckId == uData.deck_id) {
                    srec_old = uData.statusChangeRecord;
                    baseSC = uData.statusChange;
                }
            }
            // From turn 2 on, the status is rebuilt from nothing: only effects that still have
            // turns left are applied again.
            newSC = new RDHTypes.StatusChange();
            if (srec_old != null) {
                foreach (RDHTypes.StatusChangeRecord record2 in srec_old) {
                    BattleUnit actUnit = GetUnit(record2.user_id, record2.deck_id);
                    int skillUnitHP = 1;
                    BattleSkillParam.Element skillElem;
                    // Records from the lord deck come from a city skill. For an allied unit that
                    // is the battle helper's town commander's politics skill, otherwise the
                    // battle's `citySkillParam`. It is converted into a battle skill element.
                    if (record2.deck_id == CitySkillParam_Battle.LORD_DECK_ID) {
                        CitySkillParam_Battle.Element elem = citySkillParam;
                        if (unit.isAllied) {
                            RDHTypes.Friendship friend = UserDataManager.Instance.GetPlayerDataManager().battleHelper;
                            CardData card = new CardData((CardParam.eID)friend.town_commanderId, friend.town_commanderLevel, friend.town_commanderBreakCount);
                            CardParam.Element cardElem = CardParam.Get(card.cardID);
                            elem = CitySkillParam_Battle.GetByIntelligence((CitySkillParam_Battle.eID)cardElem.m_PoliticsSkill1, card.inteligence);
                        }
                        skillElem = BattleSkillParam.GetElemFromCBattleSkillParam(elem);
                    } else {
                        // For unit-cast records the caster's HP at the end of the previous turn,
                        // regeneration included, decides whether a doom effect it placed is
                        // cancelled. City skills keep `skillUnitHP` at 1.
                        skillUnitHP = GetTurnHP(record2.user_id, record2.deck_id, turnCount - 1);
                        skillElem = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)actUnit.GetSkill1ID(), actUnit.intelligence);
                    }
                    if (skillElem != null) {
                        // A type-15 record whose caster has fallen, and whose skill has the 16 bit
                        // set in `m_StateChange` (the bit that feeds the `doomCnt` slot), sets
                        // `doomCnt` to the cancel value. The record itself is not carried over.
                        if (record2.changeType == 15 && skillUnitHP <= 0 && (skillElem.m_StateChange & 16) > 0) {
                            newSC.doomCnt = BattleSkillParam.DoomCnt_CancelNum;
                        } else if (record2.turn > 1) {
                            int newTurn = record2.turn - 1;
                            if (record2.changeType == 21 ||
                                 record2.changeType == 22 ||
                                 record2.changeType == 23 ||
                                 record2.changeType == 24) {
                                // Types 21 to 24 copy a single prevent flag from the unit's
                                // current adjusted status (`i` is 0, so no action is replayed)
                                // instead of taking it from the skill.
                                switch (record2.changeType) {
                                case 21:
                                    newSC.prevent_seal_skill = GetTurnStatusChange(playerId, deckId, turnCount, 0).prevent_seal_skill;
                                    break;
                                case 22:
                                    newSC.prevent_disable_counter = GetTurnStatusChange(playerId, deckId, turnCount, 0).prevent_disable_counter;
                                    break;
                                case 23:
                                    newSC.prevent_disable_attack = GetTurnStatusChange(playerId, deckId, turnCount, 0).prevent_disable_attack;
                                    break;
                                case 24:
                                    newSC.prevent_deadly_blow = GetTurnStatusChange(playerId, deckId, turnCount, 0).prevent_deadly_blow;
                                    break;
                                }
                            } else {
                                // All other record types re-apply the skill's value for that one
                                // `eValueType`, added to the status being rebuilt.
                                newSC = AdjustStatusChange(newSC, skillElem, unit,
                                                          false, (BattleSkillParam.eValueType)record2.changeType);
                            }
                            // 偵察範囲を広げるスキルのレベルアップ処理
                            // BattleUtil.VISIBLEAREA_HIERARCHY は偵察範囲が広い順に並んでいます
                            if (record2.changeType == 18 && skillElem.m_ScoutArea != 1) {
                                // Steps the scout area down the hierarchy by the number of turns
                                // already elapsed (m_Turn - newTurn). Example: the skill's area at
                                // index 3, m_Turn 4 and newTurn 2 give index 3 - 2 = 1. When the
                                // elapsed count exceeds the index, or the step lands on the value
                                // 1, the area becomes 401. A match at index 0 is ignored, so
                                // scoutArea keeps what AdjustStatusChange set.
                                for (int i = 0; i < BattleUtil.VISIBLEAREA_HIERARCHY.Length; i++) {
                                    if (i > 0 && BattleUtil.VISIBLEAREA_HIERARCHY[i] == skillElem.m_ScoutArea) {
                                        if (i < (skillElem.m_Turn - newTurn)) {
                                            newSC.scoutArea = 401;
                                        } else {
                                            newSC.scoutArea = BattleUtil.VISIBLEAREA_HIERARCHY[i - (skillElem.m_Turn - newTurn)];
                                            if (newSC.scoutArea == 1) {
                                                newSC.scoutArea = 401;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }

                            // A live doom record from a skill with the 16 bit resets `doomCnt` to
                            // 1, overwriting any value set above.
                            if (record2.changeType == 15 &&
                                 (skillElem.m_StateChange & 16) > 0) {
                                newSC.doomCnt = 1;
                            }
                            // The carried record keeps its caster and type with the decremented
                            // turn count.
                            RDHTypes.StatusChangeRecord record3 = new RDHTypes.StatusChangeRecord();
                            record3.user_id = record2.user_id;
                            record3.deck_id = record2.deck_id;
                            record3.changeType = record2.changeType;
                            record3.turn = newTurn;
                            record.Add(record3);
                        } else if (record2.turn == 1) {
                            if (record2.changeType == 15) {
                                newSC.doomCnt = BattleSkillParam.DoomCnt_DieNum;
                                RDHTypes.StatusChangeRecord record3 = new RDHTypes.StatusChangeRecord();
                                record3.user_id = record2.user_id;
                                record3.deck_id = record2.deck_id;
                                record3.changeType = record2.changeType;
                                record3.turn = newSC.doomCnt;
                                record.Add(record3);
                            }
                            // Expiring records are also kept in `record_one_turn` so that a later
                            // turn-extending skill can restore their effects.
                            RDHTypes.StatusChangeRecord record4 = new RDHTypes.StatusChangeRecord();
                            record4.user_id = record2.user_id;
                            record4.deck_id = record2.deck_id;
                            record4.changeType = record2.changeType;
                            record4.turn = 1;
                            record_one_turn.Add(record4);
                        }
                    }
                }
            }
            // Set when a turn-shortening skill removes a record. The status is then rebuilt from
            // the surviving records after the loop.
            bool doomChangeFlg = false;
            for (int i = 0; i < history.actions.Length; i++) {
                RDHTypes.BattleHistory action = history.actions[i];
                if (action.results == null || action.results.Length == 0) {
                    continue;
                }
                int deckCardId = action.act.deckCardId;
                for (int j = 0; j < action.results.Length; j++) {
                    // `unit` is rebound to the acting unit, so the `AdjustStatusChange` calls
                    // below and the rebuild after the loop receive the caster. The turn-1 block
                    // fetches the target again.
                    unit = GetUnit(action.playerId, action.deckId);
                    RDHTypes.ActResult result = action.results[j];
                    // Only skill results on this unit whose `statusChange.str` is 1 are replayed.
                    if (result.playerId == playerId && result.deckId == deckId && action.act.act == 2 &&
                         result.statusChange != null && result.statusChange.str == 1) {
                        BattleSkillParam.Element skillElem = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)action.act.actParam, unit.intelligence);
                        if (skillElem != null) {
                            if (skillElem.m_Turn > 0 || BattleSkillParam.IsChangeCancelSkill(skillElem) || skillElem.m_ChangeTurn != 0) {
                                // A non-zero `m_ChangeTurn` shifts the remaining turns of every
                                // carried record. Example: -2 turns a record with 1 turn left into
                                // -1, so it is removed.
                                if (skillElem.m_ChangeTurn != 0) {
                                    for (int k = 0; k < record.Count; k++) {
                                        int newTurn = record[k].turn + skillElem.m_ChangeTurn;
                                        // Removing at k and stepping k back keeps the scan from
                                        // skipping the entry that slides into slot k.
                                        if (newTurn <= 0) {
                                            record.RemoveAt(k);
                                            --k;
                                            doomChangeFlg = true;
                                        } else {
                                            RDHTypes.StatusChangeRecord record2 = new RDHTypes.StatusChangeRecord();
                                            record2.user_id = record[k].user_id;
                                            record2.deck_id = record[k].deck_id;
                                            record2.changeType = record[k].changeType;
                                            record2.turn = newTurn;
                                            record[k] = record2;
                                        }
                                    }
                                    // The previous turn's original records are shifted as well and
                                    // appended with one turn taken off. Their skill values are
                                    // re-applied, so a lengthened effect is restored even if it
                                    // was dropped above. Example: m_ChangeTurn +1 and an old turn
                                    // of 2 add a record with 2 turns.
                                    for (int k = 0; srec_old != null && k < srec_old.Length; k++) {
                                        int newTurn = srec_old[k].turn + skillElem.m_ChangeTurn;
                                        if (newTurn > 0) {
                                            RDHTypes.StatusChangeRecord record2 = new RDHTypes.StatusChangeRecord();
                                            record2.user_id = srec_old[k].user_id;
                                            record2.deck_id = srec_old[k].deck_id;
                                            record2.changeType = srec_old[k].changeType;
                                            record2.turn = newTurn - 1;
                                            record.Add(record2);
                                            BattleUnit actUnit = GetUnit(record2.user_id, record2.deck_id);
                                            BattleSkillParam.Element skillElem2;
                                            if (record2.deck_id == CitySkillParam_Battle.LORD_DECK_ID) {
                                                CitySkillParam_Battle.Element elem = citySkillParam;
                                                if (unit.isAllied) {
                                                    RDHTypes.Friendship friend = UserDataManager.Instance.GetPlayerDataManager().battleHelper;
                                                    CardData card = new CardData((CardParam.eID)friend.town_commanderId, friend.town_commanderLevel, friend.town_commanderBreakCount);
                                                    CardParam.Element cardElem = CardParam.Get(card.cardID);
                                                    elem = CitySkillParam_Battle.GetByIntelligence((CitySkillParam_Battle.eID)cardElem.m_PoliticsSkill1, card.inteligence);
                                                }
                                                skillElem2 = BattleSkillParam.GetElemFromCBattleSkillParam(elem);
                                            } else {
                                                skillElem2 = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)actUnit.GetSkill1ID(), actUnit.intelligence);
                                            }
                                            newSC = AdjustStatusChange(newSC, skillElem2, unit, false, (BattleSkillParam.eValueType)record2.changeType);
                                        }
                                    }
                                }
                                // A new doom is not recorded again when one is already counting
                                // down and this skill also carries the 16 bit.
                                bool bSkipDoom = (newSC.doomCnt > 0 && (skillElem.m_StateChange & 16) > 0);

                                // For cancel-type skills that last turns, the skill is applied
                                // once to compute the records and then applied again with the last
                                // flag false before the general step below.
                                if (skillElem.m_Turn > 0 && BattleSkillParam.IsChangeCancelSkill(skillElem)) {
                                    newSC = AdjustStatusChange(newSC, skillElem, unit, true
                                                              , BattleSkillParam.eValueType.None, true);

                                    calcStatusChangeRecord(skillElem, newSC, action.playerId, action.deckId, ref record, bSkipDoom);
                                    // 一度計算した記録を外す
                                    newSC = AdjustStatusChange(newSC, skillElem, unit, true
                                                              , BattleSkillParam.eValueType.None, false);
                                } else {
                                    newSC = AdjustStatusChange(newSC, skillElem, unit, true
                                                              , BattleSkillParam.eValueType.None, true);
                                }
                                // A turn-extending skill re-applies the effects that expired this
                                // turn, built from `record_one_turn` with each caster's battle
                                // skill, and merges them into `newSC`.
                                if (skillElem.m_ChangeTurn > 0) {
                                    RDHTypes.StatusChange insSC = new RDHTypes.StatusChange();
                                    foreach (RDHTypes.StatusChangeRecord ins in record_one_turn) {
                                        BattleUnit actUnit = GetUnit(ins.user_id, ins.deck_id);
                                        BattleSkillParam.Element skillElem2;
                                        skillElem2 = BattleSkillParam.GetByIntelligence(actUnit.GetBattleSkillID(), actUnit.intelligence);
                                        insSC = AdjustStatusChange(insSC, skillElem2, unit,
                                                                  false, (BattleSkillParam.eValueType)ins.changeType, true);
                                    }
                                    newSC = AdjustStatusChange(newSC, insSC);
                                }
                                // For area and continuous attacks the deadly blow prevention is
                                // taken from the server result rather than from the skill.
                                if (skillElem.m_Type ==BattleSkillParam.eSkillType.AreaAttack_Bow ||
                                     skillElem.m_Type ==BattleSkillParam.eSkillType.AreaAttack_CloseRange||
                                     skillElem.m_Type ==BattleSkillParam.eSkillType.AreaAttack_Gun ||
                                     skillElem.m_Type ==BattleSkillParam.eSkillType.ContinuousAttack) {
                                        newSC.prevent_deadly_blow = result.statusChange.prevent_deadly_blow;
                                     }
                                // Refreshes the record list against the new status: zeroed slots
                                // lose their records and slots the skill touches gain a record.
                                calcStatusChangeRecord(skillElem, newSC, action.playerId, action.deckId, ref record, bSkipDoom);
                                continue;
                            } else if (skillElem.m_Type ==BattleSkillParam.eSkillType.AreaAttack_Bow ||
                                    skillElem.m_Type ==BattleSkillParam.eSkillType.AreaAttack_CloseRange||
                                    skillElem.m_Type ==BattleSkillParam.eSkillType.AreaAttack_Gun ||
                                    skillElem.m_Type ==BattleSkillParam.eSkillType.ContinuousAttack) {
                                // フィールド状態変更のケアでturn経過しないものでつながらないので単独でケア
                                newSC.prevent_deadly_blow = result.statusChange.prevent_deadly_blow;
                                calcStatusChangeRecord(skillElem, newSC, action.playerId, action.deckId, ref record);
                            }
                        }
                    }
                }
            }
            // After a shortening removed records, `newSC` is rebuilt from the records that are
            // left. This drops effects whose records were removed.
            if (doomChangeFlg) {
                RDHTypes.StatusChange insSC = new RDHTypes.StatusChange();
                for (int j = 0; j < record.Count; j++) {
                    BattleUnit actUnit = GetUnit(record[j].user_id, record[j].deck_id);
                    BattleSkillParam.Element skillElem2 = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)(actUnit.GetSkill1ID()), actUnit.intelligence);
                    insSC = AdjustStatusChange(insSC, skillElem2, unit, false, (BattleSkillParam.eValueType)record[j].changeType);
                }
                // Only the die and cancel doom values survive the rebuild. Any other `doomCnt`
                // comes from the remaining records.
                if (newSC.doomCnt == BattleSkillParam.DoomCnt_DieNum || newSC.doomCnt == BattleSkillParam.DoomCnt_CancelNum) {
                    insSC.doomCnt = newSC.doomCnt;
                }
                newSC = insSC;
            }
        }

        // On turn 1 the city skill is applied once, to eligible units only; `flg` tracks whether
        // the unit still qualifies.
        if (turnCount == 1) {
            bool flg = true;
            unit = GetUnit(playerId, deckId);
            // A unit that already holds a lord-deck record has had the city skill applied, so it
            // is skipped.
            if (unit.statusChangeRecord != null && unit.statusChangeRecord.Length > 0) {
                flg = true;
                foreach (RDHTypes.StatusChangeRecord srec in unit.statusChangeRecord) {
                    if (srec.deck_id == CitySkillParam_Battle.LORD_DECK_ID) {
                        flg = false;
                        break;
                    }
                }
            } else {
                flg = true;
            }

            CitySkillParam_Battle.Element elem = null;
            // For allied units the check above is discarded. They qualify only if the battle
            // helper's commander has a politics skill id of at least 10001001.
            if (unit.isAllied) {
                flg = false;
                RDHTypes.Friendship friend = UserDataManager.Instance.GetPlayerDataManager().battleHelper;
                if (friend != null) {
                    CardData card = new CardData((CardParam.eID)friend.town_commanderId, friend.town_commanderLevel, friend.town_commanderBreakCount);
                    if (card != null) {
                        CardParam.Element cardElem = CardParam.Get(card.cardID);
                        if (cardElem != null && (int)cardElem.m_PoliticsSkill1 >= 10001001) {
                            elem = CitySkillParam_Battle.GetByIntelligence((CitySkillParam_Battle.eID)cardElem.m_PoliticsSkill1, card.inteligence);
                            flg = true;
                        }
                    }
                }
            } else {
                if (citySkillParam != null) {
                    elem = citySkillParam;
                } else {
                    flg = false;
                }
            }
            if (unit.UnitType == BattleUnit.eUnitType.Normal) {
                // `m_TargetCondition` is a bit mask of job types. Example: jobType 3 needs bit 2^3
                // = 8 set.
                if (elem != null && (elem.m_TargetCondition & (int)Mathf.Pow(2, (int)unit.jobType)) == 0) {
                    flg = false;
                }
            } else {
                // Non-normal units are mapped to a job type so that the same mask test covers
                // them. Any other unit type keeps eInvalid.
                CardParam.eJobType jobType = CardParam.eJobType.eInvalid;
                switch (unit.UnitType) {
                case BattleUnit.eUnitType.Headquarters:
                    jobType = CardParam.eJobType.eHead;
                    break;
                case BattleUnit.eUnitType.Tower:
                    jobType = CardParam.eJobType.eTower;
                    break;
                case BattleUnit.eUnitType.FoodStorehouse:
                    jobType = CardParam.eJobType.eFoodStorehouse;
                    break;
                }
                if (elem != null && (elem.m_TargetCondition & (int)Mathf.Pow(2, (int)jobType)) == 0) {
                    flg = false;
                }
            }
            // The skill's clan restriction must allow the unit's clan.
            if (elem != null) {
                if (BattleUtil.isClanRestrictionAvailable(elem.m_ClanRestriction, unit.clan) == false) {
                    flg = false;
                }
            }
            // The city skill only applies to units in the player's own corps.
            if (unit.corps != ownCorps) {
                flg = false;
            }

            if (flg) {
                BattleSkillParam.Element skillElem = BattleSkillParam.GetElemFromCBattleSkillParam(elem);
                // Same doom rule as for unit skills: a doom already counting blocks a new doom
                // record.
                bool bSkipDoom = (newSC.doomCnt > 0 && (skillElem.m_StateChange & 16) > 0);
                newSC = AdjustStatusChange(newSC, skillElem, unit, false, BattleSkillParam.eValueType.None, true);

                // Parallel arrays: slot i of the skill values lines up with slot i of the status
                // values, and its record type is `eValueType.Atk + i`.
                float[] skillValues = new float[]{
                    skillElem.m_Attack,
                    skillElem.m_Diffence,
                    skillElem.m_Move,
                    skillElem.m_Range,
                    skillElem.m_Archer,
                    skillElem.m_Lancer,
                    skillElem.m_Cavalry,
                    skillElem.m_Gunner,
                    skillElem.m_Ninja,
                    skillElem.m_GunCavalry,
                    skillElem.m_Skill,
                    skillElem.m_Cure,
                    skillElem.m_StateChange & 0x1,
                    skillElem.m_StateChange & 0x2,
                    skillElem.m_StateChange & 0x08,
                    skillElem.m_StateChange & 0x10,
                    skillElem.m_StateChange & 0x20,
                    skillElem.m_StateChange & 0x40,
                    skillElem.m_ScoutArea,
                    skillElem.m_ChangeSRange,
                    skillElem.m_ChangeSArea,
                    skillElem.m_PreventSealSkill,
                    skillElem.m_PreventDisCounter,
                    skillElem.m_PreventDisAttack,
                    skillElem.m_PreventDeadlyBlow,
                };
                float[] statusValues = new float[]{
                    newSC.atk,
                    newSC.def,
                    newSC.mobility,
                    newSC.range,
                    newSC.archer,
                    newSC.spear,
                    newSC.horse,
                    newSC.gun,
                    newSC.ninja,
                    newSC.gun_horse,
                    newSC.skill,
                    newSC.recovery,
                    newSC.seal_skill,
                    newSC.disable_counter,
                    newSC.disable_attack,
                    newSC.doomCnt,
                    newSC.ambush,
                    newSC.disable_recovery,
                    newSC.scoutArea,
                    newSC.skill_range,
                    newSC.skill_area,
                    newSC.prevent_seal_skill,
                    newSC.prevent_disable_counter,
                    newSC.prevent_disable_attack,
                    newSC.prevent_deadly_blow,
                };

                // Zeroed status slots drop their records. Slots the city skill touches gain a
                // record owned by the local player under the lord deck id.
                for (int i = 0; i < statusValues.Length; i++) {
                    if (statusValues[i] == 0) {
                        record.RemoveAll(s => s.changeType == ((int)BattleSkillParam.eValueType.Atk + i));
                    } else if (skillValues[i] != 0) {
                        if ((int)BattleSkillParam.eValueType.Atk + i == 15) {
                            if (bSkipDoom) {
                                continue;
                            }
                        }
                        // The record lasts the skill's `m_Turn`.
                        RDHTypes.StatusChangeRecord rec = GetChangeSCRecord(LocalSaveDataManager.Instance.GetSystemData().playerID, CitySkillParam_Battle.LORD_DECK_ID, skillElem.m_Turn, (int)BattleSkillParam.eValueType.Atk + i);
                        record.Add(rec);
                    }
                }
                // City skill point effects are added to the caller's running `skill_point`.
                if (skillElem.m_EffectSkillPoint != 0) {
                    skill_point += skillElem.m_EffectSkillPoint;
                }
            }
        }
        // The out records are always rewritten, and are empty on turn 1 when the city skill does
        // not apply.
        newSCRecord = record.ToArray();
        return baseSC;
    }

    /// <summary>
    /// Array form of the record update. It copies the records into a list, runs the list overload,
    /// and writes back a new array.
    /// </summary>
    public void calcStatusChangeRecord(BattleSkillParam.Element elem, RDHTypes.StatusChange sc,
                                       int playerId, int deckId,
                                       ref RDHTypes.StatusChangeRecord[] records, bool skip_doom = false) {
        List<RDHTypes.StatusChangeRecord> record_list = new List<RDHTypes.StatusChangeRecord>();
        foreach (RDHTypes.StatusChangeRecord rec in records) {
            record_list.Add(rec);
        }
        calcStatusChangeRecord(elem, sc, playerId, deckId, ref record_list, skip_doom);
        records = record_list.ToArray();
    }

    /// <summary>
    /// Syncs `record_list` with status `sc` after skill `elem` has been applied. A slot that is
    /// zero loses all records of its type, and a slot the skill affects gains a record from
    /// `playerId`/`deckId` lasting `elem.m_Turn`.
    /// </summary>
    public void calcStatusChangeRecord(BattleSkillParam.Element elem, RDHTypes.StatusChange sc,
                                       int playerId, int deckId,
                                       ref List<RDHTypes.StatusChangeRecord> record_list, bool skip_doom = false) {
        // These must stay in the same order as the status values below, because the record type is
        // `eValueType.Atk` plus the slot index.
        float[] skillValues = new float[]{
            elem.m_Attack,
            elem.m_Diffence,
            elem.m_Move,
            elem.m_Range,
            elem.m_Archer,
            elem.m_Lancer,
            elem.m_Cavalry,
            elem.m_Gunner,
            elem.m_Ninja,
            elem.m_GunCavalry,
            elem.m_Skill,
            elem.m_Cure,
            elem.m_StateChange & 0x1,
            elem.m_StateChange & 0x2,
            elem.m_StateChange & 0x08,
            elem.m_StateChange & 0x10,
            elem.m_StateChange & 0x20,
            elem.m_StateChange & 0x40,
            elem.m_ScoutArea,
            elem.m_ChangeSRange,
            elem.m_ChangeSArea,
            elem.m_PreventSealSkill,
            elem.m_PreventDisCounter,
            elem.m_PreventDisAttack,
            elem.m_PreventDeadlyBlow,
        };
        // Only the skill values are zeroed, so status slots that are zero still drop their records
        // in the loop below.
        if (elem.m_Turn == 0) {
            // effect turn が0だと効果継続無しスキル判定させたくないので、回すと継続したように見えてしまうステータスを全て0にする
            for (int i = 0; i < skillValues.Length; i++) {
                skillValues[i] = 0;
            }
        }
        float[] statusValues = new float[]{
            sc.atk,
            sc.def,
            sc.mobility,
            sc.range,
            sc.archer,
            sc.spear,
            sc.horse,
            sc.gun,
            sc.ninja,
            sc.gun_horse,
            sc.skill,
            sc.recovery,
            sc.seal_skill,
            sc.disable_counter,
            sc.disable_attack,
            sc.doomCnt,
            sc.ambush,
            sc.disable_recovery,
            sc.scoutArea,
            sc.skill_range,
            sc.skill_area,
            sc.prevent_seal_skill,
            sc.prevent_disable_counter,
            sc.prevent_disable_attack,
            sc.prevent_deadly_blow,
        };

        // Records of other types are appended without removing earlier ones, so one type can hold
        // several entries.
        for (int i = 0; i < statusValues.Length; i++) {
            if (statusValues[i] == 0) {
                record_list.RemoveAll(s => s.changeType == ((int)BattleSkillParam.eValueType.Atk + i));
            } else if (skillValues[i] != 0) {
                // Type 15 is skipped when `skip_doom` is set, so an existing doom countdown keeps
                // its record unchanged.
                if ((int)BattleSkillParam.eValueType.Atk + i == 15) {
                    if (skip_doom) {
                        continue;
                    }
                }
                // When the scout area equals the skill's own area, old scout records are removed
                // first so that the new one replaces them.
                if ((int)BattleSkillParam.eValueType.Atk + i == 18) {
                    if (elem.m_ScoutArea == sc.scoutArea) {
                        record_list.RemoveAll(s => s.changeType == 18);
                    }
                }
                // Records carry the caster's player id and deck id, so later turns can look up the
                // caster's skill again.
                RDHTypes.StatusChangeRecord rec = GetChangeSCRecord(playerId, deckId, elem.m_Turn, (int)BattleSkillParam.eValueType.Atk + i);
                record_list.Add(rec);
            }
        }
    }

    /// <summary>
    /// Builds a record from the caster's ids, its remaining turn count and its change type.
    /// </summary>
    private RDHTypes.StatusChangeRecord GetChangeSCRecord(int user_id, int deck_id, int turn, int type) {
        RDHTypes.StatusChangeRecord newChangeRec = new RDHTypes.StatusChangeRecord();
        newChangeRec.user_id = user_id;
        newChangeRec.deck_id = deck_id;
        newChangeRec.turn = turn;
        newChangeRec.changeType = type;
        return newChangeRec;
    }
}
