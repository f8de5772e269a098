/*
 * Resets the skill-use process before it runs: hides the background panel, clears per-skill
 * counters and flags, builds a grid focus on the acting unit, and shows battle icons only for
 * living targets of a recovery skill. It finishes by turning the unit toward the target position
 * and setting the local state to Setup.
 */
using UnityEngine;

public partial class BattleMainManager : MonoBehaviour
{
    private partial class PROC_UseSkill : ProcessBase
    {
        #region Function

        protected override void Init()
        {
            s_battleMgr.m_bgPanel.enabled = false;
            s_battleMgr.GetGridManager().NoClipAdjust = true;
            m_allWaitCnt = 0f;

            m_CAttackCnt = 0;
            m_bPlayedEffectSe[0] = false;
            m_bPlayedEffectSe[1] = false;

            m_bQuake = false;
            m_bSkipEffect = false;
            m_bDelayAttackEffect = false;
            m_focusProc = new PROC_GridFocusing(m_unit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC);
            m_bSelfInTargets = false;
            // A target counts as the caster itself when it is non-null, alive, and shares the
            // caster's userID and deckID; the loop stops at the first match.
            for (int iLoop = 0; iLoop < m_targetNum; ++iLoop)
            {
                if (m_targets[iLoop] != null && m_targets[iLoop].isDead == false
                    && m_unit.userID == m_targets[iLoop].userID && m_unit.deckID == m_targets[iLoop].deckID)
                {
                    m_bSelfInTargets = true;
                    break;
                }
            }

            // Every battle icon is hidden first, so only the recovery targets re-shown below stay
            // visible.
            s_battleMgr.GetUnitManager().SetAllBattleIconAlpha(s_battleMgr.GetIconManager(), 0f);
            if (m_skillElem.m_Type == BattleSkillParam.eSkillType.Recovery)
            {
                for (int iLoop = 0; iLoop < m_targetNum; ++iLoop)
                {
                    if (m_targets[iLoop] != null && m_targets[iLoop].isDead == false)
                    {
                        s_battleMgr.GetIconManager().SetAlpha(m_targets[iLoop], 1f);
                        s_battleMgr.SetOffsetBattleIcon(m_targets[iLoop], m_targets[iLoop].GetGridPos(), BATTLEICON_OFFSET_X);
                    }
                }
            }

            m_unit.SetDirection(m_targetPos);
            m_localState = eLocalState.Setup;
        }

        #endregion
    }
}
