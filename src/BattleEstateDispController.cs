/*
 * Shows three counters in labels and either sets them at once or counts them toward a new value by
 * linear interpolation over ANIM_SEC seconds. UpdateDisp sets each counter's target; if that
 * counter is already animating, its current interpolated value becomes the new start, so the count
 * does not jump back. Update advances the three animations separately. Once all are done, it adds
 * up idle time and plays the close tween after CLOSE_TIME seconds. Setup zeroes the values and
 * labels.
 */
using UnityEngine;

public class BattleEstateDispController : MonoBehaviour {

	private const float ANIM_SEC = 0.6f;
	/// <summary>
	/// Seconds of idle time, counted only while no counter is animating. m_StateCnt is reset only
	/// when the close fires, so idle time adds up across UpdateDisp calls.
	/// </summary>
	private const float CLOSE_TIME = 10.0f;

	public UILabel m_LabelMoneyNum;
	public UILabel m_LabelRiceNum;
	public UILabel m_LabelTreasureNum;
	private bool m_bMoneyAnim = false;
	private bool m_bRiceAnim = false;
	private bool m_bTreasureAnim = false;
	private float m_BaseRiceNum = 0;
	private float m_NextRiceNum = 0;
	private float m_BaseMoneyNum = 0;
	private float m_NextMoneyNum = 0;
	private float m_BaseTreasureNum = 0;
	private float m_NextTreasureNum = 0;
	/// <summary>
	/// The starting value is above ANIM_SEC, so it already counts as finished; UpdateDisp resets it
	/// to 0 when an animation starts.
	/// </summary>
	private float m_MoneyAnimSec = 1.6f;
	private float m_RiceAnimSec = 1.6f;
	private float m_TreasureAnimSec = 1.6f;

	private bool m_bUpdate = false;
	private float m_StateCnt;

    // 戦闘中に稼いだゼニーとコメの量
    private long m_StartZeni = 0;
    private long m_StartKome = 0;

	public float BaseMoneyNum{get{ return m_BaseMoneyNum; } }
	public float BaseRiceNum{get{ return m_BaseRiceNum; } }
	public float BaseTreasureNum{get{ return m_BaseTreasureNum; } }
    public float StartZeni{ get { return m_StartZeni; } }
    public float StartKome{ get { return m_StartKome; } }

    public void Setup()
    {
        m_bUpdate = false;
        m_StartZeni = 0;
        m_StartKome = 0;
        m_BaseRiceNum = 0;
        m_NextRiceNum = 0;
        m_BaseMoneyNum = 0;
        m_NextMoneyNum = 0;
        m_BaseTreasureNum = 0;
        m_NextTreasureNum = 0;

        Debug.Log("BattleEstateDispController::Setup");

        if (m_LabelMoneyNum != null)
        {
            m_LabelMoneyNum.text = "0";
        }

        if (m_LabelRiceNum != null)
        {
            m_LabelRiceNum.text = "0";
        }

        if (m_LabelTreasureNum != null)
        {
            m_LabelTreasureNum.text = "0";
        }
    }

	void Update()
	{
		// Nothing runs while m_bUpdate is false, including the close timer; only UpdateDisp turns
		// it on, and only when it opens the panel.
		if( m_bUpdate == false) return;

		if( m_bMoneyAnim == true) {
			// Progress is elapsed time over 0.6 s. At 0.3 s the label shows halfway; for example,
			// 100 to 200 shows 150. Past 1, the base takes the target and the flag clears, so this
			// frame draws the exact target.
			float sec = m_MoneyAnimSec / ANIM_SEC;
			if( sec > 1.0f) {
				sec = 1.0f;
				m_BaseMoneyNum = m_NextMoneyNum;
				m_bMoneyAnim = false;
			}
			float num = Mathf.Lerp(m_BaseMoneyNum, m_NextMoneyNum, sec);
			if( m_LabelMoneyNum != null) {
				m_LabelMoneyNum.text = ((int)num).ToString();
			}
			// Time is added after drawing, so the first frame of an animation shows the start
			// value.
			m_MoneyAnimSec += Time.deltaTime;
		}
		if( m_bRiceAnim == true) {
			float sec = m_RiceAnimSec / ANIM_SEC;
			if( sec > 1.0f) {
				sec = 1.0f;
				m_BaseRiceNum = m_NextRiceNum;
				m_bRiceAnim = false;
			}
			float num = Mathf.Lerp(m_BaseRiceNum, m_NextRiceNum, sec);
			if( m_LabelRiceNum != null) {
				m_LabelRiceNum.text = ((int)num).ToString();
			}
			m_RiceAnimSec += Time.deltaTime;
		}
		if( m_bTreasureAnim == true) {
			float sec = m_TreasureAnimSec / ANIM_SEC;
			if( sec > 1.0f) {
				sec = 1.0f;
				m_BaseTreasureNum = m_NextTreasureNum;
				m_bTreasureAnim = false;
			}
			float num = Mathf.Lerp(m_BaseTreasureNum, m_NextTreasureNum, sec);
			if( m_LabelTreasureNum != null) {
				m_LabelTreasureNum.text = ((int)num).ToString();
			}
			m_TreasureAnimSec += Time.deltaTime;
		}

		if( m_bMoneyAnim == false && m_bRiceAnim == false && m_bTreasureAnim == false)
		{
			m_StateCnt += Time.deltaTime;

			if( m_StateCnt >= CLOSE_TIME) {
				m_StateCnt  = 0f;
				m_bUpdate = false;
				this.Close();
			}
		}
	}

