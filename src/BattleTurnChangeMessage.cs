/*
 * Shows a turn label and, under a turn limit, a remaining-turns label, tweening both in and out.
 * Setup must run before Update: it fills the labels, resets their alpha tweens and rewinds the
 * state. Update is driven by Time.deltaTime. It waits 0.15 s, tweens in, waits 0.15 s, holds for
 * 0.65 s, tweens out and waits 0.15 s. When onlyStart is false, the first pass shows the previous
 * turn. The labels are then rewritten for the current turn and a second pass runs before the state
 * reaches eEnd. In eEnd, Update only keeps adding to the counter.
 */
using UnityEngine;

public class BattleTurnChangeMessage : MonoBehaviour
{
    private enum eState
    {
        eInit,              // 初期化
        eStartTweening,     // 開始用tween中
        eIdle,              // 表示中
        eEndTweening,       // 終了用tween中
        eEnd,               // 終了
    }
    
    private const float TWEEN_TIME = 0.15f;

    private eState m_State = eState.eInit;
    public GameObject m_turn;
    public GameObject m_restTurn;

    /// <summary>
    /// Seconds spent in the current state; every transition resets it to 0.
    /// </summary>
    private float m_StateCnt;
    private bool m_bOnlyStart;
    /// <summary>
    /// 0 on the first pass and 1 on the repeated pass; it lets eEndTweening end the second time
    /// round.
    /// </summary>
    private int m_LoopCnt;

    public void Setup(bool onlyStart)
    {        
        m_bOnlyStart = onlyStart;

        // 初期化
        m_turn.GetComponent<TweenAlpha>().Reset();
        m_restTurn.GetComponent<TweenAlpha>().Reset();

        // turn数取得
        if (onlyStart)
        {
            m_turn.GetComponentInChildren<UILabel>().text = BattleMainManager.Instance.turnCount + " turn";
            // A turn_max of 0 or less, or of 99 or more, is treated as no limit. In that case the
            // remaining label is hidden and never tweened.
            if (BattleEntryInfo.regulation.turn_max > 0 && BattleEntryInfo.regulation.turn_max < 99)
            {
                m_restTurn.gameObject.SetActive(true);
                // With turn_max 10 and turnCount 3, this shows 7 turns remaining.
                m_restTurn.GetComponentInChildren<UILabel>().text = "残り" + (BattleEntryInfo.regulation.turn_max - BattleMainManager.Instance.turnCount) + "ターン";
            }
            else
            {
                m_restTurn.gameObject.SetActive(false);
            }
        }
        else
        {
            // Shows the turn just finished. With turnCount 5 this shows "4 turn", and with
            // turn_max 10 the remaining count is 10 - 5 + 1 = 6.
            m_turn.GetComponentInChildren<UILabel>().text = (BattleMainManager.Instance.turnCount - 1) + " turn";
            if (BattleEntryInfo.regulation.turn_max > 0 && BattleEntryInfo.regulation.turn_max < 99)
            {
                m_restTurn.gameObject.SetActive(true);
                m_restTurn.GetComponentInChildren<UILabel>().text = "残り" + (BattleEntryInfo.regulation.turn_max - BattleMainManager.Instance.turnCount + 1) + "ターン";
            }
            else
            {
                m_restTurn.gameObject.SetActive(false);
            }
        }

        m_State = eState.eInit;
        m_StateCnt = 0;
        m_LoopCnt = 0;
    }

    void Update()
    {
        m_StateCnt += Time.deltaTime;

        switch (m_State)
        {
            case eState.eInit:
                // The strict > comparison means each wait lasts just over 0.15 s, measured in
                // whole frames.
                if (m_StateCnt > TWEEN_TIME)
                {
                    m_StateCnt = 0;
                    BattleMainManager.PlayTween(m_turn, true, 160);
                    if (BattleEntryInfo.regulation.turn_max > 0 && BattleEntryInfo.regulation.turn_max < 99)
                    {
                        BattleMainManager.PlayTween(m_restTurn, true, 160);
                    }

                    m_State = eState.eStartTweening;
                }
                break;

            case eState.eStartTweening:
                if (m_StateCnt > TWEEN_TIME)
                {
                    m_StateCnt = 0;
                    m_State = eState.eIdle;
                }
                break;

            case eState.eIdle:
                // The labels stay up for 0.65 s before tweening out.
                if (m_StateCnt > (TWEEN_TIME + 0.5f))
                {
                    m_StateCnt = 0;

                    BattleMainManager.PlayTween(m_turn, false, 160);
                    if (BattleEntryInfo.regulation.turn_max > 0 && BattleEntryInfo.regulation.turn_max < 99)
                    {
                        BattleMainManager.PlayTween(m_restTurn, false, 160);
                    }
                    m_State = eState.eEndTweening;
                }
                break;

            case eState.eEndTweening:
                if (m_StateCnt > TWEEN_TIME)
                {
                    m_StateCnt = 0;

                    // One pass is enough when onlyStart is set. Otherwise the sequence ends only
                    // after the single repeat.
                    if (m_bOnlyStart || m_LoopCnt == 1)
                    {
                        m_State = eState.eEnd;
                    }
                    else
                    {
                        // １回だけ繰り返し
                        m_LoopCnt = 1;
                        // The labels are rewritten only after the fade-out wait, so the second
                        // pass shows the current turn and its remaining count.
                        m_turn.GetComponentInChildren<UILabel>().text = BattleMainManager.Instance.turnCount + " turn";
                        BattleMainManager.PlayTween(m_turn, true, 160);
                        if (BattleEntryInfo.regulation.turn_max > 0 && BattleEntryInfo.regulation.turn_max < 99)
                        {
                            m_restTurn.GetComponentInChildren<UILabel>().text = "残り" + (BattleEntryInfo.regulation.turn_max - BattleMainManager.Instance.turnCount) + "ターン";
                            BattleMainManager.PlayTween(m_restTurn, true, 160);
                        }
                        // This jumps straight to eStartTweening, so the repeat skips the 0.15 s
                        // delay of eInit.
                        m_State = eState.eStartTweening;
                    }
                }
                break;
        }
    }
}
