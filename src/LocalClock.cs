/*
 * Keeps a game clock at UTC plus nine hours, shifted by an offset from server time, and watches it
 * for jumps that force a return to the title screen. SetServerTime stores the offset.
 * UpdateNowTime advances the stored time on each call and runs CheckTime, and now, GetNowTime,
 * GetOffsetTime, CalcTimeDiff and GetDayState all read that stored value. Once a jump or the daily
 * 04:00 crossing is found, the clock freezes, and later UpdateNowTime calls drive a fade and the
 * switch to title when no window or blackboard is open.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public static class LocalClock
{
    public enum eDayState
    {
        eDay = 0,
        eNight ,
        eMax,
    }
    static readonly TimeSpan time_logout = new TimeSpan(4,0,0);
    static readonly float time_difference_limit = 300f;
    static readonly float time_difference_limit_short = -30f;
    static readonly float time_difference_utc = 9.0f;
    static bool m_returnTitle = false;
    public static bool IsReturnTitle() { return m_returnTitle; }

    /// <summary>
    /// ローカルと比較する用
    /// </summary>
    static float m_difference = 0.0f;
    /// <summary>
    /// Seeded from the raw clock without a server offset, since m_difference is still zero at this
    /// point.
    /// </summary>
    static DateTime m_NowTime = GetNowJSTLocalRaw();

    /// <summary>
    /// 時間のずれをチェック
    /// </summary>
    public static bool CheckTime( TimeSpan diff, DateTime time_before, DateTime time_now )
    {
        float diff_sec = (float)(diff.TotalSeconds);
        //ログアウト時間超えてないかチェック
        DateTime time_logout_date = time_now.Date.Add(time_logout);
        // Returns to title on a forward step over 300 s, a backward step over 30 s, or a step
        // crossing 04:00 on time_now's date. For example, a stored 03:59:58 and a now of 04:00:01
        // is a 3 s step, but it still crosses.
        if ( IsTimeDifferentLarge( diff_sec ) || (m_NowTime < time_logout_date && time_now >= time_logout_date))
        {
            Debug.Log("時間のずれによりタイトルに戻る");
            Debug.Log(diff_sec);
            Debug.Log(m_NowTime);
            Debug.Log(time_now);
            m_returnTitle = true;
            return false;
        }
        return true;
    }
    /// <summary>
    /// NTPを使わず、ローカルで現在時刻を取得
    /// </summary>
    /// <returns>The current system time.</returns>
    static DateTime GetNowJSTLocalRaw()
    {
        return DateTime.UtcNow.AddHours(time_difference_utc);
    }

    public static void UpdateNowTime()
    {
        // If the device ran 10 s ahead of the server, SetServerTime stored 10, and 10 s are
        // removed here.
        DateTime time_now_update = GetNowJSTLocalRaw().AddSeconds(-m_difference);
        TimeSpan diff = (time_now_update - m_NowTime);
        if ( m_returnTitle )
        {
            if( ( clsGameMaster.GetMasterMode() == clsGameMaster.eGameMasterMode.Castle && clsGameMaster.IsReturnTitleEnable() )
                || ( clsGameMaster.GetMasterMode() == clsGameMaster.eGameMasterMode.Battle && BattleMainManager.Instance != null && BattleMainManager.Instance.IsReturnTitleEnable() ) ) 
            {
                // 確認ウィンドウ表示中はリターンタイトルしない
                if( ( ConfirmWindow.Instance != null && ConfirmWindow.Instance.GetWindowState() != ConfirmWindow.eWindowState.eClose )
                || ( ErrorWindow.Instance != null && ErrorWindow.Instance.GetWindowState() != ErrorWindow.eWindowState.eClose )
                || ( CommonBlackBoardController.Instance.GetState() != CommonBlackBoardController.eState.eHide ) 
                ) {
                    return;
                }

                // Each call moves one step. After fade-out has ended it starts a fade-in, with
                // castle mode doing its pre-return work first, and a later call finishes once
                // fade-in has ended.
                if ( LoadAnimManager.Instance.IsEndFadeOut() )
                {
                    if( clsGameMaster.GetMasterMode() == clsGameMaster.eGameMasterMode.Castle )
                    {
                        clsGameMaster.PreProccessForceReturnTitle();
                    }
                    LoadAnimManager.Instance.FadeIn();
                }
                else if ( LoadAnimManager.Instance.IsEndFadeIn() )
                {
                    m_returnTitle = false;
                    clsGameMaster.ForceReturnTitle();
                    clsGameMaster.SetMasterMode( clsGameMaster.eGameMasterMode.Title );
                }
            }
        }
        else
        {
            // Checks run only outside the title and once the tutorial state reaches eEnd.
            if( clsGameMaster.GetMasterMode() != clsGameMaster.eGameMasterMode.Title && UserDataManager.Instance.GetPlayerDataManager().tutorialState >= (int)TutorialMainManager.eState.eEnd )
            {
                CheckTime(diff, m_NowTime, time_now_update);
            }
        }
		// While a return is pending, the stored time stays frozen, so now keeps reporting its last
		// value.
		if ( !m_returnTitle )
		{
			m_NowTime = time_now_update;
		}
    }
    public static DateTime now
    {
        get { return  m_NowTime; }
    }
    public static void ResetCheckingTimeDifference()
    {
        m_returnTitle = false;
        // Rebasing here keeps an offset change from being measured as a jump.
        m_NowTime = GetNowJSTLocalRaw().AddSeconds(-m_difference);
    }

    #region GetNowTime
    public static DateTime GetNowTime( )
    {
        DateTime now_jst = now;
        return now_jst;
    }
    public static DateTime GetOffsetTime( int offsetSec )
    {
        TimeSpan time_offset = TimeSpan.FromSeconds(offsetSec);
        DateTime offset_JST = now + time_offset;
        return offset_JST;
    }
    #endregion

    /// <summary>
    /// 現在時刻と、指定時刻のTimeSpanを返す
    /// </summary>
    /// <returns>The time diff.</returns>
    /// <param name="nextTime">Next time.</param>
    public static TimeSpan CalcTimeDiff ( DateTime nextTime )
    {
        return (nextTime - now);
    }

    /// <summary>
    /// 実時間との差をセット
    /// </summary>
    public static float SetServerTime(DateTime servTime)
    {

        // Positive when the device is ahead of the server. m_NowTime is left as it is, so the next
        // UpdateNowTime sees the offset change as a step unless ResetCheckingTimeDifference runs
        // first.
        m_difference = (float)(GetNowJSTLocalRaw() - servTime).TotalSeconds;
        Debug.Log ("サーバーとの時差" + m_difference + "秒");
        return m_difference;

    }

    /// <summary>
    /// 時間差が大きいと判断するかどうか
    /// </summary>
    /// <returns> true:大きい false:そうでもなかった</returns>
    public static bool IsTimeDifferentLarge( float diff_seconds )
    {
        if( diff_seconds > time_difference_limit || diff_seconds < time_difference_limit_short ) { return  true; }
        return false;
    }
    
    /// <summary>
    /// 時間帯の状態を取得
    /// </summary>
    /// <returns>The day state.</returns>
    public static eDayState GetDayState()
    {
        // Day runs from 06:00 to 18:59 of the stored time, and the rest is night.
        if (LocalClock.now.Hour >= 6 && LocalClock.now.Hour < 19)
        {
            return LocalClock.eDayState.eDay;
        }
        else
        {
            return LocalClock.eDayState.eNight;
        }
    }
    /// <summary>
    /// 時間差を取得
    /// </summary>
    public static float GetDifference()
    {
        return m_difference;
    }
}