	public void UpdateDisp( int treasureNum, bool isDisp, bool isAnime, long zeni, long kome)
	{
		long a = zeni;
        long b = kome;
        Debug.Log("BattleEstateDispController::UpdateDisp:\n zeni:" + m_BaseMoneyNum + " -> " + zeni + "\n kome:" + m_BaseRiceNum + " -> " + kome + "\n card:" + m_BaseTreasureNum + " -> " + treasureNum);
		if(isAnime == true)
		{
			// Restarting mid-animation: halfway through 100 to 200, a new call makes 150 the new
			// start before the timer is reset to 0.
			if( m_bMoneyAnim == true) {
				float sec = m_MoneyAnimSec / ANIM_SEC;
				m_BaseMoneyNum = Mathf.Lerp(m_BaseMoneyNum, m_NextMoneyNum, sec);
			}
			m_MoneyAnimSec = 0.0f;
			m_bMoneyAnim = true;
			m_NextMoneyNum = a;
		} else {
			m_bMoneyAnim = false;
			m_BaseMoneyNum = a;
			m_NextTreasureNum = a;
			if( m_LabelMoneyNum != null) {
				m_LabelMoneyNum.text = a.ToString();
			}
		}
		if(isAnime == true)
		{
			if( m_bRiceAnim == true) {
				float sec = m_RiceAnimSec / ANIM_SEC;
				m_BaseRiceNum = Mathf.Lerp(m_BaseRiceNum, m_NextRiceNum, sec);
			}
			m_RiceAnimSec = 0.0f;
			m_bRiceAnim = true;
			m_NextRiceNum = b;
		} else {
			m_bRiceAnim = false;
			m_BaseRiceNum = b;
			m_NextRiceNum = b;
			if( m_LabelRiceNum != null) {
				m_LabelRiceNum.text = b.ToString();
			}
		}
		if(isAnime == true)
		{
			if( m_bTreasureAnim == true) {
				float sec = m_TreasureAnimSec / ANIM_SEC;
				m_BaseTreasureNum = Mathf.Lerp(m_BaseTreasureNum, m_NextTreasureNum, sec);
			}
			m_TreasureAnimSec = 0.0f;
			m_bTreasureAnim = true;
			m_NextTreasureNum = treasureNum;
		} else {
			m_bTreasureAnim = false;
			m_BaseTreasureNum = treasureNum;
			m_NextTreasureNum = treasureNum;
			if( m_LabelTreasureNum != null) {
				m_LabelTreasureNum.text = treasureNum.ToString();
			}
		}
		// The panel opens only if some value is non-zero and isDisp is true. Without that,
		// m_bUpdate keeps its old value, so new animations advance only if the panel was already
		// updating.
		if(zeni != 0 || kome != 0 || treasureNum != 0)
		{
			if(isDisp == true)
			{
				this.gameObject.SetActive(true);
				m_bUpdate = true;
				Open();
			}
		}
	}

	/// <summary>
	/// True while any of the three counters is still animating.
	/// </summary>
	public bool IsPlayAnim()
	{
		return m_bTreasureAnim || m_bRiceAnim || m_bMoneyAnim;
	}

	public void Open()
	{
		Open(true);
	}

	/// <summary>
	/// With reset, the USER1|USER2 tweens are rewound before being played with the forward flag
	/// true.
	/// </summary>
	public void Open(bool reset)
	{
		if( reset)
		{
			BattleMainManager.ResetTween(this.gameObject, true, (int)(TWEEN_USER_FLAG.USER1 | TWEEN_USER_FLAG.USER2));
		}
		
		// Tween開始
		BattleMainManager.PlayTween(this.gameObject, true, (int)(TWEEN_USER_FLAG.USER1 | TWEEN_USER_FLAG.USER2));
		
	}
	
	/// <summary>
	/// Plays the same USER1|USER2 tween group with the forward flag false.
	/// </summary>
	public void Close()
	{
		// Tween開始
		BattleMainManager.PlayTween(this.gameObject, false, (int)(TWEEN_USER_FLAG.USER1 | TWEEN_USER_FLAG.USER2));
		
	}
}
