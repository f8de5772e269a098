/*
 * Holds the progress of one search mission, keyed by a SearchParam ID, through the states of the
 * State enum. Callers read and write the deck, level, dates and CPU battle ID through the
 * properties. Cancel, ForceClear and CancelBattle move the state, and the Is methods answer
 * questions about it. IsSpecial also reads the mission's parameter entry.
 */
using System;

//探索状態
public class SearchData
{
    // 探索状態 ---------------------
    public enum State
    {
        /// <summary>
        /// Invalid is -1, so None is 0 and the later states count up from 1 in the order listed.
        /// </summary>
        Invalid = -1,
        None,       // パーティ編成中
        Started,    // 探索開始
        Battle,     // 戦闘クリア
        Battle_End, // 戦闘クリア演出終了
        End,        // 探索終了（全任務完了）
        TimeOut,    // 探索終了時間になった
        GetReward,  // 全任務完了かつ報酬を受け取った
    };
    private SearchParam.eID m_eID;                  // ID
    private State m_eState;                         // 状態
	private int		m_iDeckNo;						// どのデッキで行ったか
    private int     m_iLevel;                       // メッセージ表示に必要な探索レベル

    private DateTime m_EndDate;                     // 終了時刻
    private DateTime m_ReturnDate;                  // 帰還報告の時刻

    private cpu_battle_list.eID   m_eCPUBattleID;   // どのデータで戦闘を仕掛けられたか.
    private DateTime m_BattleDate;                  // 戦闘が発生した時の時刻

    private bool m_bTimeLimit;                      // 時限式任務だったか

    /// <summary>
    /// Starts in None with deck -1, level 0, no CPU battle and all three dates at DateTime's
    /// default value; m_bTimeLimit keeps its default of false.
    /// </summary>
    public SearchData( SearchParam.eID eID )
    {
        m_eID = eID;
        m_eState = State.None;
        m_iDeckNo = -1;
        m_iLevel = 0;
        m_EndDate = new DateTime();
        m_ReturnDate = new DateTime();
        m_eCPUBattleID = cpu_battle_list.eID.eInvalid;
        m_BattleDate = new DateTime();
    }

    // IDのゲッターセッター
    public SearchParam.eID eID
    {
        get { return m_eID; }
        set { m_eID = value; }
    }

    public State eState
    {
        get { return m_eState;      }
        set { m_eState = value;     }
    }

	public int	iDeckNo
	{
		get{ return m_iDeckNo;		}
		set{ m_iDeckNo = value;		}
	}

    public int iLevel
    {
        get { return m_iLevel; }
        set { m_iLevel = value; }
    }

    public DateTime EndDate
    {
        get { return m_EndDate; }
        set { m_EndDate = value; }
    }

    public DateTime ReturnDate
    {
        get { return m_ReturnDate; }
        set { m_ReturnDate = value; }
    }

    public cpu_battle_list.eID eCPUBattleID
    {
        get { return m_eCPUBattleID; }
        set { m_eCPUBattleID = value; }
    }

    public DateTime BattleDate
    {
        get { return m_BattleDate; }
        set { m_BattleDate = value; }
    }

    public bool bTimeLimit
    {
        get { return m_bTimeLimit; }
        set { m_bTimeLimit = value; }
    }


    // 状態を取得する.
    public bool IsSave()
    {
        // Every state except None counts, Invalid included.
        return m_eState != State.None;
    }

    public bool IsBattle()
    {
        return m_eState == State.Battle;
    }

    public bool IsEnd()
    {
        return m_eState == State.End;
    }
   

    public void Cancel()
    {
        // Returns to None and clears the deck, level and battle ID, but the dates and the
        // time-limit flag keep their values.
        m_eState = State.None;
        m_iDeckNo = -1;
        m_iLevel = 0;
        m_eCPUBattleID = cpu_battle_list.eID.eInvalid;
    }

    //  探索中に戦闘が発生していたらBattleに倒す
    //  それ以外は探索終了にする
    public void ForceClear()
    {
        // Example: a mission in Started with a battle ID moves to Battle, while the same mission
        // in Battle_End, or in Started with no battle, moves to End.
        if (m_eCPUBattleID != cpu_battle_list.eID.eInvalid
        && m_eState == State.Started)
        {
            m_eState = State.Battle;
        }
        else
        {
            m_eState = State.End;
        }
        // Both branches stamp the return time.
        m_ReturnDate = LocalClock.GetNowTime();
    }
    

    //  Battle ended
    public void CancelBattle()
    {
            m_eState = State.Battle_End;
    }

    public bool IsSpecial()
    {
        SearchParam.Element now_exp = SearchParam.Get(m_eID);
        // True if the flag is set or the parameter entry has a limit period ID above zero.
        return m_bTimeLimit || now_exp.m_LimitPeriodID > 0;
    }

    public bool IsSearchNoReturn()
    {
        // End, TimeOut and GetReward are not counted.
        return m_eState == State.Started
        || m_eState == State.Battle
        || m_eState == State.Battle_End;
    }
    

    public bool IsSearchBattle()
    {
        if (m_eState != State.Started)
            return false;
        // Because the ID is compared as an integer, any value at or below zero counts as no
        // battle.
        if ((int)m_eCPUBattleID <= 0)
            return false;

        return true;
    }
    
    public bool IsSearching()
    {
        // Unlike IsSearchNoReturn, this also counts End and GetReward; TimeOut, None and Invalid
        // return false.
        return m_eState == State.Started
        || m_eState == State.Battle
        || m_eState == State.Battle_End
        || m_eState == State.GetReward
        || m_eState == State.End;
    }
};
