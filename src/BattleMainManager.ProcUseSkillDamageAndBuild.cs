/*
 * Plays out the damage, miss, retreat-prevention and scroll-message steps of a skill in use, and
 * handles skipping and aborting it, for the skill process nested in BattleMainManager; it also
 * holds the process that starts building and the one that confirms a build. Damage figures come
 * precomputed either as the flat array m_damage (target-major, m_AttackNum entries per target) or
 * as the jagged m_multiDamage, and each display method checks m_damage first and falls back to
 * m_multiDamage. Per-hit progress is tracked either on each target (skillDamageIndex) or on the
 * shared counter m_CAttackCnt, which the timed display and the collect-all path both advance. Skip
 * and Abort jump the state machine ahead or tear it down, applying any status, HP or effect
 * results the skipped animation would have applied.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleMainManager : MonoBehaviour
{
    private partial class PROC_UseSkill : ProcessBase
    {
        /// <summary>
        /// Local steps of the skill process; isFinished reports true only once m_localState reaches
        /// FinishedUsingSkill.
        /// </summary>
        private enum eLocalState
        {
            None,
            Setup,
            WaitUsingSkill,
            WaitZoom,
            WaitFocusTargetPos,
            WaitRoulette,
            WaitAreaAttack,
            WaitConcentrate,
            WaitDelayAreaAttack,
            WaitContinuousAttack,
            WaitDamages,
            WaitUnitEffect,
            DispSmokeEffect,
            WaitFocusPlayer,
            WaitAbsorbSoldier,
            WaitScroll,

            FinishedUsingSkill
        }

        /// <summary>
        /// Shows hits as they come due: with m_bSkillDamageInUnitEffect each target's own effect
        /// decides when its next hit shows, otherwise hits are released one step at a time against
        /// m_StartDamageCnt timings, each step hitting every target.
        /// </summary>
        private void DispDamageInEffect()
        {
            // Value handed to HitSkillDamage as its first argument; these effect-driven hits use
            // 0.5, single hits use 1 (0 for earthquake) and collected hits use 0.5 or 0.2.
            float KNOCKBACK_RATE = 0.5f;

            bool hit = false;
            if (m_bSkillDamageInUnitEffect)
            {
                // A skill with a positive m_PDamageRate shows nothing through this per-target
                // path.
                if (m_skillElem.m_PDamageRate > 0f)
                    return;

                for (int i = 0; i < m_targets.Length; ++i)
                {
                    // The target reports when its effect has reached the point of its next hit, so
                    // hits follow each unit's own animation rather than a shared clock.
                    if (m_targets[i].IsNextSkillDamageDisp())
                    {
                        float damageRate = 1f;
                        hit = false;

                        if (m_damage != null)
                        {
                            // Flat indexing: with m_AttackNum 3, target i = 2 on its second hit
                            // (index 1) reads m_damage[2 * 3 + 1] = m_damage[7].
                            damageRate = m_unit.HitSkillDamage(KNOCKBACK_RATE, m_targets[i], m_damage[i * m_AttackNum + m_targets[i].skillDamageIndex], m_bDeadlyBlow[i], m_skillElem);
                            hit = true;
                        }
                        else
                        {
                            // Targets with fewer entries than hits (for instance a missed target
                            // with an empty array) show nothing for the extra hits and their index
                            // is not advanced.
                            if (m_multiDamage[i].Length > m_targets[i].skillDamageIndex)
                            {
                                damageRate = m_unit.HitSkillDamage(KNOCKBACK_RATE, m_targets[i], m_multiDamage[i][m_targets[i].skillDamageIndex], m_bDeadlyBlow[i], m_skillElem);
                                hit = true;
                            }
                        }

                        if (hit)
                        {
                            // Retreat-prevention state is stored per target per hit, so it is read
                            // with the same hit index as the damage.
                            CheckPreventWait(m_PreventDeadlyBlow[i][m_targets[i].skillDamageIndex], m_targets[i]);

                            // ファイア効果音
                            if (m_skillElem.m_EffectID == (int)BattleSkillParam.eAttackSkillEffectID.Area_Burn)
                                SoundManager.Instance.PlaySe((int)SoundManager.eSE.BT015_FIRE_H, 1f, 1f);

                            // Advancing the index only after a shown hit keeps the target asking
                            // for the same hit until one is shown.
                            m_targets[i].IncrementSkillDamageIndex();
                        }
                    }
                }
            }
            else
            {
                // Timed mode: m_StartDamageCnt lists, per hit step, a fraction of m_waitCnt after
                // which that step fires; once all steps are used nothing more happens.
                if (m_StartDamageCnt != null)
                {
                    if (m_StartDamageCnt.Length > m_CAttackCnt)
                    {
                        // With m_waitCnt 2 and m_StartDamageCnt {0.1, 0.5}, step 0 fires once
                        // m_stateCnt passes 0.2 and step 1 once it passes 1.0; a call fires at
                        // most one step because m_CAttackCnt grows by one.
                        if (m_stateCnt > m_waitCnt * m_StartDamageCnt[m_CAttackCnt])
                        {
                            for (int i = 0; i < m_targets.Length; ++i)
                            {
                                // On the first step the targets' battle icons are made opaque and
                                // shifted sideways so the damage numbers are not hidden behind
                                // them.
                                if (m_CAttackCnt == 0)
                                {
                                    s_battleMgr.GetIconManager().SetAlpha(m_targets[i], 1f);
                                    s_battleMgr.SetOffsetBattleIcon(m_targets[i], m_targets[i].GetGridPos(), BATTLEICON_OFFSET_X);
                                }

                                float damageRate = 1f;
                                hit = false;

                                // Local copy so the concentrate offset below changes only this
                                // target's lookup and not the shared step counter.
                                int AttackCnt = m_CAttackCnt;
                                if (m_damage != null)
                                {
                                    damageRate = m_unit.HitSkillDamage(KNOCKBACK_RATE, m_targets[i], m_damage[i * m_AttackNum + AttackCnt], m_bDeadlyBlow[i], m_skillElem);
                                    CheckPreventWait(m_PreventDeadlyBlow[i][AttackCnt], m_targets[i]);
                                }
                                else
                                {
                                    if (m_ConcentrateEffectHandle != 0)
                                    {       // 集中を使用した場合
                                        // Concentrate hits sit after the normal ones: with
                                        // m_skillElem.m_AttackNum 2, step 0 reads
                                        // m_multiDamage[i][2] and step 1 reads [3].
                                        AttackCnt += m_skillElem.m_AttackNum;
                                    }
                                    if (m_multiDamage[i].Length > AttackCnt)
                                    {
                                        damageRate = m_unit.HitSkillDamage(KNOCKBACK_RATE, m_targets[i], m_multiDamage[i][AttackCnt], m_bDeadlyBlow[i], m_skillElem);
                                        CheckPreventWait(m_PreventDeadlyBlow[i][AttackCnt], m_targets[i]);
                                        hit = true;
                                    }
                                    else
                                    {
                                        // A target with no entry for this step gets the miss label
                                        // once, on the first step, and only when its array is
                                        // empty or concentrate was used.
                                        if (m_CAttackCnt == 0)
                                        {
                                            // The label is placed at the target's grid position
                                            // moved by one x and one y grid axis, with a 0.2
                                            // delay.
                                            if (m_multiDamage[i].Length == 0 || m_ConcentrateEffectHandle != 0)
                                            {
                                                Vector3 pos = (Vector3)s_battleMgr.GetGridManager().GridPosToBGPos(m_targets[i].GetGridPos());

                                                Vector3 offset = (Vector3)(s_battleMgr.GetGridManager().xAxis + s_battleMgr.GetGridManager().yAxis);
                                                pos += offset;

                                                s_battleMgr.m_animEffectManager.ActivateUnitMessageEffect(pos, s_battleMgr.m_battleEffectRoot, "ミス！", BattleUtil.LABELCOLOR_DOWN, 0.2f, true, BattleUnitMessage.eMoveType.NoMove);
                                            }
                                        }
                                    }
                                }
                                // Hit sounds here play only for artillery users; a damage rate of
                                // -1 from HitSkillDamage is treated as an evasion and gets the
                                // miss sound.
                                if (hit && m_unit.jobType == CardParam.eJobType.eArtillery)
                                {
                                    if (damageRate == -1f)
                                    {        // 回避
                                        SoundManager.Instance.PlaySe((int)SoundManager.eSE.BT013_MISS_H, 1f, 1f);
                                    }
                                    else
                                    {
                                        if (m_skillElem.m_EffectID == (int)BattleSkillParam.eAttackSkillEffectID.Area_Burn)
                                        {       // ファイア効果音
                                            SoundManager.Instance.PlaySe((int)SoundManager.eSE.BT015_FIRE_H, 1f, 1f);
                                        }
                                        else
                                        {
                                            SoundManager.Instance.PlaySe((int)SoundManager.eSE.BT017_GUN_H, 1f, 1f);
                                        }
                                    }
                                }
                            }
                            // Counts the step once for all targets, so every target gets the same
                            // step number.
                            ++m_CAttackCnt;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the first (and only) hit on each of the first m_targetNum targets at once, with
        /// full opacity icons and a knockback argument of 1.
        /// </summary>
        private void DispSingleDamage()
        {
            float KNOCKBACK_RATE = 1f;

            for (int i = 0; i < m_targetNum; ++i)
            {
                s_battleMgr.GetIconManager().SetAlpha(m_targets[i], 1f);
                s_battleMgr.SetOffsetBattleIcon(m_targets[i], m_targets[i].GetGridPos(), BATTLEICON_OFFSET_X);

                // Earthquake hits are shown with a knockback argument of 0; the value stays 0 for
                // the rest of the loop once set.
                if (m_skillElem.m_EffectID == (int)BattleSkillParam.eAttackSkillEffectID.Area_EarthQuake)
                {
                    KNOCKBACK_RATE = 0f;
                }

                // In the flat array each target owns one entry here, so index i is used directly
                // instead of i * m_AttackNum.
                if (m_damage != null)
                {
                    m_unit.HitSkillDamage(KNOCKBACK_RATE, m_targets[i], m_damage[i], m_bDeadlyBlow[i], m_skillElem);
                    CheckPreventWait(m_PreventDeadlyBlow[i][0], m_targets[i]);
                }
                else
                {
                    // An empty m_multiDamage entry means the target took no hit, so nothing is
                    // shown for it.
                    if (m_multiDamage[i].Length > 0)
                    {
                        m_unit.HitSkillDamage(KNOCKBACK_RATE, m_targets[i], m_multiDamage[i][0], m_bDeadlyBlow[i], m_skillElem);
                        CheckPreventWait(m_PreventDeadlyBlow[i][0], m_targets[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the delayed last hit of a skill whose maximum hit count is exactly one more than
        /// its base count; any other difference returns at once.
        /// </summary>
        private void DispDelaySingleDamage()
        {
            if (m_skillElem.m_AttackNumMax - m_skillElem.m_AttackNum != 1)
            {
                // 攻撃回数が異なる場合は単発叛化する場合はないので表示しない
                return;
            }
            float KNOCKBACK_RATE = 1f;

            for (int i = 0; i < m_targetNum; ++i)
            {
                s_battleMgr.GetIconManager().SetAlpha(m_targets[i], 1f);
                s_battleMgr.SetOffsetBattleIcon(m_targets[i], m_targets[i].GetGridPos(), BATTLEICON_OFFSET_X);

                if (m_skillElem.m_DelayEffectID == (int)BattleSkillParam.eAttackSkillEffectID.Area_EarthQuake)
                {
                    KNOCKBACK_RATE = 0f;
                }

                // Only targets whose damage array holds all m_AttackNumMax hits have the delayed
                // hit, which is the last entry; with m_AttackNumMax 3 that is index 2.
                if (m_multiDamage != null && m_multiDamage[i].Length == m_skillElem.m_AttackNumMax)
                {
                    // The earthquake test uses the delayed effect ID, not the main effect ID as
                    // DispSingleDamage does.
                    m_unit.HitSkillDamage(KNOCKBACK_RATE, m_targets[i], m_multiDamage[i][m_skillElem.m_AttackNumMax - 1], m_bDeadlyBlow[i], m_skillElem);
                    CheckPreventWait(m_PreventDeadlyBlow[i][m_skillElem.m_AttackNumMax-1], m_targets[i]);
                }
            }
        }

        /// <summary>
        /// Puts a miss label on every target that received no damage entries, with no delay.
        /// </summary>
        private void DispMissMessage()
        {
            for (int i = 0; i < m_targetNum; ++i)
            {
                if (m_damage == null)
                {
                    // Only the m_multiDamage form can express a miss; when the flat m_damage array
                    // is in use no label is shown.
                    if (m_multiDamage[i] == null || m_multiDamage[i].Length == 0)
                    {
                        Vector3 pos = (Vector3)s_battleMgr.GetGridManager().GridPosToBGPos(m_targets[i].GetGridPos());

                        Vector3 offset = (Vector3)(s_battleMgr.GetGridManager().xAxis + s_battleMgr.GetGridManager().yAxis);
                        pos += offset;

                        s_battleMgr.m_animEffectManager.ActivateUnitMessageEffect(pos, s_battleMgr.m_battleEffectRoot, "ミス！", BattleUtil.LABELCOLOR_DOWN, 0f, true, BattleUnitMessage.eMoveType.NoMove);
                    }
                }
            }
        }

        /// <summary>
        /// Applies all hits not yet shown in one go, following the same three modes as the timed
        /// display so the totals match whichever path was in progress.
        /// </summary>
        private void DispCollectDamage()
        {
            // Fire snare applies every hit of a target regardless of earlier progress; a target
            // with m_bDeadlyBlow set is only shaken and gets no hits here.
            if (m_skillElem.m_EffectID == (int)BattleSkillParam.eAttackSkillEffectID.Area_FireSnare)
            {
                for (int i = 0; i < m_targets.Length; ++i)
                {
                    if (m_damage != null)
                    {
                        if (!m_bDeadlyBlow[i])
                        {
                            for (int j = 0; j < m_AttackNum; ++j)
                            {
                                m_unit.HitSkillDamage(0.5f, m_targets[i], m_damage[i * m_AttackNum + j], m_bDeadlyBlow[i], m_skillElem);
                            }
                        }
                        else
                        {
                            // Shake strength is divided by the unit's vertical scale so scaled
                            // units move about the same on screen; with scale 0.5 the value
                            // becomes 0.3.
                            Shaker.Activate(m_targets[i].gameObject, true, 1f, 0.15f / m_targets[i].root.localScale.y, 1f, 0.2f);
                        }
                    }
                    else
                    {
                        if (!m_bDeadlyBlow[i])
                        {
                            for (int j = 0; j < m_multiDamage[i].Length; ++j)
                            {
                                m_unit.HitSkillDamage(0.5f, m_targets[i], m_multiDamage[i][j], m_bDeadlyBlow[i], m_skillElem);
                            }
                        }
                        else
                        {
                            Shaker.Activate(m_targets[i].gameObject, true, 1f, 0.15f / m_targets[i].root.localScale.y, 1f, 0.2f);
                        }
                    }
                }
            }
            else if (m_bSkillDamageInUnitEffect)
            {
                // Effect-driven mode: each target continues from its own skillDamageIndex up to
                // m_AttackNum, so hits already shown are not applied again.
                for (int i = 0; i < m_targets.Length; ++i)
                {
                    // The index is advanced even when the array is too short, which is what lets
                    // this loop end for targets with fewer entries.
                    while (m_targets[i].skillDamageIndex < m_AttackNum)
                    {
                        if (m_damage != null)
                        {
                            m_unit.HitSkillDamage(0.5f, m_targets[i], m_damage[i * m_AttackNum + m_targets[i].skillDamageIndex], m_bDeadlyBlow[i], m_skillElem);
                        }
                        else
                        {
                            if (m_multiDamage[i].Length > m_targets[i].skillDamageIndex)
                            {
                                m_unit.HitSkillDamage(0.5f, m_targets[i], m_multiDamage[i][m_targets[i].skillDamageIndex], m_bDeadlyBlow[i], m_skillElem);
                            }
                        }
                        m_targets[i].IncrementSkillDamageIndex();
                    }
                }
            }
            else
            {
                // Timed mode: resumes from m_CAttackCnt and runs every remaining step at once
                // without waiting on m_StartDamageCnt timings.
                if (m_StartDamageCnt != null)
                {
                    if (m_StartDamageCnt.Length > m_CAttackCnt)
                    {
                        while (m_StartDamageCnt.Length > m_CAttackCnt)
                        {
                            for (int i = 0; i < m_targets.Length; ++i)
                            {
                                if (m_CAttackCnt == 0)
                                {
                                    s_battleMgr.GetIconManager().SetAlpha(m_targets[i], 1f);
                                    s_battleMgr.SetOffsetBattleIcon(m_targets[i], m_targets[i].GetGridPos(), BATTLEICON_OFFSET_X);
                                }
                                if (m_damage != null)
                                {
                                    // Collected hits pass 0.2 rather than the 0.5 of the timed
                                    // path.
                                    m_unit.HitSkillDamage(0.2f, m_targets[i], m_damage[i * m_AttackNum + m_CAttackCnt], m_bDeadlyBlow[i], m_skillElem);
                                }
                                else
                                {
                                    if (m_multiDamage[i].Length > m_CAttackCnt)
                                    {
                                        m_unit.HitSkillDamage(0.2f, m_targets[i], m_multiDamage[i][m_CAttackCnt], m_bDeadlyBlow[i], m_skillElem);
                                    }
                                }
                            }
                            // Leaves m_CAttackCnt equal to m_StartDamageCnt.Length, so a later
                            // DispDamageInEffect call finds no step left.
                            ++m_CAttackCnt;
                        }
                    }
                }
            }
        }

        // 撤退防止と撤退防止終了のチェック
        private void CheckPreventWait(BattleSkillParam.ePreventState state, BattleUnit unit)
        {
            // Sets the process-wide wait m_allWaitCnt to the preventing or ending duration and
            // plays the matching effect; the effect handle is kept in m_PreventEffectHandle.
            if (state != BattleSkillParam.ePreventState.None)
            {
                switch (state)
                {
                    case BattleSkillParam.ePreventState.Prevent:      // 撤退防止
                        m_allWaitCnt = BattleSkillParam.WAIT_TIME_PREVENT;
                        // 撤退防止のエフェクト
                        m_PreventEffectHandle.Add( s_battleMgr.m_animEffectManager.ActivatePreventEffect(unit.transform.position, m_skillElem, 0f, false));
                        break;
                    case BattleSkillParam.ePreventState.Prevent_End:      // 撤退防止終了
                        m_allWaitCnt = BattleSkillParam.WAIT_TIME_PREVENT_END;
                        // 撤退防止終了のエフェクト
                        m_PreventEffectHandle.Add(s_battleMgr.m_animEffectManager.ActivatePreventEffect(unit.transform.position, m_skillElem, 0f, true));
                        // The end state also shows its own longer message with the down colour, in
                        // addition to the one below.
                        unit.UnitMessage("撤退防止終了！", 2.4f, BattleUtil.LABELCOLOR_DOWN, 8f);
                        break;
                }
                unit.UnitMessage("撤退防止！", 0.55f, BattleUtil.LABELCOLOR_OFFSET, 8f);
            }
        }

        //兵科変更のスクロールのメッセージを設定する
        private void SetScrollChangeJobMessage()
        {
            // Builds the job-change message from the first target's new job type; a job type not
            // listed leaves the name part empty.
            string mes = "兵科が";

            switch(m_targets[0].jobType)
            {
                case CardParam.eJobType.eArcher:
                    mes += "弓兵";
                    break;
                case CardParam.eJobType.eLancer:
                    mes += "槍兵";
                    break;
                case CardParam.eJobType.eCavalry:
                    mes += "騎馬";
                    break;
                case CardParam.eJobType.eArtillery:
                    mes += "銃兵";
                    break;
                case CardParam.eJobType.eNinja:
                    mes += "忍者";
                    break;
                case CardParam.eJobType.eGunCavalry:
                    mes += "騎馬鉄砲";
                    break;
            }

            mes += "になりました。";

            // Only the middle text carries the message; the forward and end texts are cleared so
            // text from an earlier scroll does not show.
            ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
            ScrollDirectionController.Instance.SetMiddleText(mes, -190f);
            ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);

            // Hides the sprite text so only the plain message appears before the scroll is placed
            // and started.
            ScrollDirectionController.Instance.m_SpriteText.gameObject.SetActive(false);

            ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
            ScrollDirectionController.Instance.Begin(false, true);

        }

        //潜伏のスクロールのメッセージを設定する
        private void SetScrollAmbushMessage()
        {
            // Same scroll layout as the job-change message, with fixed text for entering hidden
            // state.
            string mes = "潜伏状態になりました";

            ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
            ScrollDirectionController.Instance.SetMiddleText(mes, -190f);
            ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);

            ScrollDirectionController.Instance.m_SpriteText.gameObject.SetActive(false);

            ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
            ScrollDirectionController.Instance.Begin(false, true);
        }

        /// <summary>
        /// Reacts to a skip request by cutting the current wait short in a way that suits the
        /// current step; states not listed ignore the skip.
        /// </summary>
        public void Skip()
        {
            switch (m_localState)
            {
                case eLocalState.WaitUsingSkill:
                    // The large image skip reports whether it happened, and the effect is treated
                    // as skipped only then.
                    m_bSkipEffect = m_unit.SkipLargeImage();
                    break;
                case eLocalState.WaitRoulette:
                    if (m_SkillEffectHandle[0] != 0)    ///< コンセントレーションエフェクトハンドルのみ対応
                    {
                        for (int i = 0; i < m_targetNum; ++i)
                        {
                            if (m_targets[i].GetState() == BattleUnit.eState.UnitEffect)
                            {
                                m_targets[i].StopRoulette();
                            }
                        }
                        s_battleMgr.m_animEffectManager.Deactivate(m_SkillEffectHandle[0]);
                        // Putting the state counter at m_waitCnt treats the wait as already
                        // elapsed.
                        m_stateCnt = m_waitCnt;
                    }
                    break;
                case eLocalState.WaitAreaAttack:
                    m_stateCnt = m_waitCnt;
                    // Both camera quakes are stopped so the skipped area attack leaves no shaking
                    // behind.
                    s_battleMgr.StopCameraQuake(false);
                    s_battleMgr.StopCameraQuake(true);
                    m_bSkipEffect = true;
                    break;
                case eLocalState.WaitContinuousAttack:
                    m_unit.SkipAttackState();
                    m_stateCnt = 0f;
                    m_bSkipEffect = true;
                    // Jumps straight to waiting for damages with a fresh counter, so the damage
                    // display starts from the beginning of its own timing.
                    m_localState = eLocalState.WaitDamages;
                    break;
                case eLocalState.WaitUnitEffect:
                    // ユニットエフェクトのスキップ
                    if (m_bSkipEffect)
                    {
                        // A unit effect can be skipped only once per skill.
                        return;
                    }
                    // For cancel-type effects the status icons and status change records are set
                    // directly, since the skipped animation would have done that.
                    if (m_unitEffectState[m_unitEffectState_index] == BattleSkillParam.eDispUnitEffect.CancelState)
                    {
                        m_bSkipEffect = true;

                        for (int i = 0; i < m_targetNum; ++i)
                        {
                            s_battleMgr.GetIconManager().SkipStatusIconTween(m_targets[i]);
                            s_battleMgr.GetIconManager().SetPUPIcon(m_targets[i], m_statusChange[i]);

                            RDHTypes.StatusChangeRecord[] newRecords= m_targets[i].statusChangeRecord;
                            // The records are passed by reference and written back, so the target
                            // keeps whatever array calcStatusChangeRecord produces.
                            s_battleMgr.calcStatusChangeRecord(m_skillElem, m_statusChange[i], m_unit.userID, m_unit.deckID, ref newRecords , false);
                            m_targets[i].statusChangeRecord = newRecords;
                        }
                        m_stateCnt = m_waitCnt;
                    }
                    else if (m_unitEffectState[m_unitEffectState_index] == BattleSkillParam.eDispUnitEffect.Recovery)
                    {
                        // The recovery sound and HP update run once per skill, so more skips do
                        // not heal twice. Slot 1 is the HP application slot, as in PROC_UseSkill.
                        if (!m_bPlayedEffectSe[1])
                        {
                            m_bPlayedEffectSe[1] = true;

                            for (int i = 0; i < m_targetNum; ++i)
                            {
                                // Heals only positive entries and clamps to the maximum: HP 80
                                // with maxHP 100 and a heal of 30 ends at 100.
                                if (m_damage != null && m_damage[i] > 0)
                                {
                                    m_targets[i].HP += m_damage[i];
                                    if (m_targets[i].HP > m_targets[i].maxHP)
                                    {
                                        m_targets[i].HP = m_targets[i].maxHP;
                                    }
                                }

                                // The gauge is refreshed for every target, healed or not.
                                s_battleMgr.GetIconManager().ChangeGageDisp(m_targets[i]);
                            }
                            SoundManager.Instance.PlaySe((int)SoundManager.eSE.BT020_RECI, 1f, 1f);
                        }
                        m_bSkipEffect = true;
                        m_stateCnt = m_waitCnt;
                    }
                    else
                    {
                        // Power up/down and tolerance effects: each target still in its unit
                        // effect jumps ahead, and if the reported progress fits within the record
                        // count only the remaining up/down messages are shown.
                        int changeValue = 0;

                        // Becomes false once any target was handled, which then speeds up the
                        // remaining wait.
                        bool bBattleWrite = true;
                        for (int i = 0; i < m_targetNum; ++i)
                        {
                            if (m_targets[i].GetState() == BattleUnit.eState.UnitEffect)
                            {
                                // SkipUnitEffect returns how far the effect had got; a negative
                                // value or one above the record count skips that target's short
                                // message.
                                changeValue = m_targets[i].SkipUnitEffect(false);

                                int recordCnt = 0;
                                switch (m_unitEffectState[m_unitEffectState_index])
                                {
                                    case BattleSkillParam.eDispUnitEffect.PowerUp:
                                        recordCnt = BattleSkillParam.GetCnt_PowerUpStatus(m_skillElem);
                                        break;
                                    case BattleSkillParam.eDispUnitEffect.PowerDown:
                                        recordCnt = BattleSkillParam.GetCnt_PowerDownStatus(m_skillElem);
                                        break;
                                    case BattleSkillParam.eDispUnitEffect.UpTolerance:
                                        recordCnt = BattleSkillParam.GetCnt_UpToleranceSkill(m_skillElem);
                                        break;
                                    case BattleSkillParam.eDispUnitEffect.DownTolerance:
                                        recordCnt = BattleSkillParam.GetCnt_DownToleranceSkill(m_skillElem);
                                        break;
                                }

                                // The message time grows with the records still to show: with
                                // recordCnt 5 and changeValue 1, 4 remain and the time is 3.5 +
                                // 0.6 * 1 = 4.1.
                                if (changeValue >= 0 && changeValue <= recordCnt)
                                {
                                    recordCnt -= changeValue;

                                    m_bSkipEffect = true;
                                    bBattleWrite = false;

                                    m_targets[i].UnitEffect_OnlyUpDownMes(m_skillElem, m_unitEffectState[m_unitEffectState_index], m_statusChange[i], changeValue, 3.5f + (recordCnt > 3 ? 0.6f * (recordCnt - 3) : 0f));
                                }
                            }
                        }

                        if (!bBattleWrite)
                        {
                            m_stateCnt = 0f;
                            // The wait restarts from 0 at a third of its length, for example 90
                            // becomes 30, so the quick messages still get time to show.
                            m_waitCnt = m_waitCnt / 3f; //速度変更
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// While this process runs, the manager is in the skill-waiting state.
        /// </summary>
        public override eState state
        {
            get
            {
                return eState.WaitSkill;
            }
        }

        /// <summary>
        /// Makes every unit on a grid position visible to the own side fully opaque again; units
        /// outside that view keep their alpha.
        /// </summary>
        private void DispAllUnit()
        {
            foreach (BattleUnit unit in s_battleMgr.GetUnitManager().unitList)
            {
                if (s_battleMgr.IsVisibleMap(unit.GetGridPos(), s_battleMgr.ownCorps))
                {
                    unit.SetAlpha(1f);
                }
            }
        }

        /// <summary>
        /// Restores map chip colour only when the regulation environment is 0, then hides the skill
        /// area.
        /// </summary>
        private void DispAllMapChip()
        {
            if (BattleEntryInfo.regulation.environment == 0)
            {
                s_battleMgr.SetColorToAreaMapChip(1f);
            }

            s_battleMgr.HideSkillArea(true);
        }

        public override bool isFinished
        {
            get
            {
                return (m_localState == eLocalState.FinishedUsingSkill);
            }
        }

        /// <summary>
        /// Tears down an interrupted skill: stops cameras, sounds and effects, returns units to
        /// idle and applies results that the skipped steps would have applied.
        /// </summary>
        public override void Abort()
        {
            base.Abort();

            // A skill that already finished has done its own cleanup, so only the base abort runs.
            if (m_localState == eLocalState.FinishedUsingSkill)
            {
                return;
            }

            s_battleMgr.StopCameraQuake(false);
            s_battleMgr.StopCameraQuake(true);

            //スキル名非表示
            s_battleMgr.HideSkillName();

            m_unit.PlayIdleAnim_inSkill();

            // Outside the tutorial the grid clipping and background panel are restored here.
            if (TutorialMainManager.Instance == null)
            {
                s_battleMgr.GetGridManager().NoClipAdjust = false;
                s_battleMgr.m_bgPanel.enabled = true;
            }

            s_battleMgr.m_SkillEffectController.Settle();
            s_battleMgr.m_LargeIcon.atlas = null;
            m_unit.DeleteEffects();
            m_unit.StateToIdle();
            if (m_loopSe != null)
            {
                SoundManager.Instance.StopSeLoop(m_loopSe);
            }

            // Handles are cleared to 0 after deactivating so a second abort or later code sees no
            // live effect.
            for (int i = 0; i < m_SkillEffectHandle.Length; ++i)
            {
                if (m_SkillEffectHandle[i] != 0)
                {
                    s_battleMgr.m_animEffectManager.Deactivate(m_SkillEffectHandle[i]);
                }
                m_SkillEffectHandle[i] = 0;
            }
            if (m_ConcentrateEffectHandle != 0)
            {
                s_battleMgr.m_animEffectManager.Deactivate(m_ConcentrateEffectHandle);
            }
            m_ConcentrateEffectHandle = 0;

            // Iterates over a copy of the unit list while reactivating each unit's game object.
            foreach (BattleUnit unit in s_battleMgr.GetUnitManager().unitList.ToArray())
            {
                unit.gameObject.SetActive(true);
            }
            // For power up, power down and recovery skills the status changes, icons, records and
            // turn count are applied directly and the targets' own effects are removed, so an
            // abort does not lose the skill's result.
            if (m_skillElem.m_Type == BattleSkillParam.eSkillType.PowerUp ||
                m_skillElem.m_Type == BattleSkillParam.eSkillType.PowerDown ||
                m_skillElem.m_Type == BattleSkillParam.eSkillType.Recovery)
            {
                for (int i = 0; i < m_targetNum; ++i)
                {
                    m_targets[i].SetStatusChange(m_statusChange[i]);
                    s_battleMgr.GetIconManager().SetPUPIcon(m_targets[i], m_statusChange[i]);

                    RDHTypes.StatusChangeRecord[] newRecords = m_targets[i].statusChangeRecord;
                    s_battleMgr.calcStatusChangeRecord(m_skillElem, m_statusChange[i], m_unit.userID, m_unit.deckID, ref newRecords, false);
                    m_targets[i].statusChangeRecord = newRecords;

                    // The skill's m_Turn becomes the targets' remaining count.
                    m_targets[i].SetDoomCnt(m_skillElem.m_Turn);
                    foreach (int EffectHandle in m_targets[i].effectHandle)
                    {
                        s_battleMgr.m_animEffectManager.Deactivate(EffectHandle);
                    }
                    m_targets[i].effectHandle.Clear();
                    m_targets[i].ClearUnitEffectController();

                    m_targets[i].StateToIdle();
                    m_targets[i].DeleteEffects();
                }
            }
            // Battle icons of all units are hidden again with alpha 0.
            s_battleMgr.GetUnitManager().SetAllBattleIconAlpha(s_battleMgr.GetIconManager(), 0f);

            // Burn moves and fades the caster's sprite, so its tweens are played back and the
            // shadow made opaque again.
            if (m_skillElem.m_EffectID == (int)BattleSkillParam.eAttackSkillEffectID.Area_Burn)
            {
                m_unit.m_Sprite.GetComponent<TweenAlpha>().Play(false);
                m_unit.m_Sprite.GetComponent<TweenPosition>().Play(false);
                m_unit.m_SpriteShadow.alpha = 1f;
            }

            // Map, units and chips are restored after the unit cleanup above; the black board is
            // hidden last.
            s_battleMgr.HideSkillArea(false);
            DispAllUnit();
            DispAllMapChip();

            //CommonBlackBoard非表示(スキッブするとsetSkillScreenで表示してしまうため、跡始末しておく)
            CommonBlackBoardController.Instance.Hide();
        }


        /// <summary>
        /// Decides whether the status unit effect should be shown: the skill must change at least
        /// one stat, skill value, turn or range setting, or carry one of the tested state bits or
        /// cancel counts.
        /// </summary>
        private bool IsUnitEffectDisp()
        {
            bool isDisp = false;

            // Of m_StateChange only the bits 0x1, 0x2, 0x8, 0x10 and 0x40 are tested here.
            if (m_skillElem.m_Attack != 0f || m_skillElem.m_Diffence != 0f || m_skillElem.m_Range != 0f
                || m_skillElem.m_Move != 0f || m_skillElem.m_Cure != 0f || m_skillElem.m_Skill != 0f
                || m_skillElem.m_Archer != 0f || m_skillElem.m_Lancer != 0f || m_skillElem.m_Cavalry != 0f || m_skillElem.m_Gunner != 0f
                || m_skillElem.m_Ninja != 0f || m_skillElem.m_GunCavalry != 0f
                || m_skillElem.m_EffectSkillPoint != 0 || m_skillElem.m_ChangeTurn != 0
                || m_skillElem.m_ChangeSRange != 0 || m_skillElem.m_ChangeSArea != 0
                || ((m_skillElem.m_StateChange & 0x1) > 0) || ((m_skillElem.m_StateChange & 0x2) > 0) ||
                ((m_skillElem.m_StateChange & 0x8) > 0) || ((m_skillElem.m_StateChange & 0x40) > 0) || ((m_skillElem.m_StateChange & 0x10) > 0)
                || BattleSkillParam.GetCnt_ChangeCancelSkill(m_skillElem) > 0
                )
            {
                // With a lasting change (positive m_Turn), skill point change or cancel count, any
                // target with HP above 0 is enough to show the effect.
                if (m_skillElem.m_Turn > 0 || m_skillElem.m_EffectSkillPoint != 0 || 0 < BattleSkillParam.GetCnt_ChangeCancelSkill(m_skillElem))
                {//ステータス変更ターンが0以上であればエフェクト表示
                    for (int i = 0; i < m_targets.Length; ++i)
                    {
                        if (m_targets[i].HP > 0)
                            isDisp = true;
                    }
                }
                else if (m_skillElem.m_ChangeTurn != 0)
                {//ステータス変更ターンが0で元に戻す場合
                    // With m_Turn 0 and a turn change, a living target must also have a non-empty
                    // status change to be worth showing.
                    for (int i = 0; i < m_targets.Length; ++i)
                    {//全ダウンターンに一つでも値が入っていればエフェクト表示
                        if (m_targets[i].HP > 0
                            && !BattleSkillParam.IsEmptyStatusChange(m_targets[i].GetStatusChange()))
                        {
                            isDisp = true;
                        }
                    }
                }
            }

            return isDisp;
        }
    }

    /// <summary>
    /// Entered when the build command is chosen; waits for the player to confirm or cancel the
    /// build.
    /// </summary>
    private class PROC_OnClickBuild : ProcessBase
    {
        public override eState state
        {
            get
            {
                return eState.WaitBuildDecision;
            }
        }

        /// <summary>
        /// Shows the build range and the decide/cancel command while hiding the root command list
        /// and skill info window, and moves a running tutorial to its next step.
        /// </summary>
        protected override void Init()
        {
            s_battleMgr.DispBuildRange();
            s_battleMgr.DispDecideCancelCommand(true, true, TWGRP_DecideCancelCommandList);
            s_battleMgr.HideRootCommandList();
            s_battleMgr.HideSkillInfoWindow(true);

            if (TutorialMainManager.Instance != null)
            {
                TutorialMainManager.Instance.gotoNextState();
            }
        }
    }

    private partial class PROC_OnClickDecideBuild : ProcessBase
    {
        /// <summary>
        /// Unit building the tower, fixed by the constructor.
        /// </summary>
        private BattleUnit m_unit;
        private eLocalState m_localState;

        /// <summary>
        /// Starts in the confirm state; the build request is sent from Init.
        /// </summary>
        public PROC_OnClickDecideBuild(BattleUnit unit)
        {
            m_localState = eLocalState.Confirm;
            m_unit = unit;
        }

        /// <summary>初期化</summary>
        protected override void Init()
        {
            // The request goes out as soon as the process is initialised, with no further input.
            StartCallBack();
        }

        /// <summary>コールバック開始</summary>
        private void StartCallBack()
        {
            // The decide/cancel command is hidden before building so it cannot be pressed twice.
            s_battleMgr.HideDecideCancelCommand();

            // The tower is built locally before any reply arrives in every branch below.
            m_unit.BuildTower();

            // In debug battles against a player the build is completed locally with no server
            // call: selection returns to the grid, the unit is unselected and can no longer be
            // commanded this turn.
            if (BattleMainManager.debugBattleMode && !BattleEntryInfo.vsCPU)
            {
                m_localState = eLocalState.FinishedNetworkConnection;
                s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
                s_battleMgr.HideBuildRange(true);
                s_battleMgr.PushProc(new PROC_UnselectUnit(true, true));
                s_battleMgr.DispTurnUI();
                s_battleMgr.SetPlayerCommandable(m_unit, false);
                s_battleMgr.GetIconManager().StopTweenAnime(m_unit, false);
            }
            else
            {
                // In the tutorial the build also completes locally, and the unit is marked as
                // having moved and acted before the tutorial advances.
                if (TutorialMainManager.Instance != null)
                {
                    m_localState = eLocalState.FinishedNetworkConnection;
                    s_battleMgr.HideBuildRange(true);
                    // Marking both move and action as used ends this unit's turn.
                    m_unit.enteredMove = true;
                    m_unit.enteredAction = true;
                    s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
                    s_battleMgr.PushProc(new PROC_UnselectUnit(true, true));
                    s_battleMgr.DispTurnUI();
                    s_battleMgr.SetPlayerCommandable(m_unit, false);
                    s_battleMgr.GetIconManager().StopTweenAnime(m_unit, false);
                    TutorialMainManager.Instance.gotoNextState();
                }
                else
                {
                    // Otherwise the action is sent on, either to the CPU opponent or to the game
                    // server; BattleSetActCallback receives the outcome in both cases.
                    if (BattleEntryInfo.vsCPU)
                    {
                        s_battleMgr.VSCPU_Setact(BattleSetActCallback, s_battleMgr.playerID, m_unit.deckID, BattleEntryInfo.battleFieldId, m_unit.currentAction.tracks, m_unit.currentAction.act, turn);
                    }
                    else
                    {
                        // Sent without retry, with the listed battle result codes handed to the
                        // request.
                        GameServer.Battle.Setact(BattleSetActCallback, m_unit.deckID, BattleEntryInfo.battleFieldId, m_unit.currentAction.tracks, m_unit.currentAction.act, turn, GameServer.eRetry.None
                        , new List<GameServer.eResult>() 
						{ 
							GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED,
							GameServer.eResult.BATTLE_UNIT_MOVE_FAILED,
							GameServer.eResult.BATTLE_SKILL_POINT_SHORTAGE,
							GameServer.eResult.BATTLE_TURN_ENDED
						});
                        // The loading indicator is shown only while waiting on the game server.
                        LoadingIndicater.Instance.Activate(true);
                    }
                }
            }
        }
    }
}
