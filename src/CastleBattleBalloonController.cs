/*
 * Shows a castle battle balloon with the current phase and a countdown to the next turn. Each
 * Update reads BattleEntryInfo. Once the battle end time has passed it switches to the end state;
 * otherwise turn 0 means the battle has not started, and later turns are the player's or the
 * enemy's according to IsMyTurn. SetState resizes the back sprite and sets the title text and
 * position, then SetDispState shows or hides the countdown object. Disp runs Update once so the
 * balloon is filled in before the next frame; Hide deactivates the object, so Unity stops calling
 * Update.
 */
using UnityEngine;

public class CastleBattleBalloonController : MonoBehaviour {

	private enum eDispState
	{
		eHour = 0,
		eHideTime,
	}

	public enum eState
	{
		eIdle = 0,
		eSetup,
		eBefore,
		eFriend,
		eEnemy,
		eEnd,
	}

    private eDispState m_DispState = eDispState.eHour;
	private eState m_State = eState.eIdle;
    
    public UISprite m_SpriteBack;
    public UILabel m_LabelTitle;
    public GameObject m_HourObject;
    public UILabel m_LabelHourNum;
    
    /// <summary>
    /// Title position for running phases; the end position sits 30 lower to suit the shorter back
    /// sprite used at the end.
    /// </summary>
    private Vector3 DEFAULT_TEXT_POS = new Vector3(6, 0, -1);
    private Vector3 BATTLE_END_TEXT_POS = new Vector3(6, -30, -1);


	/// <summary>
	/// Leaves the balloon idle and hidden with the countdown enabled, so Disp must be called to
	/// show it.
	/// </summary>
	public void Setup () {
        m_HourObject.SetActive(true);
        m_DispState = eDispState.eHour;
		Hide ();
	}


	public void Disp ()
	{
		SetState (eState.eSetup);
		this.gameObject.SetActive (true);
        // Runs the per-frame logic at once, so the state and countdown are correct on the first
        // visible frame.
        Update();
    }


	public void Hide ()
	{
		SetState (eState.eIdle);
		this.gameObject.SetActive (false);
	}

	void Update()
    {
        // When not entered, nothing is touched, so the title and countdown keep their last values.
        if (BattleEntryInfo.isEntry)
        {
            // Returns before the countdown code, so the countdown text stops updating once the
            // battle has ended.
            if (BattleEntryInfo.getBattleEndTime() < LocalClock.now)
            {
                SetState(eState.eEnd);
                return;
            }
            int turn = BattleEntryInfo.nowTurn;
            if (turn == 0)
            {
                // Checking the current state means sprite and text are reset only when the phase
                // changes, not every frame.
                if (m_State != eState.eBefore)
                {
                    SetState(eState.eBefore);
                }
            }
            else if (BattleEntryInfo.IsMyTurn(turn))
            {
                if (m_State != eState.eFriend)
                {
                    SetState(eState.eFriend);
                }
            }
            else
            {
                if (m_State != eState.eEnemy)
                {
                    SetState(eState.eEnemy);
                }
            }
            // Counts down to the start of the next turn; for turn 0 that is turn 1, the battle
            // start.
            turn += 1;
            System.TimeSpan t = BattleEntryInfo.getTurnStartTime(turn) - LocalClock.GetNowTime();
            // Clamped so a late turn switch shows 0秒 instead of negative numbers.
            if (t.TotalSeconds < 0)
            {
                t = System.TimeSpan.Zero;
            }

            // Shows at most two units and drops the smaller one when it is zero: 1 day 0 hours
            // gives 1日, 2 hours 30 minutes gives 2時間30分, and 45 seconds gives 45秒.
            if (t.Days > 0)
            {
                m_LabelHourNum.text = t.Days + "日";
                if (t.Hours > 0)
                {
                    m_LabelHourNum.text += t.Hours + "時間";
                }
            }
            else if (t.Hours > 0) 
            {
                m_LabelHourNum.text = t.Hours + "時間";
                if (t.Minutes > 0)
                {
                    m_LabelHourNum.text += t.Minutes + "分";
                }
            }
            else if (t.Minutes > 0)
            {
                m_LabelHourNum.text = t.Minutes + "分";
                if (t.Seconds > 0)
                {
                    m_LabelHourNum.text += t.Seconds + "秒";
                }
            }
            else
            {
                m_LabelHourNum.text = t.Seconds + "秒";
            }
        }
    }


	/// <summary>
	/// eIdle and eSetup only record the state and leave the visuals as they are.
	/// </summary>
	public void SetState( eState state )
	{
		m_State = state;

		switch (state) {
		case eState.eIdle:
			break;

		case eState.eSetup:
			break;

		case eState.eBefore:
            // Keeps the x and z scale and sets the height to 130 for running phases.
            m_SpriteBack.transform.localScale = new Vector3(m_SpriteBack.transform.localScale.x, 130f, m_SpriteBack.transform.localScale.z);
            m_LabelTitle.text = GameMessage.Get(GameMessage.eID.CastleBattle_Text_PreStart);
            m_LabelTitle.transform.localPosition = DEFAULT_TEXT_POS;
            SetDispState(eDispState.eHour);
			break;

		case eState.eFriend:
            m_SpriteBack.transform.localScale = new Vector3(m_SpriteBack.transform.localScale.x, 130f, m_SpriteBack.transform.localScale.z);
            m_LabelTitle.text = GameMessage.Get(GameMessage.eID.CastleBattle_Text_PlayerTurn);
            m_LabelTitle.transform.localPosition = DEFAULT_TEXT_POS;
            SetDispState(eDispState.eHour);
			break;

		case eState.eEnemy:
            m_SpriteBack.transform.localScale = new Vector3(m_SpriteBack.transform.localScale.x, 130f, m_SpriteBack.transform.localScale.z);
            m_LabelTitle.text = GameMessage.Get(GameMessage.eID.CastleBattle_Text_EnemyTurn);
            m_LabelTitle.transform.localPosition = DEFAULT_TEXT_POS;
            SetDispState(eDispState.eHour);
			break;

		// Reached on every frame after the end time, because Update does not check the current
		// state for this case.
		case eState.eEnd:
            m_SpriteBack.transform.localScale = new Vector3(m_SpriteBack.transform.localScale.x, 96f, m_SpriteBack.transform.localScale.z);
            m_LabelTitle.text = GameMessage.Get(GameMessage.eID.CastleBattle_Text_End);
            m_LabelTitle.transform.localPosition = BATTLE_END_TEXT_POS;
            SetDispState(eDispState.eHideTime);
			break;
		}
	}

    private void SetDispState(eDispState state)
    {
        m_DispState = state;

        switch (state)
        {
            case eDispState.eHideTime:
                m_HourObject.SetActive(false);
                break;
            case eDispState.eHour:
                m_HourObject.SetActive(true);
                break;
        }
    }
}
