/*
 * Shows a countdown balloon for the current time-limited mission. Setup fetches the mission and
 * its deadline, then shows or hides the balloon. Update refreshes the remaining time on each frame
 * while the balloon is shown. Once the deadline passes it calls Setup again, which either picks up
 * the next mission or hides the balloon.
 */
using UnityEngine;
using System;

public class CastleQuestBalloonController : MonoBehaviour {
    private enum eState{
        eIdle = 0,
        eDisp,
    }
    
    private eState m_State;
    
    public UISprite m_SpriteBack;
    public UILabel m_LabelTitle;
    public UILabel m_LabelTime;
    
    private System.DateTime m_LimitTime;
    
    public void Setup() {
        MissionParam.eID reservedTimeLimitedMission = UserDataManager.Instance.GetMissionManager().GetTimeLimitedMission();
        
        if( reservedTimeLimitedMission != MissionParam.eID.eInvalid ){
            UserDataManager.Instance.GetMissionManager().GetTimeLimit( reservedTimeLimitedMission, out m_LimitTime );
            
            Disp();
            return;
        }

        Hide();
    }

    public void Disp() {
        m_State = eState.eDisp;
        gameObject.SetActive( true );
        
        // Called directly so the label is filled before the first frame.
        Update();
    }
    
    public void Hide() {
        m_State = eState.eIdle;
        gameObject.SetActive( false );
    }
    
    private void Update() {
        if( m_State == eState.eIdle )
            return;
        
        
        TimeSpan span = m_LimitTime - LocalClock.GetNowTime();
        
        if( span.TotalMilliseconds < 0.0 )
        {
            Setup();
            return;
        }
        
        // The two largest units are shown. 1 day 3 hours 20 minutes shows days and hours, 2 hours
        // 5 minutes shows hours and minutes, and anything under an hour shows minutes and seconds.
        if( (int)span.TotalDays > 0 )
        {
            m_LabelTime.text = (int)span.TotalDays + clsCommonDefine.STRING_DAY + span.Hours + clsCommonDefine.STRING_HOUR;
        }
        else if( span.Hours > 0 )
        {
            m_LabelTime.text = span.Hours + clsCommonDefine.STRING_HOUR + span.Minutes + clsCommonDefine.STRING_MIN;
        }
        else{
            m_LabelTime.text = span.Minutes + clsCommonDefine.STRING_MIN + span.Seconds + clsCommonDefine.STRING_SEC;
        }
    }
}
